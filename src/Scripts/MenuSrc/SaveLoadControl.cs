/*
 * Runs the save/load screen. Awake builds eleven slot buttons: slot 0 shows the quick-save entry,
 * and slots 1 to 10 show entries page*10+1 to page*10+10 of gameDatas.Instance.savedataList. Show
 * first captures the screen into a 160×90 thumbnail, then sets Save or Load mode and animates the
 * panel in with DOTween, and ShowEnd redraws the current page through OnPageMove and Draws. A slot
 * click stores the button index in m_targetNumber. A confirm dialog and then a progress dialog
 * lead to the save, load or delete at m_saveNumber, and in most paths the index is then reset to
 * -1. A right-click hides the screen.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using CoreSystem;

public class SaveLoadControl : ComponentsControlBase ,IPointerClickHandler{
	 public enum ModeType{
		Save,
		Load,
	}
	/// <summary>
	/// Set in ShowExec; Draws and OnSaveLoad branch on it.
	/// </summary>
	private ModeType m_mode;

	[SerializeField] private Sprite m_saveBackImage = null;		//背景画像
	[SerializeField] private Sprite m_loadBackImage = null;		//背景画像

	[SerializeField] private Image m_backPanel = null;			//背景
	[SerializeField] private GameObject m_ButtonPanel = null;	//ボタン
	[SerializeField] private RectTransform m_backButtonPanel = null;//背景配置パネル
	[SerializeField] private dialogControl m_dialogControl = null;//ダイアログ
	[SerializeField] private RectTransform m_saveloadBackPanel = null;//セーブロードの背景
	[SerializeField] private Text m_playTimeText = null;		//プレイ時間
	[SerializeField] private ToggleGroup m_pageButton = null;		//ページボタン

	/// <summary>
	/// Thumbnail from snapScreen that is passed with each save; it is destroyed on the next
	/// capture, in Hide and in OnDisable.
	/// </summary>
	private Texture2D shot;
	/// <summary>
	/// Holds the same list reference as gameDatas.Instance.savedataList, assigned in Draws;
	/// OnSaveLoad reads it to choose the overwrite prompt.
	/// </summary>
	private List<gameDatas.SaveLoadAttach> prev;
	/// <summary>
	/// -1 means nothing is pending; 0 to 10 is the index of the clicked slot button.
	/// </summary>
	private int m_targetNumber = -1;					//対象ボタン
	public GameObject ButtonPrefab;
	/// <summary>
	/// Slot 0 plus ten slots per page.
	/// </summary>
	private GameObject[] pageButtons = new GameObject[11];

	//押下した対象セーブ番号
	private int m_saveNumber{
		get {
			// Index 0 (quick save) and -1 pass through unchanged, and other indexes are offset by
			// the page; for example, page 2 with button 3 gives 23.
			if(m_targetNumber <= 0){
				return m_targetNumber;
			}
			return (gameDatas.Instance.systemData.currentUserPage * 10) + m_targetNumber;
		}
	}

	//フィールド初期化
	public override void ResetControlComponents () {
		// Nulls every reference, then has SetControlComponents resolve each one again through the
		// base-class Check* helpers.
		m_saveBackImage = null;		
		m_loadBackImage = null;		

		m_backPanel = null;			
		m_backButtonPanel = null;	
		m_dialogControl = null;	
		m_ButtonPanel = null;			
		ButtonPrefab = null;
		m_saveloadBackPanel = null;
		m_playTimeText = null;
		m_pageButton = null;

		SetControlComponents();
	}

	//フィールド設定
	public override void SetControlComponents (){
		m_saveBackImage = CheckAttachSprite(m_saveBackImage, "uiSaveLoad_bg01a");
		m_loadBackImage = CheckAttachSprite(m_loadBackImage, "uiSaveLoad_bg02a");
		
		m_backPanel = CheckComponents<Image>(m_backPanel, "saveload_backPanel");
		m_backButtonPanel = CheckComponents<RectTransform>(m_backButtonPanel , "saveload_backPanel/saveload_defPanel");
		m_ButtonPanel = CheckGameObjects(m_ButtonPanel,"saveload_backPanel/ButtonPanel");
		m_dialogControl = CheckHierarchy<dialogControl>(m_dialogControl, "dialogPrefab");
		m_saveloadBackPanel = CheckComponents<RectTransform>(m_saveloadBackPanel, "saveload_backPanel");
		
		ButtonPrefab = CheckAttachPrefab(ButtonPrefab,"saveload_ButtonPrefab");
		
		m_playTimeText = CheckComponents<Text>(m_playTimeText,"saveload_backPanel/ButtonPanel/PlayTimes");
		m_pageButton = CheckComponents<ToggleGroup>(m_pageButton , "saveload_backPanel/ButtonPanel/Tab");
	}
	void Awake(){
		// x,y pairs, one per slot: six slots in a column at x=95 and five at x=645; slot i reads
		// array[2i] and array[2i+1] through num2.
		float[] array = new float[]{
				95,281,95,160,95,50,95,-60,95,-170,95,-280,
				645,160,645,50,645,-60,645,-170,645,-280};
		
		int num2 = 0;
		for(int i = 0 ; i < 11 ; i++){
			// Awake runs before Start, so ButtonPrefab and m_backButtonPanel must already be
			// assigned here, because SetControlComponents only runs in Start.
			pageButtons[i] = Instantiate(ButtonPrefab);
			pageButtons[i].transform.SetParent(m_backButtonPanel);
			pageButtons[i].name = "save"+i;
			// SetParent keeps world position by default, which can change local scale, so scale is
			// reset to one afterwards.
			pageButtons[i].transform.localScale = Vector3.one;
			var obj = pageButtons[i].GetComponent<RectTransform>();
			obj.anchoredPosition = new Vector2(array[num2],array[num2+1]);
			//ボタンクリック検知
			var ban = pageButtons[i].GetComponent<coreButtonExpander>();
			ban.SetClick(OnSaveLoad);
			ban.SetRightClick(OnPointerClick);
			// The click handlers cast DragData back to int to get the slot index; the delete
			// button gets the same index.
			ban.DragData = i;			//押されたボタンの番号を設定
			var saveBtn = pageButtons[i].GetComponent<saveloadButtonControl>();
			//削除ボタン
			var delBtn = saveBtn.DeleteButton;
			delBtn.SetClick(OnDeletSaveLoad);
			delBtn.DragData = i;			//押されたボタンの番号を設定
			
			num2+=2;
		}
	}

	void Start(){
		isShow = false;

		SetControlComponents ();	//フィールドの設定

		// Turns every page toggle off and then selects the first, so the group needs at least one
		// toggle.
		var torggles = m_pageButton.GetComponentsInChildren<Toggle>();
		foreach(var item in torggles){
			item.isOn = false;
		}
		torggles[0].isOn = true;
	}
	
	void Update(){
		var span = System.DateTime.Now.Ticks - gameDatas.Instance.startPlayTimes.Ticks;
		var t = new System.TimeSpan(span);
		// Elapsed time since startPlayTimes, shown as H:MM:SS; for example, 3909 s shows as
		// 1:05:09.
		m_playTimeText.text = string.Format("PLAY時間 {0}:{1:00}:{2:00}",t.Hours,t.Minutes,t.Seconds);
	}
	void OnDisable(){
		if(shot != null){
			Destroy(shot);
		}
	}
	public void Draws(){
		prev = gameDatas.Instance.savedataList;
		Debug.Log("ckz = " + prev.Count);
		// With an empty list nothing is drawn, and the slots stay hidden as ShowExec left them.
		if(prev.Count == 0){
			return;
		}
		
		//セーブボタンの最初のボタンはオートセーブが出力される
		pageButtons[0].SetActive(true);
		if(prev[0] != null){
			pageButtons[0].GetComponent<saveloadButtonControl>().DataDraw(0, prev[0], false);
		}else{
			pageButtons[0].GetComponent<saveloadButtonControl>().DataDrawInit(0);
		}
		// Slot 0 is clickable only in Load mode when a quick save exists; saving to slot 0 goes
		// through OnQuickSave instead.
		if(prev[0] != null && m_mode == ModeType.Load){
			pageButtons[0].GetComponent<Button>().interactable = true;
		}else{
			pageButtons[0].GetComponent<Button>().interactable = false;
		}
		for(int i=1;i<11;i++){
			// For example, page 1 with i=4 gives entry 14, so the list needs at least page*10+11
			// entries.
			var num = (gameDatas.Instance.systemData.currentUserPage * 10) + i;
			
			if(prev[num] != null){
				pageButtons[i].SetActive(true);
				// The last argument marks the most recently saved entry, systemData.newUserNo.
				pageButtons[i].GetComponent<saveloadButtonControl>().DataDraw(num, prev[num], gameDatas.Instance.systemData.newUserNo == num);
			}else{
				// Empty slots appear blank in Save mode and are hidden in Load mode.
				switch(m_mode){
				case ModeType.Save:
					pageButtons[i].SetActive(true);
					pageButtons[i].GetComponent<saveloadButtonControl>().DataDrawInit(num);
					break;
				case ModeType.Load:
					pageButtons[i].SetActive(false);
					break;
				}
			}
			switch(m_mode){
			case ModeType.Save:
				// In Save mode, page 10 slots are shown but cannot be clicked.
				if(gameDatas.Instance.systemData.currentUserPage == 10){
					pageButtons[i].GetComponent<Button>().interactable = false;
				}else{
					pageButtons[i].GetComponent<Button>().interactable = true;
				}
				break;
			case ModeType.Load:
				pageButtons[i].GetComponent<Button>().interactable = true;
				break;
			}
		}
	}
	//セーブ モードで表示
	public void OnSaveShow(){
		Show(ModeType.Save);
	}
	public void OnSaveShow(coreButtonEventData ev){
		Show(ModeType.Save);
	}
	public void OnLoadShow(coreButtonEventData ev){
		Show(ModeType.Load);
	}
	//セーブロード画面表示
	public void Show(ModeType md){
		ShowInit();//立ち絵削除
		StartCoroutine(ShowExec(md));
	}

	
	IEnumerator ShowExec(ModeType md){
		// The capture runs before the panel changes so the thumbnail shows the game screen rather
		// than this menu.
		yield return StartCoroutine(snapScreen());
		// Slots stay hidden during the intro; ShowEnd, through Draws, enables the right ones.
		for(int i = 0 ; i < 11 ;i++){
			pageButtons[i].SetActive(false);
		}
		m_mode = md;
		switch(m_mode){
		case ModeType.Save:
			m_backPanel.sprite = m_saveBackImage;
			break;
		case ModeType.Load:
			m_backPanel.sprite = m_loadBackImage;
			break;
		}
		// Waits one frame after the background swap before the animation starts.
		yield return 0;
		
		// Pixel-perfect is off while the panel scales and fades, and ShowEnd or HideEnd turn it
		// back on.
		GetComponent<Canvas>().pixelPerfect = false;					//ドットバイドットやめ
		m_saveloadBackPanel.anchoredPosition = new Vector2(0, 0);		//中央に移動
		m_saveloadBackPanel.localScale = new Vector3(0.9f, 0.5f, 1.0f);	//出現サイズ
		canvasGroup.alpha = 0.0f;										//画面を消す
		//表示ボタン
		m_backButtonPanel.GetComponent<CanvasGroup>().alpha = 0;
		
		//演出等 共通
		var seq = DOTween.Sequence();
		//背景拡大 スパーク
		seq.Append(m_saveloadBackPanel.DOScale(1, 0.4f).SetEase(Ease.OutCubic));
		seq.Join(canvasGroup.DOFade(1, 0.2f).SetEase(Ease.Linear));
		// Runs after the 0.4 s scale; the 0.2 s fade plays alongside it.
		seq.AppendCallback(ShowEnd);
		seq.Play();
	}
	protected void ShowEnd(){
		GetComponent<Canvas>().pixelPerfect = true;	//ドットバイドット
		// Reopens the page stored in systemData, which selects its toggle and calls Draws.
		OnPageMove(gameDatas.Instance.systemData.currentUserPage);
		m_backButtonPanel.GetComponent<CanvasGroup>().DOFade(1, 0.1f).SetEase(Ease.Linear);
		ShowEndInit();

	}
	/*--
	 * 画面を撮影しなかったり、バックアップだと
	 * 演出面で問題があるため、画面をキャプチャーする
	 -*/
	IEnumerator snapScreen(){
		// ReadPixels must read the finished frame, so it waits for end of frame.
		yield return new WaitForEndOfFrame();
		if(shot != null){
			Destroy(shot);
		}
		shot= new Texture2D(Screen.width,Screen.height,TextureFormat.RGB24,false);
		shot.ReadPixels(new Rect(0,0,Screen.width,Screen.height),0,0,false);
		Color[] bd = shot.GetPixels();
		// 160×90 = 14400 nearest samples; on a 1280×720 screen, h=1 and w=1 read source row
		// 1*720/90=8 and column 1*1280/160=8.
		Color[] cd = new Color[14400];
		var num = 0;
		for(int h = 0 ; h < 90 ; h++){
			for(int w = 0 ; w < 160 ; w++){
				cd[num] = bd[(h*Screen.height/90)*Screen.width + (w*Screen.width/160)];
				num++;
			}
		}
		// After the resize, the 14400 colours fill the new 160×90 size; Apply uploads them to the
		// GPU.
		shot.Resize(160, 90);
		shot.SetPixels(cd);
		shot.Apply();
	}
	public void Hide(){
		// Drops the thumbnail; Show or a quick save capture a new one.
		HideInit();										//移動先初期化
		if(shot != null){
			Destroy(shot);
		}
		GetComponent<Canvas>().pixelPerfect = false;	//ドットバイドットやめ
		m_saveloadBackPanel.anchoredPosition = new Vector2(0, 0);		//中央に移動
		m_saveloadBackPanel.localScale = new Vector3(1.0f, 1.0f, 1.0f);	//出現サイズ
		
		var seq = DOTween.Sequence();
		// Narrows to 0.9, collapses height to 0 and fades out together, then HideEnd parks the
		// panel off-screen.
		seq.Append(m_saveloadBackPanel.DOScaleX(0.9f, 0.2f).SetEase(Ease.OutCubic));
		seq.Join(m_saveloadBackPanel.DOScaleY(0.0f, 0.2f).SetEase(Ease.OutCubic));
		seq.Join(canvasGroup.DOFade(0, 0.2f).SetEase(Ease.Linear));
		seq.AppendCallback(HideEnd);
		seq.Play();
	}
	protected void HideEnd(){
		//初期位置の移動
		m_saveloadBackPanel.anchoredPosition = new Vector2(-1280, 0);
		GetComponent<Canvas>().pixelPerfect = true;	//ドットバイドット
		HideEndInit();
	}
	
	//各ボタン関連
	public void OnDeletSaveLoad(coreButtonEventData ev){
		//押した位置を検知
		if(!ev.eventData.dragging && ev.eventData.button == PointerEventData.InputButton.Left){
			m_targetNumber = (int)ev.selectTarget.GetComponent<coreButtonExpander>().DragData;
			Debug.Log("OnDeletSaveLoad= "+ev.selectTarget.name+" = "+ m_targetNumber);
			// Yes leads to DeletSaveCallback, which shows a progress dialog whose callback,
			// DeletSaveCallbackExec, performs the delete.
			m_dialogControl.QueueDialog("消去しますか?", DeletSaveCallback, dialogControl.Mode.YesNo);
		}
	}
	public void DeletSaveCallback(bool n){
		if(n){
			m_dialogControl.QueueDialog("消去しています", DeletSaveCallbackExec, 0f);
		}else{
			// Cancelling clears the pending slot.
			m_targetNumber = -1;
		}
	}
	public void DeletSaveCallbackExec(bool b){
		// Deletes the stored data, clears the cached entry so Draws treats the slot as empty, then
		// redraws.
		gameDatas.Instance.deleteSaveUserDatas(m_saveNumber);
		gameDatas.Instance.savedataList[m_saveNumber] = null;
		Draws ();
		m_targetNumber = -1;
	}



	public void OnSaveLoad(coreButtonEventData ev){
		//押した位置を検知
		if(!ev.eventData.dragging && ev.eventData.button == PointerEventData.InputButton.Left){
			m_targetNumber = (int)ev.selectTarget.GetComponent<coreButtonExpander>().DragData;
			Debug.Log("OnSaveLoad= "+ev.selectTarget.name+" = "+ m_targetNumber);
			switch(m_mode){
			case ModeType.Save:
				var text = "保存しますか?";
				//セーブデータがあったら
				if(prev[m_saveNumber] != null){
					text = "上書きしますか?";
				}
				m_dialogControl.QueueDialog(text, userSaveCallback, dialogControl.Mode.YesNo);
				break;
			case ModeType.Load:
				// Yes leads through userLoadCallback and a progress dialog to loadProcess at
				// m_saveNumber.
				m_dialogControl.QueueDialog("読み込みますか?", userLoadCallback, dialogControl.Mode.YesNo);
				break;
			}
		}
	}
	
	//ロード
	public void userLoadCallback(bool n){
		if(n){
			m_dialogControl.QueueDialog("ロードしています", userLoadExecCallback, 0f);
		}
	}
	public void userLoadExecCallback(bool b){
		gameDatas.Instance.loadProcess(m_saveNumber);
	}
	
	//モード保存
	public void userSaveCallback(bool n){
		if(n){
			m_dialogControl.QueueDialog("セーブしています", userSaveExecCallback, 0f);
		}else{
			m_targetNumber = -1;
		}
	}
	public void userSaveExecCallback(bool b){
		// Saves with the thumbnail taken when the screen was shown, records the slot number, then
		// redraws.
		gameDatas.Instance.saveUserDatas(m_saveNumber, shot);
		gameDatas.Instance.saveloadUserCheckAdd(m_saveNumber);
		Draws ();
		m_targetNumber = -1;
	}
	
	//クイックセーブ・0番目は固定
	public void OnQuickSave(coreButtonEventData ev){
		//押した位置を検知
		if(!ev.eventData.dragging && ev.eventData.button == PointerEventData.InputButton.Left){
			StartCoroutine(OnQuickSaveShow());
		}
	}
	IEnumerator OnQuickSaveShow(){
		// Quick save takes its own capture because it can be triggered without Show.
		yield return StartCoroutine(snapScreen());

		// This option decides whether to confirm; when it is off, the flow goes straight to the
		// progress dialog.
		if(gameDatas.Instance.optoinData.defaultOption.quickSaveDialog){
			m_dialogControl.QueueDialog("クイックセーブしますか?", OnQuickSaveShowCallback, dialogControl.Mode.YesNo);
		}else{
			OnQuickSaveShowCallback(true);
		}
	}
	public void OnQuickSaveShowCallback(bool b){
		if(b){
			m_dialogControl.QueueDialog("セーブしています",OnQuickSaveShowCallbackExec, 0f);
		}
	}
	public void OnQuickSaveShowCallbackExec(bool b){
		gameDatas.Instance.saveUserDatas(0,shot);
		gameDatas.Instance.saveloadUserCheckAdd(0);
	}
	//クイックロード
	public void OnQuickLoad(coreButtonEventData ev){
		//押した位置を検知
		if(!ev.eventData.dragging && ev.eventData.button == PointerEventData.InputButton.Left){
			if(gameDatas.Instance.optoinData.defaultOption.quickLoadDialog){
				m_dialogControl.QueueDialog("クイックロードしますか?", OnQuickLoadCallback, dialogControl.Mode.YesNo);
			}else{
				OnQuickLoadCallback(true);				
			}
		}
	}
	public void OnQuickLoadCallback(bool b){
		if(b){
			// Quick load skips the progress dialog and loads slot 0 at once.
			gameDatas.Instance.loadProcess(0);
		}
	}
	//指定ページに移動する
	public void OnPageMove(int n){
		// The page is stored in systemData; n must index an existing toggle.
		gameDatas.Instance.systemData.currentUserPage = n;
		var torggles = m_pageButton.GetComponentsInChildren<Toggle>();
		torggles[n].isOn = true;
		Draws();
	}
	//タイトルに戻る
	public void OnTitleGobback(){
		m_dialogControl.QueueDialog("タイトルに戻りますか?", OnTitleGobbackCallback, dialogControl.Mode.YesNo);
	}
	public void OnTitleGobbackCallback(bool b){
		if(b){
			Application.LoadLevel("title2scene");
		}
	}
	//倉庫画面終了
	public void onQuit(){
		m_dialogControl.quitDialog();
	}
	public void OnPointerClick(PointerEventData eventData){
		// Handles right-clicks on the panel and on slot buttons, which are wired in through
		// SetRightClick.
		if (eventData.button == PointerEventData.InputButton.Right){
			Hide();
		}
	}
}
