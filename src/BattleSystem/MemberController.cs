/*
 * Drives the battle feedback for one party slot: it shows floating damage, miss, critical, resist,
 * block and buff panels above the slot, applies HP and MP changes with bar animations, adjusts
 * trust experience and plays voice lines. P selects the slot everywhere: the x position table, the
 * party member list and the "unit"+P scene object. Awake finds the scene controllers, and Start
 * caches the party data that Update reads. Each frame, Update reloads chara and rebuilds the voice
 * list, which damageCulc and onDead rely on. Panels are instantiated from mobCon.billboards
 * prefabs and eased in with iTween.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

namespace BattleSystem
{
public class MemberController : MonoBehaviour
{
    /* 探索用変数 */
    public int Z, P;    //P: *組参加数

    /* 外部から * 系　探索 */
    EffectController effCon;
    MobController mobCon;
    PlayerController pCon;
    CharaDataSet chara;
    CoreSystem.SoundManager5 sounds;     //サウンドマネージャ参照
    mainmenu mm;

    /* 探索結果 */
    Vector3 vec;
    RectTransform rt;
    GameObject dmPanel;
    /// <summary>
    /// Slot 0 holds the critical panel, slot 1 resist and slot 2 block. The slot index also sets
    /// the stagger delay in onDamage.
    /// </summary>
    List<GameObject> plate = new List<GameObject>
    {
        null, null, null
    };

    /// <summary>
    /// X positions of the six slots, spaced 3.35 apart. Every panel spawned here adds 5000 to the
    /// chosen value.
    /// </summary>
    float[] x = { -9.25f, -5.9f, -2.55f, 0.8f, 4.15f, 7.5f };
    
    GameObject members;

    List<GameObject> panels; //複数パネル管理用

    //戦闘準備で使用する
    private PlayerPartyDataSet pl;  //パーティデータセット

    //クリックスキップ用変数
    private bool hits;              //Hit数の取得

    private string moved;           //どのモーションが実行されたか判別

    //攻撃したキャラクターの活動画像切り替え管理(onHit->Damageで活動崩れを起こすので)
    private bool onDMstart = false;
    /// <summary>
    /// Set while DelayMethod is waiting, so overlapping calls are dropped.
    /// </summary>
    private bool isRunning = false;

    //摘出した音声リストを格納しておく、次回以降読み込みの手間をなくすため
    public List<string> charVoiceList = new List<string>();

    // Use this for initialization
    void Awake()
    {
        //BCMコントローラ
        mobCon = GameObject.Find("MobController").GetComponent<MobController>();
        pCon = GameObject.Find("PlayerController").GetComponent<PlayerController>();
        effCon = GameObject.Find("EffectController").GetComponent<EffectController>();

        mm = GameObject.Find("MainMenu").GetComponent<mainmenu>();
    }

    // Use this for initialization
    void Start()
    {
        vec = new Vector3(x[P], -4.85f, 0);
        members = GameObject.Find("unit" + P);
        sounds = GameObject.Find("SoundObjects").GetComponent<CoreSystem.SoundManager5>();

        pl = gameDatas.Instance.userData.PlayerPartyData;
    }

    /*メンバー発声リストの作成
     *
     */
    void SetCharVoice()
    {
        charVoiceList.Clear();

        // Ids outside 0 to 12 keep the default 'A', which is the same code as id 1.
        char cvID = 'A';
        switch (chara.id)
        {
            case 0:                                         //胡桃
                cvID = 'O';
                break;
            case 1:                                         //ロイド
                cvID = 'A';
                break;
            case 2:                                         //リーフ
                cvID = 'B';
                break;
            case 3:                                         //カルミナ
                cvID = 'C';
                break;
            case 4:                                         //リオ
                cvID = 'D';
                break;
            case 5:                                         //アリア
                cvID = 'E';
                break;
            case 6:                                         //コヨミ
                cvID = 'F';
                break;
            case 7:                                         //アイシス
                cvID = 'G';
                break;
            case 8:                                         //サイサリス
                cvID = 'H';
                break;
            case 9:                                         //リルム
                cvID = 'I';
                break;
            case 10:                                        //ミューゼ
                cvID = 'J';
                break;
            case 11:                                        //ミザリー
                cvID = 'K';
                break;
            case 12:                                        //ヤマダ
                cvID = 'P';
                break;
        }

        // The order is fixed and other code indexes into it; index 1 is the line onDead plays. For
        // example, code 'B' gives "cv_B08005" at index 1.
        charVoiceList.Add("cv_" + cvID + "08004");          //行動終了
        charVoiceList.Add("cv_" + cvID + "08005");          //戦闘不能
        charVoiceList.Add("cv_" + cvID + "08012");          //回復(回復魔法の対象)
        charVoiceList.Add("cv_" + cvID + "08013");          //異常回復(※現状未使用)
        charVoiceList.Add("cv_" + cvID + "08014");          //能力上昇(「集中」など)
        charVoiceList.Add("cv_" + cvID + "08015");          //異常補填魔法(軽転倒以上の転倒異常補填魔法を受けた時)
        charVoiceList.Add("cv_" + cvID + "08016");          //行動値減少系魔法(「スロウ(単体)」「エブリスロウ」など)
        charVoiceList.Add("cv_" + cvID + "08017");          //能力低減魔法(ブレイクアームなど「アームブレイク」を含む能力低減系魔法)
        charVoiceList.Add("cv_" + cvID + "08018");          //MP減少魔法(※現状未使用)
        charVoiceList.Add("cv_" + cvID + "08019");          //蘇生魔法(「リザレクト」)
        charVoiceList.Add("cv_" + cvID + "08020");          //バフ復活魔法(※現状未使用」
        charVoiceList.Add("cv_" + cvID + "08021");          //封印魔法(「サイレス」を含む封印系魔法)
        charVoiceList.Add("cv_" + cvID + "08022");          //鎮魂魔法()

    }

    // Update is called once per frame
    public void Update()
    {
        //外部[GameDataSet→CharaDataSet]からデータ取得
        if (pl.member[P] != -1)
        {
            // This runs every frame while the slot is filled, so chara and the voice list are
            // rebuilt each frame. When the slot is -1, chara keeps its last value and the list is
            // left as it was.
            chara = gameDatas.Instance.userData.CharaData[pl.member[P]];

            //リストに音声を追加する
            SetCharVoice();

        }

        if ( moved != null && Input.GetMouseButtonDown( 0 ) )
        {
            Debug.Log( "クリックスキップ[" + "**組" + P + "番" + "]" );
        }
    }

    public void onHit()
    {
        onDMstart = true;
    }

    //支援異常の処理(Prefabで支援異常を探索する)
    public void onBuffs(int hit, Buff buffs)
    {
        Debug.Log("MemberController.支援異常(Hit: " + hit + ", buff:" + buffs.data.Count + ")");

        /* ★Panelの複数展開処理を入れる★　*/
        panels = new List<GameObject>();

        //それぞれ配置にする
        for (int i = 0; i < buffs.data.Count; i++)
        {
            // One panel from prefab index 4 is created per buff entry before any of them is laid
            // out.
            panels.Add(Instantiate(mobCon.billboards[4]));
        }

        //一枚ごとに処理する
        for (int i = 0; i < buffs.data.Count; i++)
        {
            //3枚出るごとに列が変わる
            int row = i / 3;
            // Buffs are laid out three to a row, centred on the slot at -0.4, 0 and +0.4. Each row
            // drops 0.4 lower. For example, i = 4 is row 1 and column 1, so it sits at x[P] and y
            // = -5.25.
            float Zed = x[P];       //デフォルト：指定キャラがターゲット
            switch (i % 3)
            {
                case 0:
                    Zed -= 0.4f;
                    break;
                case 2:
                    Zed += 0.4f;
                    break;
            }

            panels[i].transform.position = new Vector3(Zed + 5000, -4.85f - (row * 0.4f), 0);
            panels[i].transform.localScale = new Vector3(1.25f, 1.25f, 1);
            panels[i].GetComponent<PanelBillboard>().SetPlate(buffs.data[i]);
            //セルラーの表示優先
            panels[i].GetComponent<SpriteRenderer>().sortingOrder = 1;

            // Panels ease in from y = -3.5 and zero width, and mm.waitTimePar() scales the
            // duration.
            iTween.MoveFrom(panels[i], iTween.Hash("y", -3.5f, "time", 0.5f * mm.waitTimePar(), "easeType", iTween.EaseType.easeOutBounce));
            iTween.ScaleFrom(panels[i], iTween.Hash("x", 0f, "time", 0.5f * mm.waitTimePar(), "easeType", iTween.EaseType.easeOutBounce));
        }
    }

    //複数DamageBillboardを出す設定に切り替えた場合を想定し、BattleAction側で直接制御しはじめている
    public void onDamage(int hit, int damage, bool sw, bool cr, bool re, bool bl, int c)
    {
        Debug.Log("unitController.ダメージ( hit:" + hit + ", DM:" + damage + ", sw:" + sw + ", cr:" + cr + " )");

        //とりあえず使いまわしたらまずいのでAlgolizmもどきで初期化して回す
        plate.Clear();

        // A fresh list is made so the slot checks below see only this call's panels. Earlier
        // panels are not destroyed here.
        plate = new List<GameObject>
        {
            null, null, null
        };
        //ダメージパネル出現
        if (damage == 0)
        {
            //回避(スワイブ無視A回避)
            dmPanel = Instantiate(mobCon.billboards[4]);
            // c raises the panel 0.75 per step. For example, c = 2 gives y = -2.75.
            dmPanel.transform.position = new Vector3(x[P] + 5000, -4.25f + 0.75f * c, 0);
            dmPanel.GetComponent<PanelBillboard>().SetMiss();
            dmPanel.transform.localScale = new Vector3(2f, 2f, 1f);
        }
        else
        {
            //Damage-Textの他にクリティカル／軽減／無効／麻痺パネル出現もある
            if (cr)
            {
                plate[0] = Instantiate(mobCon.billboards[4]);
                plate[0].transform.position = new Vector3(x[P] + 5000, -4.25f + 0.75f * c, 0);
                plate[0].transform.localScale = new Vector3(1.5f, 1.5f, 1f);
                plate[0].GetComponent<PanelBillboard>().SetCritical();
            }
            else if (re)
            {
                plate[1] = Instantiate(mobCon.billboards[4]);
                plate[1].transform.position = new Vector3(x[P] + 5000, -4.25f + 0.75f * c, 0);
                plate[1].transform.localScale = new Vector3(1.5f, 1.5f, 1f);
                plate[1].GetComponent<PanelBillboard>().SetResist();
            }
            else if (bl)
            {
                sounds.PlaySound(string.Empty, "se/SE0039_armupgrade1", 0);
                plate[2] = Instantiate(mobCon.billboards[4]);
                plate[2].transform.position = new Vector3(x[P] + 5000, -4.25f + 0.75f * c, 0);
                plate[2].transform.localScale = new Vector3(1.5f, 1.5f, 1f);
                plate[2].GetComponent<PanelBillboard>().SetBlock();
            }

            //UIパネル移動演出
            if (cr || re || bl)
            {
                for (int i = 0; i < plate.Count; i++)
                {
                    if (plate[i] == null)
                        continue;

                    // The delay follows the slot index, so a critical panel starts at once, resist
                    // after 0.25 s and block after 0.5 s.
                    iTween.MoveFrom(plate[i], iTween.Hash("y", -1.0f, "time", 0.5f, "delay", i * 0.25, "easeType", iTween.EaseType.easeOutBounce));
                    iTween.ScaleFrom(plate[i], iTween.Hash("x", 0f, "time", 0.5f, "delay", i * 0.25, "easeType", iTween.EaseType.easeOutBounce));
                }
            }

            if (sw)
            {
                // sw chooses prefab 0/1 or 2/3, and negative damage takes the odd index of each
                // pair. For example, -30 with sw false uses billboards[3] and shows 30.
                dmPanel = Instantiate(mobCon.billboards[damage < 0 ? 1 : 0]);
            }
            else
            {
                dmPanel = Instantiate(mobCon.billboards[damage < 0 ? 3 : 2]);
            }
            dmPanel.transform.position = new Vector3(x[P] + 5000, -4.25f + 0.75f * c, 0);
            dmPanel.GetComponent<DamageBillboard>().SetValue(damage < 0 ? -damage : damage);
            dmPanel.transform.localScale = new Vector3(0.8f, 0.8f, 1f);
        }
        // dmPanel is assigned in both the miss and hit branches, so this tween always has a
        // target.
        iTween.MoveFrom(dmPanel, iTween.Hash("y", -3f, "time", 0.5f, "easeType", iTween.EaseType.easeOutBounce));
        iTween.ScaleFrom(dmPanel, iTween.Hash("x", 0f, "time", 0.5f, "easeType", iTween.EaseType.easeOutBounce));

    }

    /* ダメージ計算 */
    public void damageCulc(int hit, int hp, int mp, Buff buffs)
    {
        Debug.Log("mm.trustExp.Count=" + mm.trustExp.Count + "   キャラID=" + chara.id);

        // A negative hp or mp argument adds one trust experience point for this character.
        if (hp < 0 || mp < 0)
        {
            mm.trustExp[chara.id]++;
        }

        //難易度によってPC死亡時・金鵄支援NPC全滅時に減らす信頼度の数値を変える
        if (chara.status.hp.now < 1)
        {
            int index = mm.bc.cmdInputNow.GetSkill().effect.FindIndex(a => a.id == "RE002" || a.id == "RE003");
            //金鵄支援NPC倒れて信頼度下がる条件
            if (index != -1)
            {
                mm.trustExp[chara.id] = gameDatas.Instance.userData.GameData.difficulty;        //倒れたキャラの信頼度増加のみ難易度によって変動させる
            }
        }

        int hpold, hpnew, mpold, mpnew;

        //HP
        hpold = chara.status.hp.now;
        // HP and MP both go through mm.CalcHP with their own current and max values.
        hpnew = mm.CalcHP(chara.status.hp.now, chara.status.hp.max, hp);
        //MP
        mpold = chara.status.mp.now;
        mpnew = mm.CalcHP(chara.status.mp.now, chara.status.mp.max, mp);

        Debug.Log(chara.name + "…旧HP:" + hpold + "  新HP:" + hpnew + " DM:" + hp);
        Debug.Log(chara.name + "…旧MP:" + mpold + "  新MP:" + mpnew + " DM:" + mp);

        //数字↓パラメータ反映→血量バーは残量表示なので数値反転
        UnityEngine.GameObject.Find("unit" + P).GetComponent<unitBlockControl>().hpImage.SetAnimeted(hpnew, 1f);
        UnityEngine.GameObject.Find("unit" + P).GetComponent<unitBlockControl>().mpImage.SetAnimeted(mpnew, 1f);

        //HP
        chara.status.hp.now = hpnew;
        //MP
        chara.status.mp.now = mpnew;

        //異常耐性に支援を与える
        Debug.Log("****異常支援数：" + buffs.data.Count);
        for (int i = 0; i < buffs.data.Count; i++)
        {
            //IDを確認する
            Debug.Log("⇒ID：" + buffs.data[i].id);

            //リミットブレイクシステムを除くとこれが必要になる。
            switch (buffs.data[i].CheckID())
            {
                case 0://LB組　decがこれで呼ばれるので、臨時でこれにする
                    chara.fall.SetBuff(buffs.data[i]);
                    break;
                case 1:
                    chara.rise.SetBuff(buffs.data[i]);
                    break;
                case 3:
                    chara.debuff.SetBuff(buffs.data[i]);
                    break;
                //7: チャージHP系統(BCM2.0対応時初実装)
                case 7:
                    chara.buff.SetBuff(buffs.data[i]);
                    break;
            }
        }

        //【臨界点】HPゲージがマイナスになる場合はゲージ打ち止めアニメーションを入れる
        if (chara.status.hp.now == 0)
        {
            // onDead clears deadlyFlag again right after playing the voice, so the flag is set
            // only for the length of that call.
            pCon.deadlyFlag = true;
            onDead();
        }
    }

    //HP・MP切れ時コール
    private void onDead()
    {
        // Index 1 is the incapacitated line; this needs Update to have filled charVoiceList while
        // the slot held a character.
        sounds.PlaySound("dead", "voice/" + charVoiceList[1], 0);

        pCon.deadlyFlag = false;
    }

    private void tweenStop(GameObject obj = null)               //何も送らない可能性がある場合はnull
    {
        // Stops tweens on the slot's unit object, not on obj. obj is destroyed only when one is
        // passed.
        iTween.Stop(GameObject.Find("unit" + P));

        if (obj != null)
        {
            Destroy(obj);
        }
    }

    System.Collections.IEnumerator DelayMethod(float waitTime, Action action)
    {
        // A request made while another is still waiting is dropped rather than queued.
        if (isRunning)
        {
            yield break;
        }

        isRunning = true;

        yield return new WaitForSeconds(waitTime);

        action();

        // The flag is cleared only after action has run, so new requests stay blocked until then.
        isRunning = false;
    }
}
}
