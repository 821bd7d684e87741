/*
 * Shows a battle result plate as a sprite: callers pick its image through the Set methods, then it
 * waits for a key press or a timeout, floats upward, fades out and destroys itself. Awake looks up
 * the menu, both controllers and the text window by object name, so those objects must exist when
 * the plate is created. Start waits until a main camera exists, then chooses the timing from the
 * controllers' delayAttack flags and the menu's settings and hands off to WaitMethod. WaitMethod's
 * action runs DeleteObject, whose finished move tween calls TweenStop to remove the object.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

namespace BattleSystem
{

public class PanelBillboard : MonoBehaviour
{
		/// <summary>
		/// Loader type handed to every loadPng2Sprite call in this class.
		/// </summary>
		binaryLoad.LoadType Bun;
    Camera targetCamera;    //ターゲットカメラ。
    private Transform _cameraTransform; //ターゲットカメラのトランスフォーム。
    private Transform _transform;       //自分のトランスフォーム

    Transform _pTransform;

		float startTime;
		/// <summary>
		/// 多重を防ぐフラグ
		/// </summary>
		bool flg;
		/// <summary>
		/// Public, but Awake overwrites it with the component found on the MainMenu object.
		/// </summary>
		public mainmenu mm;
        MobController mc;
        PlayerController pc;

		GeneText Txt;

		string comm = string.Empty;

    // Use this for initialization
    void Awake()
		{
			// Each Find looks up a scene object by exact name; if one is missing, the GetComponent
			// call on null throws and the remaining lookups in Awake do not run.
			mm = GameObject.Find("MainMenu").GetComponent<mainmenu>();
            mc = GameObject.Find("MobController").GetComponent<MobController>();
            pc = GameObject.Find("PlayerController").GetComponent<PlayerController>();
			Txt = GameObject.Find("GeneralTextWindow").transform.FindChild("Panel/Text").gameObject.GetComponent<GeneText>();

		}

       IEnumerator Start()
        {
            // Start is a coroutine, so this loop yields one frame at a time until Camera.main
            // returns a camera instead of null.
            while (targetCamera == null)
            {
                targetCamera = Camera.main;
                yield return 0;
            }

            _cameraTransform = targetCamera.transform; //カメラトランスフォーム
            _transform = transform;                    //自分のトランスフォーム

            startTime = Time.time;

        // A delayed attack from either controller, unless it is the last attack, gets a shorter
        // timeout that a key press can also cut short: with mm.wait = 3 it waits 3 - 1 = 2
        // seconds.
        if ((mc.delayAttack == true || pc.delayAttack == true) && mm.lastAttack2 == false)
        {
                StartCoroutine(WaitMethod(false, (mm.wait-mm.wait/3), () =>
                {
                    DeleteObject();
                }));
        }
        else
        {
            // Otherwise mm.click decides: true waits for a key press with no timeout, false waits
            // up to mm.wait seconds or until a key press.
            StartCoroutine(WaitMethod(mm.click, mm.wait, () =>
            {
                DeleteObject();
               
            }));

        }

        
    }

	public void OnMouseEnter()
	{
	}

	public void OnMouseExit()
	{
	}

    /// <summary>
    /// 起動のフラグ
    /// </summary>
    bool isRunning;
    /// <summary>
    /// クリックで抜ける処理
    /// </summary>
    /// <param name="click">クリック可能かフラグ</param>
    /// <param name="waitTime">削除までの時間</param>
    /// <param name="action">削除処理</param>
    private IEnumerator WaitMethod(bool click,float waitTime, System.Action action)
    {
        // A second call while a wait is in progress exits at once without running its action.
        if (isRunning)
        {
            yield break;
        }
        isRunning = true;
        if (click)
        {
            // Click mode has no timeout: the plate stays until any key or mouse button is pressed.
            while (!(Input.anyKeyDown))
            {
                
                yield return 0;
            }
        }
        else
        {
			float timer = 0;
			while (!(Input.anyKeyDown)) //waitTime秒経過するまでループを繰り返す
			{
				timer += Time.deltaTime; //timerに経過時間を更新
				// Time.deltaTime is summed per frame, so the break comes on the first frame where
				// the total exceeds waitTime; a key press ends the loop earlier.
				if (timer > waitTime )
				break;
				yield return 0;
			}
        }
        action.Invoke();

        isRunning = false;
    }

    /// <summary>
    /// プレートセットメソッド
    /// </summary>
		public void SetPlate(BuffData data)
		{
		    // Each Set method replaces only the sprite, so it can be called before or after Start;
		    // this one builds the path from the skillIcon folder and the panel name from the data.
		    gameObject.GetComponent<SpriteRenderer>().sprite = binaryLoad.loadPng2Sprite("skillIcon/"+data.getPanelName(), 0.5f, 0.5f, Bun);
		}
    /// <summary>
    /// ミスの時プレートセット
    /// </summary>
    public void SetMiss()
    {
        gameObject.GetComponent<SpriteRenderer>().sprite = binaryLoad.loadPng2Sprite("btlPlate/pnl003", 0.5f, 0.5f, Bun);
    }
    /// <summary>
    /// クリティカルの時プレートセット
    /// </summary>
    public void SetCritical()
    {
        gameObject.GetComponent<SpriteRenderer>().sprite = binaryLoad.loadPng2Sprite("btlPlate/pnl001", 0.5f, 0.5f, Bun);
    }

	/// <summary>
	/// レジストの時プレートセット
	/// </summary>
	public void SetResist()
	{
		gameObject.GetComponent<SpriteRenderer>().sprite = binaryLoad.loadPng2Sprite("btlPlate/pnl005", 0.5f, 0.5f, Bun);
	}
    /// <summary>
    /// ブロックの時プレートセット
    /// </summary>
    public void SetBlock()
    {
        gameObject.GetComponent<SpriteRenderer>().sprite = binaryLoad.loadPng2Sprite("btlPlate/pnl010", 0.5f, 0.5f, Bun);
    }

    /// <summary>
    /// オブジェクトを削除する
    /// </summary>
    public void DeleteObject()
		{
		    // The move lasts 2.5 times mm.waitTimePar() seconds and its completion calls TweenStop
		    // on this object, so that duration decides when the plate is destroyed; the fade runs
		    // on its own from 0.5 to 1.5 seconds, so with a factor of 1 the plate is invisible a
		    // full second before removal.
		    iTween.MoveBy(gameObject, iTween.Hash(
					"y", 0.2f, "time", 2.5f*mm.waitTimePar(), "easeType", iTween.EaseType.easeOutExpo,
		            "oncomplete", "TweenStop", "oncompletetarget", gameObject));
		    iTween.ColorTo(gameObject, iTween.Hash("color", new Color(1.0f, 1.0f, 1.0f, 0.0f), "time", 1.0f ,"delay",0.5f));

		}

    /// <summary>
    /// DeleteTweenの反応後に動く処理。自身のオブジェクトを削除する
    /// </summary>
    void TweenStop()
    {
        // Stops any tween still running on the object, such as the fade when the move finishes
        // first, before destroying it.
        iTween.Stop(gameObject);
        Destroy(gameObject);
    }




		/// <summary>
		/// Maps a BU or DE code to a skill icon name; several codes share one icon, and any code
		/// not listed returns null.
		/// </summary>
		private string getPanelName(string name)
		{
			string ans = null;
			switch (name) {
				case "BU027":
				case "BU028":
					ans = "sk00_000";
					break;
				case "DE024":
					ans = "sk00_010";
					break;
				case "DE025":
					ans = "sk00_020";
					break;
				case "DE026":
					ans = "sk00_030";
					break;
				case "DE027":
					ans = "sk00_040";
					break;
				case "DE028":
					ans = "sk00_050";
					break;
				case "BU029":
					ans = "sk02_140";
					break;
				case "BU022":
				case "BU026":
				case "BU057":
					ans = "sk12_000";
					break;
				case "BU018":
					ans = "sk13_000";
					break;
				case "BU055":
					ans = "sk14_000";
					break;
				case "BU015":
				case "BU054":
					ans = "sk15_000";
					break;
				case "BU059":
					ans = "sk16_000";
					break;
				case "BU025":
				case "BU058":
					ans = "sk17_000";
					break;
				case "BU001":
				case "BU056":
					ans = "sk18_000";
					break;
				case "BU019":
				case "BU031":
					ans = "sk19_000";
					break;
				case "BU020":
				case "BU030":
					ans = "sk20_000";
					break;
				case "BU024":
					ans = "sk21_000";
					break;
				case "BU032":
					ans = "sk22_000";
					break;
				case "BU007":
					ans = "sk23_000";
					break;
				case "BU008":
					ans = "sk24_000";
					break;
				case "BU011":
					ans = "sk25_000";
					break;
				case "BU060":
					ans = "sk25_010";
					break;
				case "BU005":
					ans = "sk26_000";
					break;
				case "BU006":
					ans = "sk27_000";
					break;
				case "BU016":
				case "BU017":
					ans = "sk31_000";
					break;
				case "BU003":
					ans = "sk32_000";
					break;
				case "BU004":
					ans = "sk33_000";
					break;
				case "BU013":
					ans = "sk35_000";
					break;
				case "BU014":
					ans = "sk36_000";
					break;
				case "BU040":
					ans = "sk37_000";
					break;
				case "BU023":
				case "BU041":
					ans = "sk37_010";
					break;
				case "BU042":
					ans = "sk37_020";
					break;
				case "BU043":
					ans = "sk37_030";
					break;
				case "BU044":
					ans = "sk37_040";
					break;
				case "BU045":
					ans = "sk37_050";
					break;
				case "BU012":
				case "BU034":
				case "BU047":
					ans = "sk38_000";
					break;
				case "BU035":
				case "BU048":
					ans = "sk38_010";
					break;
				case "BU036":
				case "BU049":
					ans = "sk38_020";
					break;
				case "BU037":
				case "BU050":
					ans = "sk38_030";
					break;
				case "BU038":
				case "BU051":
					ans = "sk38_040";
					break;
				case "BU039":
				case "BU052":
					ans = "sk38_050";
					break;
				case "BU053":
					ans = "sk38_060";
					break;
				case "DE001":
					ans = "sk60_000";
					break;
				case "DE002":
					ans = "sk60_010";
					break;
				case "DE003":
					ans = "sk61_000";
					break;
				case "DE004":
					ans = "sk62_000";
					break;
				case "DE005":
					ans = "sk62_010";
					break;
				case "DE006":
					ans = "sk63_000";
					break;
				case "DE007":
					ans = "sk64_000";
					break;
				case "DE008":
				case "DE031":
					ans = "sk65_000";
					break;
				case "DE009":
					ans = "sk66_000";
					break;
				case "DE010":
					ans = "sk67_000";
					break;
				case "DE011":
				case "DE012":
					ans = "sk69_000";
					break;
				case "DE013":
					ans = "sk69_010";
					break;
				case "DE014":
				case "DE030":
					ans = "sk70_000";
					break;
				case "DE015":
					ans = "sk71_000";
					break;
				case "DE017":
					ans = "sk72_000";
					break;
				case "DE016":
				case "DE022":
					ans = "sk73_000";
					break;
				case "DE023":
					ans = "sk74_000";
					break;
			}
			return ans;
		}

}
}
