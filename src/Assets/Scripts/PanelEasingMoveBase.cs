/*
 * Tweens a RectTransform, and the alpha of its own Image and its direct children's Images, from a
 * stored start pose toward target values, with EaseOut curves in named coroutines. SetInit sets
 * the targets to the current pose and backs up the start pose and alphas; Set* calls then choose
 * which channels move. PlayMove snaps to the start pose and runs toMove or byMove. A static
 * counter shared by every instance disables the current EventSystem while any move is running and
 * re-enables it when the last move stops or finishes; StopMoveExec's playName check makes the
 * decrement happen once per move.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class PanelEasingMoveBase : MonoBehaviour {
    public string playName;
    public Vector2Serializer position;
    public bool positionEnable = false;
    public Vector2Serializer size;
    public bool sizeEnable = false;
    public Vector3Serializer rotation;
    public bool rotationEnable = false;
    public Vector2Serializer scale;
    public bool scaleEnable = false;
    public bool alpha;
    public bool alphaEnable = false;
    public float time;
    public EasingUtil.EasingType easingtype;
    public bool rev = false;

    public Vector2Serializer startPosition;
    public Vector2Serializer startSize;
    public Vector3Serializer startRotation;
    public Vector2Serializer startScale;
    public float alphaTime;
    public float alphaDelay;
    public RectTransform rectTransform
    {
        get { return GetComponent<RectTransform>(); }
    }
	/// <summary>
	/// Replaces every serializer with a new instance when the object loads, so values held in these
	/// serialized fields are discarded before play.
	/// </summary>
	void Awake(){
		position = new Vector2Serializer();
		size =new Vector2Serializer();
		rotation =new Vector3Serializer();
		scale =new Vector2Serializer();
		startPosition =new Vector2Serializer();
		startSize =new Vector2Serializer();
		startRotation =new Vector3Serializer();
		startScale =new Vector2Serializer();
	}
    /// <summary>
    /// Also runs as Unity's editor Reset message. It sets the targets to the current pose and
    /// clears flags and timing; start fields are left alone, and alpha defaults to true, which
    /// fades out.
    /// </summary>
    public void Reset()
    {
        position = new Vector2Serializer(rectTransform.anchoredPosition);
        size = new Vector2Serializer(rectTransform.sizeDelta);
		rotation = new Vector3Serializer(rectTransform.localEulerAngles);
		scale = new Vector2Serializer(rectTransform.localScale);
        alpha = true;
        positionEnable = false;
        sizeEnable = false;
        rotationEnable = false;
        scaleEnable = false;
        alphaEnable = false;
        playName = string.Empty;
        time = 0;
        alphaTime = 0;
        alphaDelay = 0;
        easingtype = EasingUtil.EasingType.Linear;
        rev = false;
        m_callBack.RemoveAllListeners();
    }
    public void SetPosition(float x, float y)
    {
		position = new Vector2Serializer(x, y);
		positionEnable = true;
    }
    public void SetSize(float x, float y)
    {
		size = new Vector2Serializer(x, y);
        sizeEnable = true;
    }
    public void SetRotation(float x,float y,float z )
    {
		rotation = new Vector3Serializer(x,y,z);
		rotationEnable = true;
    }
    public void SetScale(float x, float y)
    {
		scale = new Vector2Serializer(x, y);
        scaleEnable = true;
    }
    public void SetAlpha(float tm, float dl, bool x)
    {
        alphaTime = tm ;
		alphaDelay = dl ;
		alpha = x;
		alphaEnable = true;
    }

    public void SetPositionStart(float x, float y)
    {
		startPosition = new Vector2Serializer(x, y);
    }
    public void SetSizeStart(float x, float y)
    {
		startSize = new Vector2Serializer(x, y);
    }
    public void SetRotationStart(float x, float y, float z)
    {
		startRotation = new Vector3Serializer(x, y, z);
    }
    public void SetScaleStart(float x, float y)
    {
		startScale = new Vector2Serializer(x, y);
    }

    /// <summary>
    /// Reset followed by backupData makes start and target equal to the current pose and records
    /// the current alphas, so call it before the Set* and Set*Start methods.
    /// </summary>
    public void SetInit(float t, EasingUtil.EasingType et,bool rv)
    {
        Reset();
        backupData();
        time = t;
        easingtype = et;
		rev = rv;
    }
    void Start()
    {

    }
    void Update()
    {

    }
    /// <summary>
    /// Stopping the previous move first decrements the counter, so the EventSystem is captured
    /// again only if no other instance is moving. The start pose is applied before the coroutine's
    /// first frame.
    /// </summary>
    public void PlayMove(string name, UnityAction ca)
    {
        if (playName != string.Empty) {
            StopMove();
        } 
        // Only the first concurrent mover stores EventSystem.current in the shared static.
        if (MouveCount == 0)
            m_eventSystem = EventSystem.current;
        if(m_eventSystem!=null)
            m_eventSystem.enabled = false;
        rectTransform.anchoredPosition = new Vector2(startPosition.x,startPosition.y);
        rectTransform.sizeDelta = new Vector2(startSize.x ,startSize.y);
        rectTransform.localEulerAngles = new Vector3(startRotation.x,startRotation.y,startRotation.z);
        rectTransform.localScale = new Vector3(startScale.x ,startScale.y,1f);
        m_callBack.RemoveAllListeners();
        if (ca != null)
        {
            m_callBack.AddListener(ca);
        }
        playName = name;
        MouveCount++;
        StartCoroutine(playName);
    }
    public void PlayByMove(UnityAction ca)
    {
        PlayMove("byMove",ca);
    }
    public void PlayToMove(UnityAction ca)
    {
        PlayMove("toMove",ca);
    }
    public void StopMove()
    {
        if (playName != string.Empty) {
            StopCoroutine(playName);
            StopMoveExec();
        }
    }
    /// <summary>
    /// The playName guard makes the counter drop once per move even when both StopMove and the
    /// coroutine end reach it; the EventSystem is re-enabled only when no move remains.
    /// </summary>
    public void StopMoveExec()
    {
        if (playName != string.Empty) {
            playName = string.Empty;
            MouveCount--;
            if (MouveCount <= 0 && m_eventSystem != null) {
                m_eventSystem.enabled = true;
            }
        }
    }
    /// <summary>
    /// Number of moves running across all instances.
    /// </summary>
    public static int MouveCount = 0;
    static EventSystem m_eventSystem;
    /// <summary>
    /// Backed-up alphas, index-aligned with m_childImages.
    /// </summary>
    List<float> m_alphab = new List<float>();
	List<Image> m_childImages = new List<Image>();
	/// <summary>
	/// Captures the start pose and the alpha of this object's Image and of Images on direct
	/// children only, since iterating the transform visits immediate children; deeper descendants
	/// are not faded.
	/// </summary>
	public void backupData(){
		startPosition = new Vector2Serializer(rectTransform.anchoredPosition);
		startSize = new Vector2Serializer(rectTransform.sizeDelta);
		startRotation = new Vector3Serializer(rectTransform.localEulerAngles);
		startScale = new Vector2Serializer(rectTransform.localScale);
		m_childImages.Clear ();
		m_alphab.Clear ();
		if (GetComponent<Image>() != null) {
			m_childImages.Add (GetComponent<Image>());
			m_alphab.Add (GetComponent<Image>().color.a);
		}
		foreach (Transform t in this.transform) {
			var i = t.GetComponent<Image>();
			if (i != null) {
				m_childImages.Add(i);
				m_alphab.Add(i.color.a);
			}
		}
	}
	public void MoveReset()
	{
		rectTransform.anchoredPosition = new Vector2(startPosition.x ,startPosition.y);
		rectTransform.sizeDelta = new Vector2(startSize.x ,startSize.y );
		rectTransform.localEulerAngles = new Vector3(startRotation.x ,startRotation.y ,startRotation.z);
		rectTransform.localScale = new Vector3(startScale.x ,startScale.y ,1f);
        for (int i = 0; i < m_childImages.Count; i++)
        {
            var im = m_childImages[i];
            im.color = new Color(im.color.r, im.color.g, im.color.b, m_alphab[i]);
        }
    }

	/// <summary>
	/// Same clamp-and-flip as PanelEasingMove.timeScope; e.g. tm 1, time 4, del 0 gives 0.25, or
	/// 0.75 when rv.
	/// </summary>
	public float timeScope(float tm,float time,float del,bool rv)
    {
        float tt = tm - del;
        if (tt < 0)
        {
            tt = 0;
        }
        var t = tt / time;
        if (t > 1.0f)
        {
            t = 1.0f;
        }
        if (rv)
        {
            t = 1f-t;
        }
        return t;
    }
    protected IEnumerator toMove()
    {
		float tm = 0;
        // Waits one frame before the first update.
        yield return 0;
		while(tm <= time) {
			tm = tm + Time.deltaTime;
			var t = timeScope(tm,time,0,rev);
            var r = EasingUtil.Easing.EaseOut(t, easingtype);
            if (positionEnable)
            {
                rectTransform.anchoredPosition = new Vector2(startPosition.x + (position.x - startPosition.x) * r, startPosition.y + (position.y - startPosition.y) * r);
            }
            if (sizeEnable)
            {
                rectTransform.sizeDelta = new Vector2(startSize.x + (size.x - startSize.x) * r, startSize.y + (size.y - startSize.y) * r);
            }
            if (rotationEnable)
            {
                rectTransform.localEulerAngles = new Vector3(startRotation.x + (rotation.x - startRotation.x) * r, startRotation.y + (rotation.y - startRotation.y) * r, startRotation.z + (rotation.z - startRotation.z) * r);
            }
            if (scaleEnable)
            {
                rectTransform.localScale = new Vector3(startScale.x + (scale.x - startScale.x) * r, startScale.y + (scale.y - startScale.y) * r, 1f);
            }
            if (alphaEnable) {
				// Each Image's alpha is its backed-up alpha times the fade factor.
				var al = timeScope(tm, alphaTime, alphaDelay, alpha);
				for(int i = 0;i<m_childImages.Count;i++) {
					var im = m_childImages[i];
					im.color = new Color(im.color.r, im.color.g, im.color.b,m_alphab[i]*al);
				}
			}
            yield return 0;
		}
        // The counter and EventSystem are released before the callback runs.
        StopMoveExec();
        m_callBack.Invoke();
        yield return 0;
    }
    /// <summary>
    /// Targets act as offsets added to the start pose.
    /// </summary>
    protected IEnumerator byMove()
    {
		float tm = 0;
        yield return 0;
        while (tm <= time) {
			tm = tm + Time.deltaTime;
			float t = tm/time;
			if(t>1f){
				t = 1f;
			}
			if(rev){
				t = 1f-t;
			}
            var r = EasingUtil.Easing.EaseOut(t, easingtype);
            if (positionEnable)
            {
                rectTransform.anchoredPosition = new Vector2(startPosition.x + position.x * r, startPosition.y + position.y * r);
            }
            if (sizeEnable)
            {
                rectTransform.sizeDelta = new Vector2(startSize.x + size.x * r, startSize.y + size.y * r);
            }
            if (rotationEnable)
            {
                rectTransform.localEulerAngles = new Vector3(startRotation.x + rotation.x * r, startRotation.y + rotation.y * r, startRotation.z + rotation.z * r);
            }
            if (scaleEnable)
            {
                rectTransform.localScale = new Vector3(startScale.x + scale.x * r, startScale.y + scale.y * r, 1f);
            }
            if (alphaEnable) {
				// Unlike toMove, the fade follows the move factor t, already flipped by rev, and
				// ignores alphaTime and alphaDelay; with alpha true, t 0.25 gives 0.75.
				var al = t;
				if(alpha){
					al = 1f-t;
				}
				for(int i = 0;i<m_childImages.Count;i++){
					var im = m_childImages[i];
					im.color = new Color(im.color.r, im.color.g, im.color.b,m_alphab[i]*al);
				}
			}
            yield return 0;
        }
        StopMoveExec();
        m_callBack.Invoke();
        yield return 0;
    }
    private UnityEvent m_callBack = new UnityEvent();
}
