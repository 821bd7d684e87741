using UnityEngine;
using System.Collections;
using System.IO;
using System.Collections.Generic;
using RootManagers;
using UnityEngine.UI;

namespace AvgSystem
{
	public class AvgDataControl : 
		ComponentsControlBase 
	{
		public AvgBackStageHandler BackStage;
		public AvgCharsStageHandler CharsStage;
		public AvgMainCameraHandler MainCamera;

		//UIのベース
		public AvgUiControl avgUiBase;
		//EventControl
		public AvgEventUser avgEventUser;

		public binaryLoad.LoadType imagemode;

		public binaryLoad.LoadType scenariomode;

		//セリフ出力のフラグ
		bool m_isTextView = false;
		//スキップ再生用フラグ
		bool m_onAnimePlay_skip = false;
		bool m_onTextView_skip = false;
		[SerializeField]
		private Sprite Screenshot;
		private Texture2D shot;
		/// <summary>
		/// Stageの状態（汎用判別用
		/// </summary>
		public enum StageStatus
		{
			start,
			clickWaits,
			execViewTxt,
			execViewSelector,
			execAnimePlay,
			execMovePlay,
			execTransScene,
			snapScreen,
			automodeTimeout,
		
			setViewDataInitExec,
			setViewDataExec,
		};
		//現在のステージState
		public StageStatus stageStatus	= StageStatus.start;

		public avgDataControlUser controlData;
		public avgDataControlSystem systemData;

		bool m_cutsStartCall = false;
		bool m_cutsNextCall = false;

		public bool editmode{
			get{return false;}
		}

		public avgViewControlData stage;
		public List<avgViewControlData> cuts;

		/// <summary>
		/// ControlComponents初期化
		/// </summary>
		public override void ResetControlComponents()
		{
			BackStage = null;
			CharsStage = null;
			MainCamera = null;
			avgUiBase = null;
			SetControlComponents();
		}
		/// <summary>
		/// ControlComponentsチェック
		/// </summary>
		public override void SetControlComponents()
		{
			BackStage = CheckComponents<AvgBackStageHandler>(BackStage,"BackStageHandler");
			CharsStage = CheckComponents<AvgCharsStageHandler>(CharsStage,"CharsStageHandler");
			MainCamera = CheckComponents<AvgMainCameraHandler>(MainCamera,"MainCameraHandler");
			avgUiBase = CheckComponents<AvgUiControl>(avgUiBase,"UiControl");		
		}

		void Awake ()
		{
			systemData = gameDatas.Instance.systemData.avgDataControl;
			options = gameDatas.Instance.optoinData.avgOption;
			controlData = gameDatas.Instance.avgDataUser;
			Debug.Log("controlData= "+controlData);
		}

		void Start (){
			SetControlComponents ();
			avgEventUser = new AvgEventUser ();

			BackStage.SetClear ();
			CharsStage.SetClear ();
			MainCamera.SetClear ();
			avgUiBase.SetClear ();

			avgUiBase.NoneWaits ();
			avgUiBase.windowHide ();
			avgUiBase.SetWindowAlpha(options.windowAlpha);
			StartCoroutine(cutsStart());
		}
		void Update (){
			if (autoModeWaitStart){
				if (m_autoModeIsVoice){
					if(!soundManager.IsVoicePlay()){
						onResetAutoMode();
						onNexts();
					}
				}else{
					m_autoModeWaitStartCount += Time.deltaTime;
					avgUiBase.autoBarFillAmount = m_autoModeWaitStartCount/m_autoModeExecTime;
					if (m_autoModeWaitStartCount >= m_autoModeExecTime){
						onResetAutoMode();
						onNexts();
					}
				}
			}
			if (stageStatus == StageStatus.clickWaits){
				if (Input.GetKeyUp(KeyCode.Space)){
					onWindowOnoff();
				}else
				if (Input.GetKeyUp(KeyCode.LeftControl) || Input.GetKeyUp(KeyCode.RightControl)){
					if (avgUiBase.isShow){
						if (!options.skipMode){
							onSkipMode();
						}
					}
				}else
				if (Input.GetKeyUp(KeyCode.Return)){
					if (avgUiBase.isShow){
						onClick();
					}
				}
			}else{
				if (Input.GetKeyUp(KeyCode.Return) ||
				    Input.GetKeyUp(KeyCode.LeftControl) || Input.GetKeyUp(KeyCode.RightControl)){
					if (avgUiBase.isShow){
						onClick();
					}
				}
			}
		}
		void OnDisable(){
			if(shot != null){
				Destroy(shot);
			}
		}
		public void onWindowOnoff(){
			if (stageStatus != StageStatus.clickWaits){
				return;
			}
			if (avgUiBase.isShow){
				avgUiBase.windowHide();
			}else{
				avgUiBase.windowShow();
			}
		}
		IEnumerator execViewTxt(){
			stageStatus = StageStatus.execViewTxt;
			m_isTextView = true;
			int textCount = 0;
			m_onTextView_skip = false;
			m_autoModeExecTime = options.autoModeTime;
			if (stage.window_enable){
				avgUiBase.windowShow();
				avgUiBase.SetWindowAlpha(options.windowAlpha);
				avgUiBase.CanvasWindow.CanvasText.fontSize = stage.window.textsize;
				avgUiBase.CanvasWindow.CanvasName.text = stage.window.name;
				avgUiBase.CanvasWindow.CanvasText.text = string.Empty;
				var tlog=systemData.SetReadLog(controlData.filename,controlData.indexNum);
				if (tlog) {
					avgUiBase.CanvasWindow.CanvasName.color = new Color (0.9f, 0.9f, 1, 1);
					avgUiBase.CanvasWindow.CanvasText.color = new Color (0.9f, 0.9f, 1, 1);
				} else {
					avgUiBase.CanvasWindow.CanvasName.color = Color.white;
					avgUiBase.CanvasWindow.CanvasText.color = Color.white;
				}
				
				if (stage.audio.voice.next) {
					avgUiBase.AvgCanvasLogHandler.SetLog (stage.window.name, stage.window.text, string.Empty);
				} else {
					avgUiBase.AvgCanvasLogHandler.SetLog (stage.window.name, stage.window.text, stage.audio.voice.file);

				}
				if (!options.skipMode){
					if (stage.audio.voice.file != string.Empty){
						soundManager.PlayVoice(stage.audio.voice.file,stage.audio.voice.next,true);
						m_autoModeIsVoice = true;
					}else{
						soundManager.StopVoice();
					}
					if (options.textSpeeds > 0){
						m_onTextView_skip = true;
						while(textCount < stage.window.text.Length && stage.window.textspeed > 0 && m_onTextView_skip)
						{
							string tTxt = stage.window.text.Substring (textCount, 1);
							if (tTxt == "\n") {
								avgUiBase.CanvasWindow.CanvasText.text += tTxt;
								textCount++;
							} else {
								avgUiBase.CanvasWindow.CanvasText.text += tTxt;
								textCount++;
								if (stage.window.textspeed > 1){
									yield return new WaitForSeconds(stage.window.textspeed-1);
								}
								yield return 0;
							}
						}
						m_onTextView_skip = false;
					}
				}
				avgUiBase.CanvasWindow.CanvasText.text = stage.window.text;
				m_isTextView = false;
			} else {
				avgUiBase.windowHide();
				m_isTextView = false;
			}
			yield return 0;
		}
		IEnumerator execViewSelector(){
			stageStatus = StageStatus.execViewSelector;
			m_isTextView = true;
			m_onTextView_skip = false;
			avgUiBase.windowShow();
			avgUiBase.CanvasWindow.SetTexts(stage.window);
			if(enableSelectors == null){
				enableSelectors = new List<avgViewSelectData>();
			}else{
				enableSelectors.Clear();
			}
			foreach(avgViewSelectData sels in stage.select){
				if (sels != null){
					if (sels.enable){
						enableSelectors.Add(sels);
					}
				}
			}
			avgUiBase.CanvasSelect.selectReset();
			for (int n=0;n < enableSelectors.Count;n++){
				avgUiBase.CanvasSelect.selectSet(n,enableSelectors[n].text);
			}
			avgUiBase.CanvasSelect.selectShow(true);
			m_isTextView = false;
			yield return 0;
		}
		public void onSelected(int n){
			if (enableSelectors[n] != null){
				avgUiBase.CanvasSelect.selectShow(false);
				controlData.jumplabel = enableSelectors[n].jumplabel;
				if (stage.preEvent != null){
					executeEvent(stage.preEvent,coreEventClassBase.EventType.Select,n);
				}
				onCutsEnd();
			}
		}
		IEnumerator execAnimePlay(){
			stageStatus = StageStatus.execAnimePlay;

			//カメラアニメーション
			var _cam = MainCamera.gameObject.GetComponent<Animation>();
			//背景アニメーション
			var _bg = BackStage.gameObject.GetComponent<Animation>();
			//キャラアニメーション
			var _cha = CharsStage.gameObject.GetComponent<Animation>();
			_cam.Stop();
			_bg.Stop();
			_cha.Stop();
			if (stage.anime.camera_anime != string.Empty 
			    ||stage.anime.bg_anime != string.Empty
			    ||stage.anime.sprite_anime != string.Empty){
				//カメラアニメーション
				if (stage.anime.camera_anime != string.Empty) {
					if (!_cam.isPlaying){
						_cam.Play (stage.anime.camera_anime);
					}
				}
				//背景アニメーション
				if (stage.anime.bg_anime != string.Empty) {
					if (!_bg.isPlaying){
						_bg.Play (stage.anime.bg_anime);
					}
				}
				//キャラアニメーション
				if (stage.anime.sprite_anime != string.Empty) {
					if (!_cha.isPlaying){
						_cha.Play (stage.anime.sprite_anime);
					}
				}
				//アニメーション完了待機
				if (stage.anime.anime_wait > 0){
					float waitLength = 0.0f;
					switch(stage.anime.anime_wait){
					case 1:		//カメラの完了待ち
						waitLength = _cam[stage.anime.camera_anime].clip.length;
						break;
					case 2:		//背景の完了待ち
						waitLength = _bg[stage.anime.bg_anime].clip.length;
						break;
					case 3:		//キャラの完了待ち
						waitLength = _cha[stage.anime.sprite_anime].clip.length;
						break;
					default:
						waitLength = 0.0f;
						break;
					}
					yield return new WaitForSeconds(waitLength);
				}
			}
		}
		IEnumerator execMovePlay(){
			stageStatus = StageStatus.execMovePlay;
			for(int a=0; a<stage.bgimage.Count;a++){
				if(stage.bgimage[a] == null){
					continue;
				}
				if(stage.bgimage[a].moveData.Count > 0){
					avgViewImageData mv = stage.bgimage[a];
					if(mv.moveData[0].moveTime > 0){
						BackStage.bgSprites[mv.id].setMoveTween(mv);
					}
				}

			}
			for(int a=0; a<stage.mainimage.Count;a++){
				if(stage.mainimage[a] == null){
					continue;
				}
				if(stage.mainimage[a].moveData.Count > 0){
					avgViewImageData mv = stage.mainimage[a];
					if(mv.moveData[0].moveTime > 0){
						CharsStage.Sprites[mv.id].setMoveTween(mv);
						CharsStage.subSprites[mv.id].setColorTween(mv);
					}
				}
				
			}
			if(stage.camrrapos.moveData != null){
				if(stage.camrrapos.moveData.Count > 0){
					if(stage.camrrapos.moveData[0].moveTime > 0){
						MainCamera.moveControl.setCamMoveTween(stage.camrrapos);
						Debug.Log("stage.camrrapos.moveData.Count= "+stage.camrrapos.moveData.Count);
					}
				}
			}
			for(int a=0; a<stage.audio.sound.Count;a++){
				if(stage.audio.sound[a].file != string.Empty){
					if(stage.audio.sound[a].file == "Stop"){
						soundManager.StopSound();
					}else{
						soundManager.PlaySound("sfx"+a,stage.audio.sound[a].file,stage.audio.sound[a].delay);
					}
				}
			}
			if(stage.audio.atoms.file != string.Empty){
				soundManager.PlayAtoms(stage.audio.atoms.file);
			}else{
				soundManager.StopAtoms();
			}
			yield return new WaitForSeconds(stage.preWait);
		}
		IEnumerator execTransScene(){
			stageStatus = StageStatus.execTransScene;
			var fixe = avgUiBase.CanvasFixEffect;
			if (controlData.onLoaded){
				fixe.color = new Color (1, 1, 1, 1);
				fixe.enabled = true;
				float fadeAlpha = 1.0f;
				float time = 0;
				fixe.sprite = Screenshot;
				fixe.enabled = true;
				yield return 0;
				while(time <= 1.0f)
				{
					fixe.color = new Color (1, 1, 1, fadeAlpha);
					fadeAlpha = Mathf.Lerp(1, 0, time/1.0f);
					time += Time.deltaTime;
					yield return 0;
				}
				fixe.color = new Color (1, 1, 1, 0);
			}else if (stage.effect.fixdis_enabled){
				if (!options.skipMode){
				fixe.color = new Color (1, 1, 1, 1);
				fixe.enabled = true;
				float fadeAlpha = 1.0f;
				float time = 0;
				fixe.enabled = true;
				yield return 0;
				while(time <= stage.effect.fixdis_time)
				{
					fixe.color = new Color (1, 1, 1, fadeAlpha);
					fadeAlpha = Mathf.Lerp(1, 0, time/stage.effect.fixdis_time);
					time += Time.deltaTime;
					yield return 0;
				}
			}
				if (shot != null){
					Destroy(shot);
				}
				fixe.color = new Color (1, 1, 1, 0);
			}
			fixe.enabled = false;
			yield break;
		}
		IEnumerator snapScreen(){
			stageStatus = StageStatus.snapScreen;
			yield return new WaitForEndOfFrame();
			var fixe = avgUiBase.CanvasFixEffect;
			if (stage.effect.fixeffect != string.Empty){
				fixe.sprite = Resources.Load<Sprite>("image/"+stage.effect.fixeffect);
			}else{
				if(shot != null){
					Destroy(shot);
				}
				shot = new Texture2D(1280, 720, TextureFormat.RGB24, false);
				shot.ReadPixels(new Rect(0, 0, 1280, 720), 0, 0);
				shot.Apply();
				Screenshot = Sprite.Create(shot, new Rect(0,0, 1280, 720), Vector2.zero);
				fixe.sprite = Screenshot;
			}
			fixe.color = new Color (1, 1, 1, 1);
			fixe.enabled = true;
			yield break;
		}
		IEnumerator execSceneView(){
			//クリックウエイト
			if(options.skipMode){
				avgUiBase.onClickSkipWait();
			}else if(options.autoMode){
				avgUiBase.onClickAutoWait();
			}else{
				avgUiBase.NoneWaits();
			}
			setViewDataInitExec();
			yield return null;
			//スキップモードの判別
			//現シーンが次シーンに影響を与えるスキップフラグの場合データを読み込まない
			if (!options.skipMode && !m_stageSkip){
				yield return StartCoroutine(snapScreen());
				Debug.Log (stageStatus);
			}
			//Viewのデータを読み込む（設定のON、OFFはDataConroll側が行う
			if (m_stageDraws && !m_stageSkip){
				yield return StartCoroutine(setViewDataExec());

				Debug.Log (stageStatus);
				if (!options.skipMode){
					yield return StartCoroutine(execTransScene());
					Debug.Log (stageStatus);
				}
				
			}
			if (!options.skipMode && !m_stageSkip){
				yield return StartCoroutine(execMovePlay());
				Debug.Log (stageStatus);
			}
			controlData.onLoaded = false;
			onResetAutoMode();
			//選択肢が有効であるか？
			if (stage.select_enable){
				//選択肢をONにしたら絡スキップさせる
				if (options.skipModeSelect){
					options.skipMode = false;
				}
				yield return StartCoroutine(execViewSelector());
				Debug.Log (stageStatus);
				//クリックウエイト
				avgUiBase.onClickSelectWait();
			}else{
				if (stage.window_enable == false || stage.window.text == string.Empty || m_stageSkip){
					onNexts();
					yield break ;
				}
				//スキップでないなら待機を入れる
				if (!options.skipMode){
					if (options.autoMode){
						avgUiBase.onClickAutoWait();
					}else{
						avgUiBase.onClickTextWait();
					}
					yield return StartCoroutine(execViewTxt());
					Debug.Log (stageStatus);
					if (options.autoMode){
						onStartAutoMode();
					}else{
						//クリックウエイト
						stageStatus = StageStatus.clickWaits;
						avgUiBase.onClickWait();
					}
				}else{
					yield return StartCoroutine(execViewTxt());
					Debug.Log (stageStatus);
					if (m_ModeStop){
						m_ModeStop = false;
						options.skipMode = false;
						stageStatus = StageStatus.clickWaits;
						avgUiBase.onClickWait();
					}else{
						onNexts();
					}
					yield break ;
				}
			}
		}
		public bool autoModeWaitStart = false;
		float m_autoModeWaitStartCount = 0.0f;
		float m_autoModeExecTime = 0.0f;
		bool m_autoModeIsVoice = false;
		IEnumerator automodeTimeout(){
			stageStatus = StageStatus.automodeTimeout;
			m_autoModeWaitStartCount = 0.0f;
			autoModeWaitStart = true;
			yield return new WaitForSeconds(m_autoModeExecTime);
			autoModeWaitStart = false;
			onNexts();
		}
		//TagData用
		public AvgOptionDataSet options;
		//各シーン用フラグ
		bool m_stageDraws = false;
		bool m_stageSkip = false;		//スキップ実行するか
		string m_sceneSkipTag = string.Empty;
		void setViewDataInitExec(){
			stageStatus = StageStatus.setViewDataInitExec;
			m_stageSkip = false;
			m_stageDraws = true;
			if (cuts.Count > controlData.indexNum){
				stage = cuts[controlData.indexNum];
				m_stageSkip = stage.controlCut;
				m_stageDraws = setViewDataInitExecNormal(stage);
			}else{
				m_stageDraws = false;
				m_stageSkip = false;
			}
		}
		//入力されたデータから情報を決定する
		bool setViewDataInitExecNormal(avgViewControlData st){
			bool data = true;
			gameDatas.Instance.rootManagerSave.SaveSubName = st.subTitle;
			controlData.jumplabel = st.jumplabel;
			controlData.jumpfile = st.jumpfile;
			if (st.preEvent != null){
				int tn = executeEvent(st.preEvent,coreEventClassBase.EventType.Pre,-1);
				if (tn > -1 && tn < st.preEvent.label.Count){
					controlData.jumplabel = st.preEvent.label[tn];
				}
			}
			if (controlData.jumplabel != string.Empty){
				Debug.Log("setViewDataExec.controlData.jumplabel= "+controlData.jumplabel);
			}
			//キーがあるか？ない場合は発火条件はシーン名
			if (systemData.sceneSkipCheck(stage.fileTag,options) && (!st.select_enable)){
				data = false;
				m_stageSkip = true;
				soundManager.StopAll();
			}
			if (st.window != null && st.window_enable &&  st.window.text != string.Empty && 
			    (!systemData.GetReadLog(controlData.filename,controlData.indexNum) && !options.skipModeType)){
				options.skipMode = false;
			}
			return data;
		}
		IEnumerator setViewDataExec(){
			stageStatus = StageStatus.setViewDataExec;
			if (stage != null){
				for(int a=0;a < stage.bgimage.Count;a++){
					if (stage.bgimage[a] != null && stage.bgimage[a].image.IndexOf(options.savedImageDir) != -1){
						systemData.SetImageLog	(Path.GetFileNameWithoutExtension(stage.bgimage[a].image));
					}
				}
				BackStage.SetBGSprite(stage.bgimage,options.skipMode);
				CharsStage.SetSubSprite(stage.subimage,options.skipMode,false);
				CharsStage.SetSprite(stage.mainimage,options.skipMode,false);
				
				MainCamera.moveControl.updateCam2Transform(stage.camrrapos);
				if (options.skipMode){
					MainCamera.moveControl.setData2Transform(stage.camrrapos);
				}
				if (stage.effect.cam_efx_enable){
					MainCamera.SetCameraEfx(stage.effect);
				}else{
					MainCamera.SetCameraEfx(null);
				}
				if (BackStage.Pointlight != null){
					BackStage.Pointlight.light.enabled = stage.lights.point.enable;
					if (stage.lights.point.enable){
						BackStage.SetPointlight(stage.lights.point);
					}
				}
				if (BackStage.SpotlightL != null){
					BackStage.SpotlightL.light.enabled = stage.lights.spotL.enable;
					if (stage.lights.spotL.enable){
						BackStage.SetSpotlight(SpotSide.Left,stage.lights.spotL);
					}
				}
				if (BackStage.SpotlightR != null){
					BackStage.SpotlightR.light.enabled = stage.lights.spotR.enable;
					if (stage.lights.spotR.enable){
						BackStage.SetSpotlight(SpotSide.Right,stage.lights.spotR);
					}
				}
				if (BackStage.DirectLight != null){
					BackStage.DirectLight.light.enabled = stage.lights.direct.enable;
					if (stage.lights.direct.enable){
						BackStage.SetDirectLight(stage.lights.direct);
					}
				}
				if (stage.window != null){
					avgUiBase.CanvasFixImage.enabled = stage.window.fiximage_enable;
					avgUiBase.CanvasWindow.SetFaceImage(stage.window.faceimage,imagemode,stage.window.faceimage_enable);
					if (stage.window_enable){
						avgUiBase.windowShow();
						avgUiBase.CanvasWindow.SetWindowImage(stage.window.windowimage,imagemode);
					}else{
						avgUiBase.windowHide();
					}
				}else{
						avgUiBase.windowHide();
				}
			}
			if (options.skipMode){
				soundManager.StopPlayBgmSkip(stage.audio.bgm.file);
			}else{
				soundManager.StopPlayBgm(stage.audio.bgm.file);
			}
			if (stage.audio.bgm.file != string.Empty){
				systemData.SetBgmLog(stage.audio.bgm.file);
			}
			yield return 0;
		}
		//TagData用
		public void onStartAutoMode(){
			m_autoModeWaitStartCount = 0.0f;
			autoModeWaitStart = true;
		}
		public void onResetAutoMode(){
			autoModeWaitStart = false;
			m_autoModeWaitStartCount = 0.0f;
			m_autoModeExecTime = 0.0f;
			m_autoModeIsVoice = false;
		}
		public void onSkipMode(){
			soundManager.StopVoice();
			soundManager.StopAtoms();
			soundManager.StopSound();
			avgUiBase.onClickSkipWait();
			options.skipMode = true;
			options.autoMode = false;
			m_ModeStop = false;
			onNexts();
		}
		public void onAutoMode(){
			avgUiBase.onClickAutoWait();
			options.skipMode = false;
			options.autoMode = true;
			m_ModeStop = false;
			onNexts();
		}
		public void clearViewData(){
			cuts.Clear();
		}
		bool m_ModeStop = false;
		public List<avgViewSelectData> enableSelectors;
		public int executeEvent(avgViewCallbackEventData ev,coreEventClassBase.EventType tp,int sel){
			int ret = -1;
			if (tp != coreEventClassBase.EventType.Select && ev.testMode > -1){
				ret = ev.testMode;
			}else{
				if (stage.preEvent.func != string.Empty){
					if (tp == coreEventClassBase.EventType.Select && ev.testMode > -1){
						sel = ev.testMode;
					}
					ret = avgEventUser.callFunction(ev.func,new object[]{stage,sel,ev.option,tp});
					Debug.Log("eexecuteEvent(" + ev.func +")= " + ret);
				}
			}
			return ret;
		}

		
		public void onNexts(){
			autoModeWaitStart = false;
			for (int i = 0;i < BackStage.bgSprites.Length;i++){
				BackStage.bgSprites[i].stopTween();
			}
			for (int i = 0;i < CharsStage.Sprites.Length;i++){
				if (CharsStage.Sprites[i] != null){
					CharsStage.Sprites[i].stopTween();
				}
			}
			MainCamera.moveControl.stopTween();
			onCutsEnd();
		}
		public void onCutsEnd(){
			if (stage.preEvent != null){
				executeEvent(stage.preEvent,coreEventClassBase.EventType.Post,-1);
			}
			controlData.indexNum ++;
			cutsNext();
		}
		public void onClick(){
			if (!m_ModeStop){
				if (!options.skipMode && !options.autoMode){
					if (stageStatus == StageStatus.execViewTxt){
						if (m_isTextView){
							m_onTextView_skip = false;
						}
					}else if(stageStatus == StageStatus.clickWaits){
						avgUiBase.onClickWait();
						onNexts();
					}
				}else if(options.autoMode){
					options.autoMode = false;
					onResetAutoMode();
					if (m_isTextView){
						avgUiBase.onClickTextWait();
						m_onTextView_skip = false;
					}else{
						stageStatus = StageStatus.clickWaits;
						avgUiBase.onClickWait();
					}
				}else{
					m_ModeStop = true;
				}
			}
		}
		/// <summary>
		/// データのセット
		///  Scenarioで呼び出されるのでシーンを停止する
		/// </summary>
		IEnumerator cutsStart(){
			Debug.Log("cutsStart");

			soundManager.StopVoice();
			soundManager.StopAtoms();
			soundManager.StopSound();
			if (options.skipModeScene){
				options.skipMode = false;
			}
			if(options.skipMode){
				avgUiBase.onClickSkipWait();
			}else if(options.autoMode){
				avgUiBase.onClickAutoWait();
			}else{
				avgUiBase.NoneWaits();
			}
			if (editmode){
			}else{
				if(controlData.jumplabel == "scene"){
					Application.LoadLevel(controlData.filename);
					yield return null;
				}
				cuts = onLoadBytes(controlData.filename,scenariomode);
				controlData.indexMax = cuts.Count;
			}
			cutsNext();
			yield return null;
		}

		public void cutsNext(){
			soundManager.StopVoiceCheck();
			Debug.Log ("cutsNext= "+ cuts.Count + " / " +controlData.indexNum);
			avgUiBase.CanvasWindow.SetText(string.Empty,string.Empty);
			Debug.Log("controlData.jumplabel= "+controlData.jumplabel);
			if(controlData.jumplabel == "QUIT"){
				controlData.jumplabel = string.Empty;
				cutsEnd();
				return;
			}
			if (controlData.jumpfile != string.Empty && (!editmode)){
				systemData.sceneSkipSave(stage.fileTag,options);
				controlData.filename = controlData.jumpfile;
				controlData.jumpfile = string.Empty;
				controlData.indexNum = 0;
				StartCoroutine(cutsStart());
			}else{
				//indexがなかったら待機状態
				if (controlData.jumplabel != string.Empty){
					controlData.indexNum = seekLabelIndex(controlData.jumplabel);
					controlData.jumplabel = string.Empty;
				}
				if(cuts.Count > controlData.indexNum){
					StartCoroutine(execSceneView());
				}else{
					cutsEnd ();
				}
			}
		}
		public void cutsEnd(){
			Debug.Log ("RootManagerEnd -> " + stage.jumpOtption);
			systemData.sceneSkipSave(stage.fileTag, options);
			if (!editmode){
				RootManager.nextRootNode(stage.jumpOtption);
				RootManager.goRootNode();
			}
		}
		public int seekLabelIndex(string l){
			int i = cuts.FindIndex(a => a.labelname == l);
			if (i == -1){
				i = 0;
			}
			Debug.Log("seekLabelIndex("+l+")="+i);
			return i;
		}
		public void quickSave(){
			gameDatas.Instance.saveUserDatas(999);
		}
		public void quickLoad(){
			gameDatas.Instance.loadProcess(999);
		}
		public List<avgViewControlData> onLoadResBytes(string fn){
			if (fn != string.Empty){
				string fname = "scenario/"+fn;
				List<avgViewControlData> scenario = (List<avgViewControlData>)binaryLoad.LoadFromBinaryResources(fname);
				Debug.Log("onLoadResBytes("+scenario.Count+")="+fname);
				return scenario;
			}else{
				Debug.Log("onLoadResBytes.unloding");
			}
			return null;
		}
		public List<avgViewControlData> onLoadBytes(string fn,binaryLoad.LoadType md){
			if (fn != string.Empty){

				string fname;
				string vname = fn+".bytes";	//バイナリ化対策
				List<avgViewControlData> scenario = null;
				Debug.Log ("onLoadBytes.inload "+vname);
				switch(md){
				case binaryLoad.LoadType.GameBundles:
					fname = Application.dataPath+"/"+"GameBundles/"+options.loadDataDir+"/"+vname;
					scenario = binaryLoad.LoadFromBinaryFile(fname) as List<avgViewControlData>;
					Debug.Log("onLoadBytes= "+fname+" = "+scenario);
				break;
				case binaryLoad.LoadType.AssetBundle:
					fname = Application.streamingAssetsPath+"/"+options.loadDataDir+".unity3d";
					scenario = binaryLoad.LoadFromAssetBundleFile(fname,vname) as List<avgViewControlData>;
					Debug.Log("onLoadBytes= "+fname+" / "+vname+" = "+scenario);
				break;
				case binaryLoad.LoadType.Auto:
					fname = Application.streamingAssetsPath+"/"+options.loadDataDir+".unity3d";
					if(File.Exists(fname)){
						scenario = binaryLoad.LoadFromAssetBundleFile(fname,vname) as List<avgViewControlData>;
						Debug.Log("onLoadBytes= "+fname+" / "+vname+" = "+scenario);						
					}else{
						fname = Application.dataPath+"/"+"GameBundles/"+options.loadDataDir+"/"+vname;

	#if UNITY_IPHONE || UNITY_IOS || UNITY_IPAD || UNITY_IPOD
						fname = fname.Replace("\\","/");
	#endif
						if(File.Exists(fname)){
							scenario = binaryLoad.LoadFromBinaryFile(fname) as List<avgViewControlData>;
							Debug.Log("onLoadBytes= "+fname+" = "+scenario);
						}else{
							scenario = null;
						}
					}
						break;
				default:
					return null;
				}
				return scenario;
			}else{
				Debug.Log("onLoadBytes.unloding");
			}
			return null;
		}

	}
}
