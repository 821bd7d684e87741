/*
 * Plays a timed splash animation in which a DOTween sequence pulls the camera back along z in
 * stages while a full-screen image fades in and out, and then loads the title scene. Start calls
 * Show, which keeps the sequence so that a pointer click can kill it and load the scene at once.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;

public class SplashControl : MonoBehaviour, IPointerClickHandler {

	[SerializeField]
	private Transform m_Camera;
	[SerializeField]
	private Image m_Image;
	private Sequence m_Sequence;

	public bool IsShow;

	// Use this for initialization
	void Start () {
		Show ();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void Show()
	{
		m_Camera.localPosition = new Vector3 (0, 0, -5);
		// フェードアウト
		m_Image.color = new Color(0,0,0,1);
		var sequence = DOTween.Sequence();
		// Append steps run one after another, and each Join runs alongside the step before it, so
		// every fade tracks the camera move it is joined to.
		sequence.Append(m_Camera.DOLocalMove(new Vector3(0,0,-17),2.0f).SetDelay(1.0f).SetEase(Ease.OutCubic));
		sequence.Join(m_Image.DOFade(0,0.5f).SetDelay(1.0f).SetEase(Ease.Linear));
		sequence.AppendInterval(3.0f);
		sequence.Append(m_Camera.transform.DOLocalMove(new Vector3(0,0,-30.4f),1f).SetEase(Ease.InQuart));
		sequence.Join(m_Image.DOFade(1,1.0f).SetEase(Ease.Linear).SetEase(Ease.Linear));
		sequence.Append(m_Camera.transform.DOLocalMove(new Vector3(0,0,-43.4f),1f).SetEase(Ease.OutQuart));
		sequence.Join(m_Image.DOFade(0,1.0f).SetEase(Ease.Linear).SetEase(Ease.Linear));
		sequence.AppendInterval(3.0f);
		sequence.Append(m_Camera.transform.DOLocalMove(new Vector3(0,0,-200),2.0f).SetEase(Ease.InQuart));
		sequence.Join(m_Image.DOFade(1,1.0f).SetDelay(0.5f).SetEase(Ease.Linear));
		sequence.AppendCallback (ShowEnd);
		sequence.Play();
		m_Sequence = sequence;
	}

	public void ShowEnd()
	{
		Application.LoadLevel("title2scene");
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		m_Sequence.Kill ();
		ShowEnd ();
	}
}
