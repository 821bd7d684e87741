/*
 * Runs the options screen. It finds its back panel, three sub-panels, tab group and dialog by
 * hierarchy path. `Show` loads the current values into each sub-panel, opens tab 0, and scales and
 * fades the panel in with a DOTween sequence. `Hide` saves system data, applies the main options,
 * and animates out, and `HideEnd` then parks the panel. Resetting and returning to the title first
 * ask through a yes/no dialog, and their callbacks act only on yes.
 */
using UnityEngine;
using CoreSystem;
using DG;
using DG.Tweening;
using UnityEngine.EventSystems;

public class OptionControl : ComponentsControlBase, IPointerClickHandler {
	[SerializeField] RectTransform			m_BackPanel;
	[SerializeField] GameObject				m_MainPanel;
	[SerializeField] GameObject				m_BattlePanel;
	[SerializeField] GameObject				m_AudioPanel;
	[SerializeField] UnityEngine.UI.ToggleGroup 		m_TopBottom;
	[SerializeField] dialogControl 			m_dialogControl;
	/// <summary>
	/// 0 is the main page, 1 battle and 2 audio; any other value leaves panel activity unchanged.
	/// </summary>
	public int IsMode;

	public override void ResetControlComponents()
	{
		m_BackPanel = null;
		m_MainPanel = null;
		m_BattlePanel = null;
		m_AudioPanel = null;
		m_TopBottom = null;
		m_dialogControl = null;
		this.SetControlComponents ();
	}
	public override void SetControlComponents ()
	{
		m_BackPanel = this.CheckComponents<RectTransform> (m_BackPanel, "BackPanel");
		m_MainPanel = base.CheckGameObjects (m_MainPanel, "BackPanel/MainPanel");
		m_BattlePanel = base.CheckGameObjects (m_BattlePanel, "BackPanel/BattlePanel");
		m_AudioPanel = base.CheckGameObjects (m_AudioPanel, "BackPanel/AudioPanel");
		m_TopBottom = this.CheckComponents<UnityEngine.UI.ToggleGroup> (m_TopBottom, "BackPanel/ButtonPanels");
		m_dialogControl = this.CheckHierarchy<dialogControl> (m_dialogControl, "dialogPrefab");
	}
	// Use this for initialization
	void Start ()
	{
		this.isShow = false;
		SetControlComponents ();
		// Applies the stored audio settings at start, before the screen is ever opened.
		m_AudioPanel.GetComponent<VolumeControl>().SetOptionValueSet();
	}
	
	// Update is called once per frame
	void Update ()
	{
		// While the screen is shown, a full-screen check runs every frame.
		if (this.m_isShow) {
			RootManagers.RootManager.FullScreenCheck ();
		}
	}
	/*event.system*/
	public void OnResetSetting() {
		// The dialog later calls `OnResetSettingCallback` with the user's answer.
		m_dialogControl.QueueDialog ("設定を初期状態に戻しますか?", OnResetSettingCallback, dialogControl.Mode.YesNo);
	}
	public void OnResetSettingCallback(bool b) {
		if (b) { 
			// On yes, all three pages return to their defaults.
			m_MainPanel.GetComponent<OptionMainControl> ().ResetOptionValue ();
			m_AudioPanel.GetComponent<VolumeControl> ().ResetOptionValue ();
			m_BattlePanel.GetComponent<OptionBattleControl> ().ResetOptionValue ();
		}
	}
	
	public void OnTitleGobback() {
		m_dialogControl.QueueDialog ("タイトルに戻りますか?", OnTitleGobbackCallback, dialogControl.Mode.YesNo);
	}
	public void OnTitleGobbackCallback(bool b) {
		if (b) {
			UnityEngine.Application.LoadLevel ("title2scene");
		}
	}
	public void onQuit() {
		m_dialogControl.quitDialog();
	}
	public void ShowMode(int md) {
		IsMode = md;
		switch (this.IsMode) { 
		case 0:
			m_MainPanel.SetActive (true);
			m_BattlePanel.SetActive (false);
			m_AudioPanel.SetActive (false);
			break;
		case 1:
			m_MainPanel.SetActive (false);
			m_BattlePanel.SetActive (true);
			m_AudioPanel.SetActive (false);
			break;
		case 2:
			m_MainPanel.SetActive (false);
			m_BattlePanel.SetActive (false);
			m_AudioPanel.SetActive (true);
			break;
		}
	}
	public void Show()
	{
		ShowInit ();
		m_MainPanel.GetComponent<OptionMainControl> ().SetOptionViewValue();
		m_BattlePanel.GetComponent<OptionBattleControl> ().SetOptionViewValue();
		m_AudioPanel.GetComponent<VolumeControl> ().inOptionValueSet();
		ShowMode (0);
		// Selects tab 0 to match `ShowMode(0)`.
		CoreSystem.coreToggleExpander.SetToggleGroup (m_TopBottom, 0);
		// Pixel-perfect stays off while the panel scales and is turned back on in `ShowEnd`.
		GetComponent<Canvas> ().pixelPerfect = false;
		m_BackPanel.anchoredPosition = new Vector2 (0, 0);
		m_BackPanel.localScale = new Vector3 (0.9f,0.5f,1);
		canvasGroup.alpha = 0;
		Sequence sequence = DOTween.Sequence ();
		// Starting from 0.9×0.5 scale and alpha 0, the scale takes 0.4 seconds and the joined fade
		// 0.2, so `ShowEnd` runs after 0.4 seconds.
		sequence.Append (m_BackPanel.DOScale (1, 0.4f).SetEase (Ease.OutExpo));
		sequence.Join (canvasGroup.DOFade (1, 0.2f).SetEase (Ease.Linear));
		sequence.AppendCallback (ShowEnd);
	}
	protected void ShowEnd()
	{
		GetComponent<Canvas> ().pixelPerfect = true;
		ShowEndInit ();
	}
	public void OnPointerClick(PointerEventData eventData)
	{
		// A right click that reaches this handler closes the screen.
		if (eventData.button == PointerEventData.InputButton.Right) {
			Hide();
		}
	}
	public void Hide()
	{
		HideInit ();
		// Saves before the close animation starts, so the stored values do not wait on `HideEnd`.
		gameDatas.Instance.saveSystemDatas ();
		m_MainPanel.GetComponent<OptionMainControl> ().SetOptionValueSet ();
		GetComponent<Canvas> ().pixelPerfect = false;
		m_BackPanel.anchoredPosition = new Vector2 (0, 0);
		m_BackPanel.localScale = Vector3.one;
		Sequence sequence = DOTween.Sequence ();
		sequence.Append (m_BackPanel.DOScaleX (0.9f, 0.2f).SetEase (Ease.OutExpo));
		sequence.Join (m_BackPanel.DOScaleY (0, 0.2f).SetEase (Ease.OutExpo));
		sequence.Join (canvasGroup.DOFade (0, 0.2f).SetEase (Ease.Linear));
		sequence.AppendCallback (HideEnd);
	}
	protected void HideEnd()
	{
		Debug.Log ("HideEnd");
		m_AudioPanel.GetComponent<VolumeControl> ().SetOptionValueSet ();
		// Moves the panel to x 1280 with zero height while hidden, ready for `Show` to reset its
		// position and scale.
		m_BackPanel.anchoredPosition = new Vector2 (1280, 0);
		m_BackPanel.localScale = new Vector3 (0.8f,0,1);
		GetComponent<Canvas> ().pixelPerfect = true;
		HideEndInit ();
	}
}
