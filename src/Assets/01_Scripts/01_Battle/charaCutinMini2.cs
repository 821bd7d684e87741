/*
 * Drives a small battle cut-in panel and the battle page of the options screen. `Start` finds the
 * scene controllers by object name and hides the panel's own image, window and text at alpha 0.
 * `movePanel` toggles the panel. When it is already in, or when forced off, it snaps back to the
 * off-screen x and disables its graphics. Otherwise it loads the acting member's portrait, shows
 * the skill name, slides in while fading up through `FadeOut`, and may play a skill voice.
 * `OptionBattleControl` copies the shared battle option values into its toggle, slider and cut-in
 * buttons, and writes user changes back through its `on*` handlers.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LitJson;
namespace BattleSystem{
	public class charaCutinMini2 : MonoBehaviour
	{
		private List<SkillDataSet> skill;
		private Sprite image;
		/// <summary>
		/// Used only for the portrait sprite, while the skill list in `Start` is loaded from
		/// Resources explicitly.
		/// </summary>
		private binaryLoad.LoadType loadType = binaryLoad.LoadType.Auto;
		public UnityEngine.UI.Image window;
		public UnityEngine.UI.Text text;

		public int No;
		private bool moved = false;
	
		MobController mc;
		PlayerController pc;
		mainmenu mm;
		CoreSystem.SoundManager5 sounds;

		/// <summary>
		/// Prefix for portrait paths: party member 7 gives "btlCutin/BtlCutinSmall_07" through the
		/// D2 format below.
		/// </summary>
		private string lavel = "btlCutin/";
		/// <summary>
		/// Only the x of these two vectors reaches the tweens: -560 is the hidden position and -344
		/// the shown one.
		/// </summary>
		private Vector3 sPosPanel = new Vector3(-560, -132, 0);
		private Vector3 ePosPanel = new Vector3( -344, -132, 0);
		/// <summary>
		/// Set true after showing, so the next `movePanel` call takes the hide branch.
		/// </summary>
		public bool inPanel = false;
		// Use this for initialization
		void Start ()
		{
			skill = binaryLoad.LoadJsonList<SkillDataSet>(binaryLoad.LoadType.Resources);
			// `GameObject.Find` returns null when no object has that name, and `GetComponent` then
			// throws, so these objects must exist when the panel starts.
			mc = GameObject.Find("MobController").GetComponent<MobController>();
			pc = GameObject.Find("PlayerController").GetComponent<PlayerController>();
			mm = GameObject.Find("MainMenu").GetComponent<mainmenu>();
			this.sounds = GameObject.Find("SoundObjects").GetComponent<CoreSystem.SoundManager5>();
			// Alpha 0 plus disabled components keep the panel invisible until the first show.
			GetComponent<UnityEngine.UI.Image>().color = new Color(1, 1, 1, 0);
			window.color = new Color(1, 1, 1, 0);
			text.color = new Color(1,1,1,0);
			GetComponent<UnityEngine.UI.Image>().enabled = false;
			window.enabled = false;
			text.enabled = false;
		}

		public void movePanel(bool off=false)
		{
			// UI表示
			if (inPanel || off) {
				// The 0.01-second tween makes the move back off-screen close to instant, and
				// `stoped` then halts any tween left on the object.
				inPanel = false;
				iTween.MoveTo(
					gameObject,
					iTween.Hash(
					"x", sPosPanel.x, 
					"time", 0.01f,
					"oncomplete", "stoped",
					"oncompletetarget", gameObject,
					"easeType", iTween.EaseType.easeOutElastic
					)
				);
				GetComponent<UnityEngine.UI.Image>().color = new Color(1, 1, 1, 0);
				window.color = new Color(1, 1, 1, 0);
				text.color = new Color(1,1,1,0);
			
				GetComponent<UnityEngine.UI.Image>().enabled = false;
				window.enabled = false;
				text.enabled = false;
				return;
			}

			GetComponent<UnityEngine.UI.Image>().enabled = true;
			window.enabled = true;
			text.enabled = true;

			// The attack slot of the command being input picks the party member whose portrait
			// number builds the path.
			int pNo = mm.pl.member[mm.bc.cmdInputNow.attackNo];
			string path = this.lavel + string.Format("BtlCutinSmall_{0:D2}", pNo);
			GetComponent<UnityEngine.UI.Image>().sprite = binaryLoad.loadPng2Sprite(path, 0.5f, 0.5f,this.loadType);
			
			text.text = mm.bc.attSkill.name;

			inPanel = true;
			// The move and the fade share the duration 0.2 × `waitTimePar()`, so they end
			// together.
			iTween.MoveTo(
				gameObject,
				iTween.Hash(
				"x", ePosPanel.x, 
				"time", 0.2f * mm.waitTimePar(),
				"easeType", iTween.EaseType.easeOutElastic
				)
				);
			
			// `ValueTo` calls `FadeOut` every update with a value going from 0 to 1, so despite
			// its name the callback fades the panel in.
			iTween.ValueTo(gameObject,
				iTween.Hash(
				"from", 0f,
				"to", 1f,
				"time", 0.2f * mm.waitTimePar(),
				"onupdate", "FadeOut"
				)
			);

			// バースト時でなければVoice再生
			bool playVoice = false;
			// Target 0 reads the player's damage list, and any other target reads the mob's. The
			// voice plays only when the first entry is not boosted.
			if(mm.bc.cmdInputNow.GetTarget() == 0)
			{
				if(pc.damageList.member[0].boost == false) playVoice = true;
			}
			else
			{
				if(mc.damageList2.member[0].boost == false) playVoice = true;
			}

			if(playVoice)
			{
			Debug.Log("スキル：" + mm.bc.attSkill.name);
			Debug.Log("mm.bc.attSkill.voice = " + mm.bc.attSkill.voice.Count);
					if(mm.bc.attSkill.voice.Count > 0)
					{
						// With one voice entry, index 0 is always used. With two or more,
						// `Random.Range(0,2)` returns 0 or 1, so each of the first two is picked
						// half the time.
						var voiceNum = UnityEngine.Random.Range(0,2) == 0 || mm.bc.attSkill.voice.Count < 2 ? mm.bc.attSkill.voice[0] : mm.bc.attSkill.voice[1];
						this.sounds.PlaySound(string.Empty, "voice/" + voiceNum, 0f);
					}
			}
		}
		
		void FadeOut(float val)
		{
			GetComponent<UnityEngine.UI.Image>().color = new Color(1, 1, 1, val);
			window.color = new Color(1, 1, 1, val);
			text.color = new Color(1, 1, 1, val);
		}
		
		/// <summary>
		/// Named as the `oncomplete` target of the hide tween.
		/// </summary>
		void stoped()
		{
			iTween.Stop(gameObject);
		}
		
		// Update is called once per frame
		void Update ()
		{
			if(moved && Input.GetMouseButtonDown(0)){
				moved = false;
				Debug.Log("クリックスキップ:charaCutinMini2");
			}

		}
		
		/// <summary>
		/// Returns a random entry from row `m` of a 14×6 table, so `m` must be 0–13 and `r` is 0–5;
		/// any other `m` throws.
		/// </summary>
		string setSkillText(int m){
			string[][] skill = new string[][]{
				new string[]{"クイックドロー", "クイックバースト", "キーンエッジ", "スパイクエッジ", "インパルスエッジ", "ガンソードラッシュ"},
				new string[]{"エナジーアロー", "エナジーブラスト", "エナジーストーム", "マジックアロー", "マジックブラスト", "マジックストーム"},
				new string[]{"ダンシングエッジ", "カーニバルエッジ", "フェアリーエッジ", "ハウル", "ドラゴニックハウル", "アブソリュートハウル"},
				new string[]{"ダブルショット", "トリプルショット", "クアドラショット", "ラビッシュペイン", "ラビッシュブリッツ", "ラビッシュブレイク"},
				new string[]{"ファイアアロー", "ファイアブラスト", "ファイアストーム", "サンダーアロー", "サンダーブラスト", "サンダーストーム"},
				new string[]{"弧月", "双月", "五月雨斬り", "五月雨斬り・改", "斬鉄剣", "斬鉄剣・改"},
				new string[]{"レールガン", "ツインレールガン", "マルチレールガン", "ガトリングチェイン", "ガトリングアームズ", "ガトリングサプレスト"},
				new string[]{"マジックアロー", "マジックブラスト", "マジックストーム", "ホーリー", "ホーリーレイ", "ホーリーグレイス"},
				new string[]{"メイズリキッド", "メイズフルイド", "ポイズンリキッド", "ポイズンフルイド", "スタンリキッド", "スタンフルイド"},
				new string[]{"バルキリーランス", "バルキリーランスⅡ", "バルキリーランスⅢ", "ゲイルフォース", "ゲイルブラスト", "ゲイルインパクト"},
				new string[]{"ルーンセイバー", "ダブルセイバー", "トリニティセイバー", "ファイアブレイド", "ファイアクロス", "ファイアレイジ"},
				new string[]{"乱れ苦無", "乱れ苦無・百花", "乱れ苦無・万華鏡", "退魔閃刃", "退魔閃刃・改", "退魔閃刃・鳳天"},
				new string[]{"グランビート", "グランブレイク", "グランブレイカー", "ギロチン", "ギロチンサイズ", "ギロチンスラッシュ"},
				new string[]{"ガンドライブ", "ガンブラスト", "ドレッドショック", "ドレッドスパイク", "ドレッドインパルス", "トライデント" }
			};
			
			int r = UnityEngine.Random.Range(0,6);
			
			return skill[m][r];
		}
	}
}
public class OptionBattleControl : ComponentsControlBase
{
	[SerializeField] UnityEngine.UI.Toggle				m_BattleWait;
	[SerializeField] UnityEngine.UI.Slider				m_BattleTime;
	[SerializeField] CoreSystem.coreButtonGroupExpander 	m_Cutin;
	BattleOptionDataSet m_battleOption;
	
	/// <summary>
	/// The first read caches the battle option from `gameDatas`, and later reads return the cached
	/// value without reading it again.
	/// </summary>
	public BattleOptionDataSet battleOption{
		get{
			if(m_battleOption == null){
				m_battleOption = gameDatas.Instance.optoinData.battleOption;
			}
			return m_battleOption;
		}
	}

	/// <summary>
	/// Clears the references so that `CheckComponents` resolves them again from their hierarchy
	/// paths.
	/// </summary>
	public override void ResetControlComponents()
	{
		m_BattleWait = null;
		m_BattleTime = null;
		m_Cutin = null;
		this.SetControlComponents ();
	}
	public override void SetControlComponents ()
	{
		m_BattleWait = this.CheckComponents<UnityEngine.UI.Toggle> (m_BattleWait, "BattleWait/Toggle");
		m_BattleTime = this.CheckComponents<UnityEngine.UI.Slider> (m_BattleTime, "BattleTime/Slider");
		m_Cutin = this.CheckComponents<CoreSystem.coreButtonGroupExpander> (m_Cutin, "Cutin/Button0");
	}

	// Use this for initialization
	void Start ()
	{
		this.SetControlComponents ();
	}

	// Update is called once per frame
	void Update ()
	{
	
	}

	//デフォルト
	public void ResetOptionValue()
	{
		// Resets the data first, then pushes it to the widgets, then applies it, so the screen
		// shows the defaults.
		battleOption.ResetValue ();
		SetOptionViewValue ();
		SetOptionValueSet ();
	}

// イベント関係
	public void callbackOptionValue()
	{
		SetOptionValueSet ();

	}
	public void onBattleWait(bool b)
	{
		//ON OFF
		battleOption.clickWait = b;
	}
	public void onBattleTime(float b)
	{
		//速い遅い
		battleOption.batttleSpeed = b;
	}
	public void onCutin(int b)
	{
		// cutin
		battleOption.cutIn = b;
	}

	public void SetOptionViewValue()
	{
		m_BattleWait.isOn		= battleOption.clickWait;
		m_BattleTime.value		= battleOption.batttleSpeed;
		// Values 0–2 select the matching button, and any other value leaves the current selection
		// as it is.
		switch(battleOption.cutIn){
		case 0:
			m_Cutin.SetSelectedButtonGroup ("Button0");
			break;
		case 1:
			m_Cutin.SetSelectedButtonGroup ("Button1");
			break;
		case 2:
			m_Cutin.SetSelectedButtonGroup ("Button2");
			break;
		}
	}

	public void SetOptionValueSet()
	{
	}

}
