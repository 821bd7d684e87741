/*
 * Modal dialog that shows one message at a time with Yes/No, OK or no buttons and passes the
 * answer through a UnityEvent to each dialog's callback. QueueDialog requests wait in a queue that
 * Update drains one entry per frame while m_isShow is false, and ShowDialog shows at once.
 * ShowDialog sets buttons and text, replaces the event's listeners with the entry's callback and
 * animates the panel in; Hide clears the listeners and the current entry and moves the panel off
 * screen. Escape opens the quit dialog when nothing is shown and otherwise hides the current one.
 */
using UnityEngine;
using System.Collections;
using System;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine.Events;

public class dialogControl : ComponentsControlBase
{
	[SerializeField]
	private GameObject m_dialog_dialogPanel;
	[SerializeField]
	private GameObject m_dialog_dialogPanelBk;

	[SerializeField]
	private Text m_dialog_dialogText;
	
	[SerializeField]
	private Text m_dialog_dialogText2;
	[SerializeField]
	private Button m_dialog_yesButton;
	[SerializeField]
	private Button m_dialog_noButton;
	[SerializeField]
	private Button m_dialog_okButton;
	public enum Mode
	{
		YesNo,
		Check,
		Quit,
		Info,
	};

	/// <summary>
	/// Listeners are replaced for each dialog, so only the current entry's callback hears the
	/// answer.
	/// </summary>
	public UnityEventDialog callback;

	public class DialogQueueData
	{
		public string			text;			// テキスト
		public UnityAction<bool>	callback;		// コールバック
		public dialogControl.Mode mode;
		/// <summary>
		/// Seconds an Info dialog stays up after its callback; 0 hides it right after the callback
		/// runs.
		/// </summary>
		public float time;

		public DialogQueueData(string t,UnityAction<bool> c,dialogControl.Mode m,float o ){
			text = t;
			callback = c;
			mode = m;
			time = o;
		}
	};

	public DialogQueueData execQueue;
 
	private Queue<dialogControl.DialogQueueData> DialogQueue = new Queue<dialogControl.DialogQueueData>();

	public dialogControl() {
	}

	public override void ResetControlComponents() {
		m_dialog_dialogText = null;
		m_dialog_dialogText2 = null;
		m_dialog_yesButton = null;
		m_dialog_noButton = null;
		m_dialog_okButton = null;

		m_dialog_dialogPanel = null;
		m_dialog_dialogPanelBk = null;

		SetControlComponents();
	}
	public override void SetControlComponents() {
		
		m_dialog_dialogText = CheckComponents<Text>(m_dialog_dialogText, "dialogPanelBk/dialog_dialogPanel/dialog_dialogText");
		m_dialog_dialogText2 = CheckComponents<Text>(m_dialog_dialogText2, "dialogPanelBk/dialog_dialogPanel/dialog_dialogText2");
		m_dialog_yesButton = CheckComponents<Button>(m_dialog_yesButton, "dialogPanelBk/dialog_dialogPanel/dialog_yesButton");
		m_dialog_noButton = CheckComponents<Button>(m_dialog_noButton, "dialogPanelBk/dialog_dialogPanel/dialog_noButton");
		m_dialog_okButton = CheckComponents<Button>(m_dialog_okButton, "dialogPanelBk/dialog_dialogPanel/dialog_okButton");
		
		m_dialog_dialogPanel = CheckGameObjects(m_dialog_dialogPanel, "dialogPanelBk/dialog_dialogPanel");
		m_dialog_dialogPanelBk = CheckGameObjects(m_dialog_dialogPanelBk, "dialogPanelBk");
	}

	void Awake ()
	{
	}

	void OnDestroy()
	{
	}

	void Start()
	{
		m_isShow = false;
		SetControlComponents();
	}
	
	public void QueueDialog(string t,UnityAction<bool> c,dialogControl.Mode m)
	{
		DialogQueue.Enqueue(new dialogControl.DialogQueueData(t,c,m,0.0f));

		Debug.Log("QueueDialog( " + m_isShow + "," + t + "," + c + "," + m + " )= " + DialogQueue.Count);

	}

	/// <summary>
	/// Info dialogs have no buttons and close on their own after the given delay.
	/// </summary>
	public void QueueDialog(string t,UnityAction<bool> c,float o)
	{
		DialogQueue.Enqueue(new dialogControl.DialogQueueData(t,c,dialogControl.Mode.Info,o));
		Debug.Log("QueueDialog( " + m_isShow + "," + t + "," + c + "," + o + " )= " + DialogQueue.Count);
	}

	public void ShowDialog(string txt,UnityAction<bool> cb,dialogControl.Mode m)
	{
		ShowDialog (new dialogControl.DialogQueueData (txt,cb,m,0.0f));
	}

	public void ShowDialog(dialogControl.DialogQueueData eq)
	{

		execQueue = eq;

		m_isShow = true;
		// Clears any overridden button sprites left from a previous dialog.
		m_dialog_yesButton.image.overrideSprite = null;
		m_dialog_noButton.image.overrideSprite = null; 
		m_dialog_okButton.image.overrideSprite = null;

		switch (execQueue.mode)
		{
				case dialogControl.Mode.YesNo:
						m_dialog_yesButton.gameObject.SetActive(true);
						m_dialog_noButton.gameObject.SetActive(true);
						m_dialog_okButton.gameObject.SetActive(false);

						showTextSetter(execQueue.text);


						break;
				
				case dialogControl.Mode.Check:
						m_dialog_yesButton.gameObject.SetActive(false);
						m_dialog_noButton.gameObject.SetActive(false);
						m_dialog_okButton.gameObject.SetActive(true);

						showTextSetter(execQueue.text);
						
						break;
				case dialogControl.Mode.Info:
						// InfoModeの場合コールバックは一つのみ
						m_dialog_yesButton.gameObject.SetActive(false);
						m_dialog_noButton.gameObject.SetActive(false);
						m_dialog_okButton.gameObject.SetActive(false);

						showTextSetter(execQueue.text);

				break;
				case dialogControl.Mode.Quit:
						m_dialog_yesButton.gameObject.SetActive(true);
						m_dialog_noButton.gameObject.SetActive(true);
						m_dialog_okButton.gameObject.SetActive(false);	

						// Quit ignores the caller's text and callback; the answer goes to
						// onEndExec, which quits the application on yes.
						execQueue.callback = onEndExec;
						m_dialog_dialogText.text = "ゲームを終了しますか？";
						m_dialog_dialogText2.text = "保存されてないデータは破棄されます";
						break;
		}
		
		callback.RemoveAllListeners();

		// A null callback leaves the event without listeners, so button presses only close the
		// dialog.
		if (execQueue.callback != null) {
						callback.AddListener (execQueue.callback);
				}

		Debug.Log("showDialog( " + execQueue.text + "," + execQueue.callback + "," + execQueue.mode + " )");
		
		Show();
	}
	
	public void Show() {
		ShowInit();
		base.GetComponent<Canvas>().pixelPerfect = false;

		// The panel starts squashed to 0.8 by 0.5 and grows to full size while the canvas group
		// fades in, both over 0.3 s; ShowEnd runs after both.
		m_dialog_dialogPanel.GetComponent<RectTransform>().localScale = new Vector3(0.8F, 0.5F, 1.0F);

		m_dialog_dialogPanelBk.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
		base.GetComponent<CanvasGroup>().alpha = 0;

		Sequence sequence = DOTween.Sequence();
		sequence.Append(
			m_dialog_dialogPanel.GetComponent<RectTransform>().DOScale(1.0F, 0.3F).SetEase(Ease.OutCubic)
		       ).Join(
			base.GetComponent<CanvasGroup>().DOFade(1.0F, 0.3F).SetEase(Ease.Linear)
		       ).AppendCallback(this.ShowEnd);
		sequence.Play();
	}

	protected void ShowEnd() {
		base.GetComponent<Canvas>().pixelPerfect = true;
		ShowEndInit ();

		// Info dialogs have no buttons, so a coroutine fires their callback with true instead.
		if (execQueue != null && execQueue.mode == dialogControl.Mode.Info) {
			StartCoroutine (infoCallback());
		}

	}


	private IEnumerator infoCallback()
	{
		// The callback runs one frame after the show animation ends.
		yield return null;
		callback.Invoke(true);
		if (execQueue.time > 0)
		{
			yield return new WaitForSeconds(execQueue.time);
		}
		Hide();
		yield return null;
	}

	public void Hide() {

		HideInit ();

		callback.RemoveAllListeners ();

		execQueue = null;

		// Hiding moves the background panel to y = 720 instead of deactivating it; Show moves it
		// back to 0.
		m_dialog_dialogPanelBk.GetComponent<RectTransform>().anchoredPosition = new Vector2(0,720);
		HideEnd ();
	}
	
	protected void HideEnd() {
		HideEndInit ();
	}
	
	// 終了ダイアログ
	public void testshow()
	{
		ShowDialog(string.Empty, null,dialogControl.Mode.Quit);
	}


	public void quitDialog()
	{
		ShowDialog(string.Empty, null,dialogControl.Mode.Quit);
	}
	
	private void showTextSetter(string txt){
		
		// Text before the first ';' goes to the main line and each later part becomes its own line
		// in the second text, e.g. "Save?;Slot 1;Overwrite" gives "Save?" and the lines "Slot 1"
		// and "Overwrite", each ending in a newline.
		string[] textary = txt.Split(';');	
		
		m_dialog_dialogText.text = textary[0];
		string tmpstr = string.Empty;
		for( int i = 1; i < textary.Length; i++){
			tmpstr = tmpstr + textary[i] + "\n";
		}
		
		m_dialog_dialogText2.text = tmpstr;
	}

    public void onEndExec(bool b)
    {
        if (b == true)
        {
            Application.Quit();
        }

    }

    public void onButtonEvent(bool b)
    {


        // Invokes the current listener with the answer before Hide removes it.
        callback.Invoke(b);
        Hide();
    }
	
	// 実行Update
	void Update()
	{
		// 戻るボタン
		if (Input.GetKeyUp (KeyCode.Escape)) {
			if(m_isShow == false ){
				quitDialog();
			}
			else
			{
				Hide();
			}
		}

		if (DialogQueue.Count > 0 && m_isShow == false)
		{
			m_isShow = true;
			dialogControl.DialogQueueData tmpData = DialogQueue.Dequeue();
			
			// ダイアログ表示
			ShowDialog(tmpData);

		}

	}
}
