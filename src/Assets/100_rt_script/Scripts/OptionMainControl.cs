/*
 * Binds the option screen's sliders, toggle groups and confirmation toggles to two option data
 * sets held by gameDatas, plus the full-screen flag in its system data. The on… handlers write
 * each change straight into the data. Two of them, auto wait and window alpha, also update their
 * preview at once. SetOptionViewValue copies the data back into the widgets, and SetOptionValueSet
 * pushes window alpha onto the live message window. Widget references come from
 * SetControlComponents, which Start runs, so handlers that touch widgets need Start to have run
 * first.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

using DG.Tweening;

/// <summary>
/// コントロール:システムoptions
/// </summary>
public class OptionMainControl : ComponentsControlBase {
	/// <summary>
	/// Auto-mode wait slider; its value is stored as avgOption.autoModeTime and shown in seconds by
	/// m_TextAutoText.
	/// </summary>
	[SerializeField] private Slider			  m_TextAuto;
	[SerializeField] private Text			  m_TextAutoText;
	[SerializeField] private ToggleGroup	  m_FullScreen;
	[SerializeField] private ToggleGroup	  m_TextSpeed;
	[SerializeField] private ToggleGroup	  m_TextSkip;
	[SerializeField] private ToggleGroup	  m_TextSkipSelect;
	[SerializeField] private ToggleGroup	  m_TextSkipScene;
	[SerializeField] private Slider			  m_WindowAlpha;
	[SerializeField] private ToggleGroup	  m_SceneSkip;
	[SerializeField] private ToggleGroup	  m_SceneHSkip;
	[SerializeField] private ToggleGroup	  m_SceneHSkipEx;
	/// <summary>
	/// Toggles 0 to 4 under Confirmation map one-to-one to the quickLoad, quickSave, quit, sleep
	/// and battleStart dialog flags of defaultOption.
	/// </summary>
	[SerializeField] private Toggle m_Toggle0;
	[SerializeField] private Toggle m_Toggle1;
	[SerializeField] private Toggle m_Toggle2;
	[SerializeField] private Toggle m_Toggle3;
	[SerializeField] private Toggle m_Toggle4;
	[SerializeField] private Image m_windowImage;
	private AvgOptionDataSet m_avgOption;
	private DefaultDataSet m_defaultOption;

	/// <summary>
	/// Fetched on first access and cached, so later reads reuse that object without going back to
	/// gameDatas.
	/// </summary>
	public AvgOptionDataSet avgOption { get {
			if (m_avgOption == null) {
				m_avgOption = gameDatas.Instance.optoinData.avgOption;
			}
			return m_avgOption;
		} }

	public DefaultDataSet defaultOption { get {
			if (m_defaultOption == null) {
				m_defaultOption = gameDatas.Instance.optoinData.defaultOption;
			}
			return m_defaultOption;
		} }

	/// <summary>
	/// Clears every widget reference before running SetControlComponents, so each CheckComponents
	/// call receives null instead of the reference it held before.
	/// </summary>
	public override void ResetControlComponents() {
		m_FullScreen			= null;
		m_TextAuto				= null;
		m_TextAutoText			= null;
		m_TextSpeed				= null;
		m_TextSkip				= null;
		m_TextSkipSelect		= null;
		m_TextSkipScene			= null;
		m_WindowAlpha			= null;
		m_windowImage			= null;
		m_SceneSkip				= null;
		m_SceneHSkip			= null;
		m_SceneHSkipEx			= null;
		m_Toggle0				= null;
		m_Toggle1				= null;
		m_Toggle2				= null;
		m_Toggle3				= null;
		m_Toggle4				= null;
		SetControlComponents();
	}

	public override void SetControlComponents() {
		m_FullScreen			= CheckComponents(m_FullScreen, "FullScreen");
		m_TextAuto				= CheckComponents(m_TextAuto, "TextAuto/Slider");
		m_TextAutoText			= CheckComponents(m_TextAutoText, "TextAuto/waitText");
		m_TextSpeed				= CheckComponents(m_TextSpeed, "TextSpeed");
		m_TextSkip				= CheckComponents(m_TextSkip, "TextSkip");
		m_TextSkipSelect		= CheckComponents(m_TextSkipSelect, "TextSkipSelect");
		m_TextSkipScene			= CheckComponents(m_TextSkipScene, "TextSkipScene");
		m_WindowAlpha			= CheckComponents(m_WindowAlpha, "WindowAlpha/Slider");
		m_windowImage			= CheckComponents(m_windowImage, "windowImageBak/windowImage");
		m_SceneSkip				= CheckComponents(m_SceneSkip, "SceneSkip");
		m_SceneHSkip			= CheckComponents(m_SceneHSkip, "SceneHSkip");
		m_SceneHSkipEx			= CheckComponents(m_SceneHSkipEx, "SceneHSkipEx");
		m_Toggle0				= CheckComponents(m_Toggle0, "Confirmation/Toggle0");
		m_Toggle1				= CheckComponents(m_Toggle1, "Confirmation/Toggle1");
		m_Toggle2				= CheckComponents(m_Toggle2, "Confirmation/Toggle2");
		m_Toggle3				= CheckComponents(m_Toggle3, "Confirmation/Toggle3");
		m_Toggle4				= CheckComponents(m_Toggle4, "Confirmation/Toggle4");
	}

	// Use this for initialization
	void Start() {
		SetControlComponents();
	}

	// Update is called once per frame
	void Update() {
	}

	/// <summary>イベント::オプション:初期値を代入する
	/// </summary>
	public void ResetOptionValue() {
		// Order matters: both data sets are reset first, the widgets then show the defaults, and
		// only then is the default alpha applied to the live window.
		defaultOption.ResetValue();
		avgOption.ResetValue();
		SetOptionViewValue();		//オプション適応
		SetOptionValueSet();		//オプション適応
	}

	/// <summary>イベント::オプション:値代入直後に処理する
	/// </summary>
	public void callbackOptionValue() {

		// Only the live window alpha is pushed here; the other handlers already wrote their values
		// into the data sets when they ran.
		SetOptionValueSet();

	}

	public void onTextAuto(float b) {
		avgOption.autoModeTime = b;
		// The custom format keeps one decimal place, so 1.5 shows as "1.5秒" and 3 as "3.0秒".
		m_TextAutoText.text = string.Format("{0:0.0}秒", avgOption.autoModeTime);
	}
	public void onTextSpeed(float b) {
		avgOption.textSpeeds = b;
	}
	public void onTextSkip(bool b) {
		avgOption.skipModeType = b;
	}
	public void onTextSkipSelect(bool b) {
		avgOption.skipModeSelect = b;
	}
	public void onTextSkipScene(bool b) {
		avgOption.skipModeScene = b;
	}
	public void onWindowAlpha(float b) {
		avgOption.windowAlpha = b;
		// White tint with the slider value as alpha, so b = 0.5 shows the preview half
		// transparent; the live window changes when SetOptionValueSet runs.
		m_windowImage.color = new Color(1f, 1f, 1f, b);
	}
	public void onSceneSkip(int b) {
		avgOption.sceneSkipS = b;
	}
	public void onSceneHSkip(int b) {
		avgOption.sceneSkipH = b;
	}
	public void onSceneHSkipEx(bool b) {
		avgOption.sceneSkipT = b;
	}
	public void onToggle0(bool b) {
		defaultOption.quickLoadDialog = b;
	}
	public void onToggle1(bool b) {
		defaultOption.quickSaveDialog = b;
	}
	public void onToggle2(bool b) {
		defaultOption.quitDialog = b;
	}
	public void onToggle3(bool b) {
		defaultOption.sleepDialog = b;
	}
	public void onToggle4(bool b) {
		defaultOption.battleStartDialog = b;
	}
	public void onFullScreen(bool b) {
		gameDatas.Instance.systemData.fullScreen = b;
		// Applies the mode immediately as well as storing it, so the saved flag and the real
		// screen state are set together.
		Screen.fullScreen = b;
	}

	IEnumerator FullScreenExec() {

		// 参考サイトではライトレベルのシーンに変更後にフルスクリーンを切り替えていたので下記を追加
		yield return 0;

		// 参考サイトではシーン変更後1フレーム待っていたので下記を追加
		yield return 0;

	}

	//オプション値を画面に反映させる
	public void SetOptionViewValue() {

		// フルスクリーン //////////////////////////////////////////
		CoreSystem.coreToggleExpander.SetToggleGroup(m_FullScreen, gameDatas.Instance.systemData.fullScreen);

		// テキスト表示速度 //////////////////////////////////////////
		m_TextAuto.value = avgOption.autoModeTime;
		m_TextAutoText.text = string.Format("{0:0.0}秒", avgOption.autoModeTime);

		// テキスト表示速度 //////////////////////////////////////////
		CoreSystem.coreToggleExpander.SetToggleGroup(m_TextSpeed, avgOption.textSpeeds > 0 ? 1 : 0);

		// 選択肢既読スキップ //////////////////////////////////////////
		CoreSystem.coreToggleExpander.SetToggleGroup(m_TextSkip, avgOption.skipModeType);

		// 選択肢の再表示有無 //////////////////////////////////////////
		CoreSystem.coreToggleExpander.SetToggleGroup(m_TextSkipSelect, avgOption.skipModeSelect);

		// クリア後の選択肢の再表示有無 //////////////////////////////////////////
		CoreSystem.coreToggleExpander.SetToggleGroup(m_TextSkipScene, avgOption.skipModeScene);

		m_WindowAlpha.value = avgOption.windowAlpha;

		CoreSystem.coreToggleExpander.SetToggleGroup(m_SceneSkip, avgOption.sceneSkipS);
		CoreSystem.coreToggleExpander.SetToggleGroup(m_SceneHSkip, avgOption.sceneSkipH);
		CoreSystem.coreToggleExpander.SetToggleGroup(m_SceneHSkipEx, avgOption.sceneSkipT);

		m_Toggle0.isOn = defaultOption.quickLoadDialog;
		m_Toggle1.isOn = defaultOption.quickSaveDialog;
		m_Toggle2.isOn = defaultOption.quitDialog;
		m_Toggle3.isOn = defaultOption.sleepDialog;
		m_Toggle4.isOn = defaultOption.battleStartDialog;

		//スクリーンモード読み直し
		CoreSystem.coreToggleExpander.SetToggleGroup(m_FullScreen, Screen.fullScreen);

	}
	//オプション値を適用させる
	public void SetOptionValueSet() {

		// Looked up by absolute scene path on each call; when that object is not in the scene,
		// Find returns null and nothing is tinted.
		var image = GameObject.Find("avgPrefab/UiControl/WindowHandler/windowImage");
		if (image != null) {
			image.GetComponent<Image>().color = new Color(1f, 1f, 1f, avgOption.windowAlpha);
		}
	}
}
