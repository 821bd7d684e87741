/** LimitGauge.cs
 *    BattleScene.Main.LimitBar の Controller
 *    BCMコントローラから権限移譲され、設定データからOne≒全員シーンでの表示を可能とする。
 */
using UnityEngine;
using UnityEngine.UI;
//LitJson同梱後、Assets/LitJsonにインポートすること！
using LitJson;

namespace BattleSystem
{
/** 実験：命令型リミットブレイク管理UI
 *    リミットブレイク値(Total/Max)
 *    リミットブレイクゲージ
 *    ターン数(道中のみ)
 *    ラウンド数(戦闘中のみ)
 */
public class LimitGauge : MonoBehaviour {
    /* Inspecterからパネルのパーツを指定 */
    public Text txtLimitPoint   ;       //リミットブレイク値テキスト 
    public Text txtTurn         ;       //ターン数テキスト
    public Text txtRound        ;       //ラウンド数テキスト
    public Text txtUnknown      ;       //隠しゲージに乗っている残存体力
    public Image imgDayNight    ;       //昼夜表示アイコン
    public Slider imgLimitGauge ;       //フィルパーツがInspecterで指定できない
    /// <summary>
    /// Queued points drained by showGauge one per frame. gaugePlus and gaugeMinus overwrite this
    /// count rather than add to it.
    /// </summary>
    public int addGauge         ;       //ゲージが増える残数
    public int subGauge         ;       //ゲージが減る残数
    public LimitBreak limit     ;       //リミットブレイク管理クラス

    /* UI操作系変数 */
    private bool dayNight           ;   //外部から参照できるスイッチがまだないので途中で昼夜変更できない
    private int turn                ;
    private int round               ;
    private binaryLoad.LoadType loadType ;
    private bool mode               ;

    /* それ以外必要な情報はここから取っていく　*/
    public GameDataSet gameData     ;   //ゲームデータ管理
    public PlayerPartyDataSet partyData ;//パーティ編成管理
    private MobController mobCon     ;   //盤面上のモブ情報

    /* 探索した結果は変数化する */
    public GameObject bcm           ;           //BCの大元
    private mainmenu mm             ;
    private Sprite day              ;           //昼アイコン
    private Sprite night            ;           //夜アイコン
    //リミットブレイク号数表示の色
    private Image fill              ;           //色変更によるフィル変化パーツ
    private Outline limitText       ;           //色変更による号数パーツ
    public float flickTime          ;           //時間フィルタ値
    public Color fillColor          ;           //初期値：白
    public Color limitColor         ;           //初期値：白透明
    private int fontsize            ;           //文字サイズ差分チェック

	void Start () {
        mobCon = GameObject.Find("MobController").GetComponent<MobController>() ;

        //ゲームデータ取得
        gameData = gameDatas.Instance.userData.GameData ;
        //プレイヤーパーティデータ取得
        partyData = gameDatas.Instance.userData.PlayerPartyData ;

        mm = GameObject.Find ("MainMenu").GetComponent<mainmenu> () ;

        // mode is fixed to true here, so the round text and the reserve count are enabled at start
        // and round begins at 0.
        mode = true ;
        turn = gameData.turn.count;
        if (mode) {
            round = 0;
            txtRound.enabled = true;
            txtUnknown.enabled = true ;
        } else {
            txtRound.enabled = false;
            txtUnknown.enabled = false ;
        }
        day = binaryLoad.Load<Sprite> ("limitGauge/uiB_Count_01b.png", loadType);
        night = binaryLoad.Load<Sprite> ("limitGauge/uiB_Count_01a.png", loadType);

        fill = GameObject.Find ("Fill").GetComponent<Image> ();
        // The original fill colour is kept as the start point for the flashing lerp in
        // barColorSet.
        fillColor = fill.color;

        limitText = GameObject.Find ("LimitPoint-Text").GetComponent<Outline> ();
        // The original outline colour is kept for the same reason; flickTime starts at 0 so the
        // flash begins from these colours.
        limitColor = limitText.effectColor;
        flickTime = 0;

        fontsize = txtTurn.fontSize;

        //リミットブレイクデータ取得
        limit = partyData.limitBreak ;

        showDayNight();
	}

	void Update () {

        // The panels are refreshed before the colour check, so the check sees the gauge after this
        // frame's one-point step.
        showPanels();

        //ゲージが最大値に到達したら色を変え演出開始
        if( limit.CheckLimitBreak() == true ){
            barColorSet();
        } else {
            barColorReset();
        }
	}

    //ゲージの色とサイズを変更するメソッド
    public void barColorSet(){

        // flickTime advances 5 units per second. PingPong(t, 0.5) swings between 0 and 0.5 with a
        // period of 1 unit (0.2 s), so the fill only reaches halfway to red. The outline uses
        // length 1, giving a 0.4 s cycle over the full range.
        flickTime = flickTime + Time.deltaTime * 5f;

        fill.color = Color.Lerp(fillColor, new Color(1f, 0f, 0f, 1f), Mathf.PingPong(flickTime, 0.5f));
        limitText.effectColor = Color.Lerp(limitColor, new Color(1f, 1f, 1f, 0.5f), Mathf.PingPong(flickTime, 1));

    }

    //ゲージの色をデフォルト値に戻すメソッド
    public void barColorReset(){

        // Resets to fixed white fill and a transparent white outline, not to the colours stored in
        // Start.
        fill.color = new Color(1f, 1f, 1f, 1f);
        limitText.effectColor = new Color(1f, 1f, 1f, 0f);
    }

    public void gaugePlus(int value)
    {
        // When the gauge is already at 100, nothing is queued for adding.
        if (limit.limitGauge == 100)
        {
            value = 0;
        }
        this.addGauge = value;
    }

    public void gaugeMinus(int value)
    {
        // An empty gauge queues nothing. A full gauge queues all 100 points whatever value was
        // passed, and it drops the flash colours at once. The 100 check comes second, so it wins
        // when the gauge is full.
        if (limit.limitGauge == 0)
        {
            value = 0;
        }

        if (limit.limitGauge == 100)
        {
            value = 100;
            barColorReset();
        }

        this.subGauge = value;
    }

    public void addTurn()
    {
        turn++;
        round++;

        // At 5 minutes per turn (see turn2time), 288 turns are 1440 minutes, so turn wraps to 0
        // after one day.
        if (turn > 288)
        {
            turn = 0;
        }

        //リミットブレイク中ならリミットブレイクを減らす
        if( limit.CheckLimitBreak() == true ){
            // While limit break is active, each turn consumes one step of it.
            limit.DecLimitBreak() ;
        }
    }

    //ターンテキスト表示用
    private string turn2time()
    {
        int hour;
        // Turn count to clock text: turn 100 is 500 minutes, which gives 8 hours and 20 minutes,
        // shown as "08:20".
        int minute = turn * 5;
        hour = minute / 60;
        minute = minute % 60;
        return string.Format("{0:D2}:{1:D2}", hour, minute);
    }

    /** 昼→夜切り替え
     */
    public void showDayNight(){
        double[] ret = gameData.turn.GetTime() ;

        // Only ret[3] equal to 1 selects the night icon; any other value shows the day icon.
        if( ret[3] == 1 ){
            imgDayNight.GetComponent<Image>().sprite = night;
        } else {
            imgDayNight.GetComponent<Image>().sprite = day;
        }
    }

    /* リミットブレイク数値表示
     * リミットブレイククラスからもらった値を文字列変換するだけ
     */
    public void showPoint(){
        // Subtracts the points reserved in mainmenu. For example, 5 points with 2 reserved and a
        // max of 10 shows "3/10".
        txtLimitPoint.text = string.Format("{0}/{1}",limit.limitPoint - mm.limitBreakReserve,limit.limitPointMax) ;
    }

    public void showGauge(){

        //ゲージ加算戦闘時は必ず通る
		bool mark = true ;
        if( mark == true ){
            // Moves at most one point each way per frame, so a queued 30 takes 30 frames to play
            // out. Adding and subtracting can both happen in the same frame.
            if( addGauge > 0 ){
                addGauge-- ;
                limit.AddLimitGauge( 1 ) ;
            }
            if( subGauge > 0 ){
                subGauge-- ;
                limit.SubLimitGauge( 1 ) ;
            }
        }
        imgLimitGauge.value = limit.limitGauge ;
    }

    /* ターン数表示更新(カードゲーム組用　TurnCount)
     * 変更追加：バーチャルターン用に処理を改定。使用ターン数／１日使用ターン数で演算することにした。
     *
     * */
    public void showTurn(){
        double[] ret = gameData.turn.GetTime() ;

        // ret[1] and ret[2] are truncated to int and printed as two-digit hour and minute fields.
        txtTurn.text = string.Format("{0:D2}:{1:D2}",(int)ret[1],(int)ret[2]) ;
    }

    /* ラウンド数表示更新(＆バーサーカー反映) */
    public void showRound(){
        // {0,3} right-aligns the round number in three characters.
        txtRound.text = string.Format("{0,3}", gameData.battleInfo.GetRound()) ;
    }

    public void showBackyard(){
		txtUnknown.text = string.Format(" x {0,2}", GetBackyard()) ;
    }
    int GetBackyard(){
		int ret = 0 ;

        // Sums the monsterData counts of party members from index 3 upward, leaving the first
        // three out. A party of three or fewer members gives 0.
        for( int i = 3 ; i < mobCon.monsterParty.member.Count ; i ++ ){
            ret += mobCon.monsterParty.member[i].monsterData.Count ;
        }
		return ret ;
    }

    //ターン、ラウンド、昼夜表示変更
    public void showPanels(){
        // Called every frame from Update, so every text, icon and the gauge step are recomputed
        // each frame.
        showDayNight();
        showPoint();
        showGauge();
        showTurn();
        showRound();
        showBackyard();
    }
}
}
