/*
 * Drives one monster sprite on the battle field. It plays iTween motions for idle, spawning,
 * attacks, spell casting, moving, taking damage and dying, and spawns floating billboards for
 * damage numbers and status labels. It also writes HP, MP and buff changes back into the monster
 * party held by MobController. Motions that end in tweenStop use the moved string to choose the
 * follow-up: a death ends in Clear, which marks the slot dead in the parent GroupSelecter, and a
 * spawn sets existence and returns to idle. Update polls every frame for limit break state,
 * click-to-skip and a delayed death check used while a multi-hit attack is shown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using CoreSystem;

namespace BattleSystem {
    /// <summary>
    /// One component per monster slot; every read and write of HP, MP and buffs goes through
    /// mobCon.monsterParty.member[G].monsterData[M].
    /// </summary>
    public class unitController : MonoBehaviour {

        public GameObject DeadParticle;
        public GameObject SpawnParticle;

        private mainmenu mm;

        /// <summary>
        /// Used as the member index into monsterParty and the deathCheck owner group; also passed
        /// to subjugationAdd and stored in annihilation[1].
        /// </summary>
        public int G;
        /// <summary>
        /// Used as the monsterData index and as this slot's index in the parent GroupSelecter
        /// arrays; M &gt; 2 raises panels by 0.5 and M &lt; 3 allows the smallest damage scale.
        /// </summary>
        public int M;

        /// <summary>
        /// Flat index combining both values, for example G=2, M=3 gives 2*6+3 = 15.
        /// </summary>
        public int N { get { return G * 6 + M; } }

        MobController mobCon;
        EffectController effCon;

        //****************
        public Vector3 vec;     // 個別ユニットの位置

        /// <summary>
        /// Passed as oncompleteparams to the spawn, move and shake tweens, so tweenStop destroys it
        /// when the motion ends; when mm.wait does not exceed effectSkipTime no new particle is
        /// made and the previous reference stays here.
        /// </summary>
        private GameObject particle;  //エフェクト用パーティクル
        private GameObject dmPanel;   //ダメージパネル
        private GameObject effect;    //ダメージエフェクト
        /// <summary>
        /// Slot 0 holds the critical label, slot 1 the resist label and slot 2 the block label; the
        /// slot index also sets each label's 0.25 s stagger.
        /// </summary>
        private List<GameObject> plate = new List<GameObject> {null,null,null };  // クリ, 防御,レジ

        public UnityEngine.Material grayScale;
        public UnityEngine.Material mobSprite;
        /// <summary>
        /// Rebuilt by every onBuffs call with one billboard per buff.
        /// </summary>
        private List<GameObject> panels;
        bool hits;           // ヒット判定

        /// <summary>
        /// Name of the motion in progress ("onDead" or "onSpawn"), or null when none; non-null
        /// enables click-to-skip in Update, and tweenStop resets it to null.
        /// </summary>
        string moved;       // 移動中判別

        /// <summary>
        /// Set true only when a spawn motion finishes in tweenStop; the limit break tint and the
        /// Update death check act only while it is true.
        /// </summary>
        public bool existence;
        private bool onDMstart;

        charaCutinMini2 ccm2;
        MobSkillWindow msw;

        private SoundManager5 sounds;

        private Coroutine DamageCoroutine;
        /// <summary>
        /// Delayed tweenStop started by onDead; onIdle stops it so a unit already returned to idle
        /// is not cleared later.
        /// </summary>
        Coroutine deadlyCoroutine;

        /// <summary>
        /// Guards startLimitBreak and endLimitBreak so the looping tint starts or stops once per
        /// change, although Update calls one of them every frame.
        /// </summary>
        bool limitBreak = false;

        /// <summary>
        /// Latches the Update death check so it runs at most once per deadInit call; deadInit
        /// clears it.
        /// </summary>
        bool diagnosis = false;

        /// <summary>
        /// Index of this unit's entry in mobCon.collectFlags, or -1 when it holds none; deadInit
        /// claims an entry and Clear sets it false and resets this to -1.
        /// </summary>
        int collectFlagsNumber = -1;

        /// <summary>
        /// Finds the shared controllers by scene object name; if an object is absent, Find returns
        /// null and the GetComponent call throws.
        /// </summary>
        private void Awake() {
            sounds = GameObject.Find("SoundObjects").GetComponent<SoundManager5>();
            mobCon = GameObject.Find("MobController").GetComponent<MobController>();
            effCon = GameObject.Find("EffectController").GetComponent<EffectController>();
            mm = GameObject.Find("MainMenu").GetComponent<mainmenu>();
        }

        void Start() {
            ccm2 = GameObject.Find("commandFace").GetComponent<charaCutinMini2>();
            // Both components come from the same commandFace object.
            msw = GameObject.Find("commandFace").GetComponent<MobSkillWindow>();
        }

        public void Update() {

            //リミットブレイク
            if (mobCon.monsterParty.limitBreak.CheckLimitBreak()) {
                startLimitBreak();
            } else {
                endLimitBreak();
            }

            //スキップ
            if (moved != null && Input.GetMouseButtonDown(0) && !mobCon.banSkip) {
                // A click during a spawn or death motion sets the shared skip flag and ends the
                // motion at once through tweenStop, which also destroys the current particle;
                // banSkip blocks this.
                mobCon.endMoveSkip = true;
                tweenStop(particle);
                Debug.Log("!!スキップ開始!! [unitController]"+G+"組"+M+"番");
            }

            //死亡診断　（連続攻撃表示用）
            if (!diagnosis && existence && mm.bc.attSkill.hit > 1 && mm.lastAttack && mm.bc.attSkill.display > 0) {

                Debug.Log("連続攻撃表示時の死亡診断[" + G + "組" + M + "番・HP=" + mobCon.monsterParty.member[G].monsterData[M].status.hp.now + "/" + mobCon.monsterParty.member[G].monsterData[M].status.hp.max + "]：diagnosis=" + diagnosis + "  existence=" + existence + "  mm.bc.attSkill.hit=" + mm.bc.attSkill.hit + "  mm.lastAttack="+ mm.lastAttack + " mm.bc.attSkill.scope=" + mm.bc.attSkill.scope+ " mm.bc.attSkill.display="+ mm.bc.attSkill.display);

                // Reached only for a living unit when the attack's hit count is above 1,
                // lastAttack is set and display is positive; zero HP starts the death motion,
                // otherwise the slot is marked checked.
                if (mobCon.monsterParty.member[G].monsterData[M].status.hp.now == 0) {

                    Debug.Log("[" + G + "組" + M + "番] 死亡処理開始");

                    mobCon.deadlyFlag = true;
                    onDead();
                    
                } else {

                    // Same deathCheck flag that Clear sets after a death, so the parent sees this
                    // slot as examined either way.
                    gameObject.transform.parent.gameObject.GetComponent<GroupSelecter>().deathCheck[M] = true;
                    Debug.Log("[" + G + "組" + M + "番] 存命中");
                }

                // Set after both branches so the check does not repeat on later frames until
                // deadInit re-arms it.
                diagnosis = true;
            }

        }

        //=================================================================
        public void onIdle() {

            // Re-enables the sprite, which Clear hides.
            gameObject.GetComponent<SpriteRenderer>().enabled = true;

            // Endless breathing: a slight ping-pong scale to 1.01 by 1.02 and a tiny vertical
            // drift, with random durations and delays so units of a group do not pulse in step.
            iTween.ScaleTo(gameObject, iTween.Hash(
                "x", 1.01f,
                "y", 1.02f,
                "time", UnityEngine.Random.Range(3.0f, 3.5f),
                "delay", UnityEngine.Random.Range(0.0f, 0.25f),
                "looptype", iTween.LoopType.pingPong,
                "easeType", iTween.EaseType.easeInOutCubic
                ));
            iTween.MoveBy(gameObject, iTween.Hash(
                "y", 0.001f,
                "time", UnityEngine.Random.Range(4.0f, 4.5f),
                "delay", UnityEngine.Random.Range(0.0f, 0.25f),
                "looptype", iTween.LoopType.pingPong,
                "easeType", iTween.EaseType.easeInOutCubic
                ));

            // Cancels a pending delayed tweenStop from onDead, which would otherwise run Clear on
            // this unit after it has gone back to idle.
            if (deadlyCoroutine != null) {
                StopCoroutine(deadlyCoroutine);
            }
        }

        public void startLimitBreak() {

            //リミットブレイク
            if (existence && !limitBreak) {

                Debug.Log("//リミットブレイク開始" + "[" + G + "組" + M + "番]");

                // Yellow colour tween that ping-pongs until tweenStop stops all tweens on the
                // object.
                iTween.ColorTo(gameObject, iTween.Hash(
                    "color", new Color(0.9f, 0.9f, 0.3f, 1),
                    "time", 0.3f,
                    "looptype", iTween.LoopType.pingPong
                    ));
                limitBreak = true;
            }

        }

        public void endLimitBreak() {

            //リミットブレイク
            if (existence && limitBreak) {

                Debug.Log("//リミットブレイク終了" + "[" + G + "組" + M + "番]");

                // tweenStop stops every tween, so ending limit break also ends the idle motion;
                // with moved null it takes the default branch and restarts onIdle.
                tweenStop();
                limitBreak = false;
            }
        }

        //=================================================================
        #region 異常：成功/失敗

        // 異常を与えた時
        public void onHit() {       //制御側から
            onDMstart = true;
        }

        /// <summary>
        /// The hit argument is only logged; one panel per buff is laid out above the unit.
        /// </summary>
        public void onBuffs(int hit, Buff buffs) {   //パネル生成

            Debug.Log("unitController.支援異常パネル(hit=" + hit + ",  buffs=" + buffs.data.Count + ")");

            float mobParam;

            // Units with M above 2 get their panels raised by 0.5.
            mobParam = M > 2 ? 0.5f : 0f;

            //パネル数検出
            panels = new List<GameObject>();
            // All panels are created first, then positioned in a second loop.
            for (int i = 0; i < buffs.data.Count; i++) {

                panels.Add(Instantiate(mobCon.billboards[4]));
            }


            for (int i = 0; i < buffs.data.Count; i++) {
                // Rows of three: column offsets -0.28, 0 and +0.28 on x, each row 0.3 higher; the
                // fifth buff (i=4) lands in row 1, middle column, at y = vec.y + 0.9, plus 0.5
                // when M > 2.
                int h = i / 3;
                // Panels are placed 5000 to the right of vec on x, the same offset used for damage
                // panels and the move particle.
                float ad = vec.x + 5000f;

                switch (i % 3) {
                case 0:
                    ad = ad - 0.28f;
                    break;
                case 1:
                    ad = ad + 0f;
                    break;
                case 2:
                    ad = ad + 0.28f;
                    break;
                }

                panels[i].transform.position = new Vector3(ad, vec.y + 0.6f + h * 0.3f + mobParam, vec.z);
                panels[i].GetComponent<PanelBillboard>().SetPlate(buffs.data[i]);
                panels[i].GetComponent<SpriteRenderer>().sortingOrder = 1;

                // Each panel flies in from 0.5 higher and grows from zero width.
                iTween.MoveFrom(panels[i], iTween.Hash("y", 0.5f, "time", 0.5f, "easeType", iTween.EaseType.easeOutBack));
                iTween.ScaleFrom(panels[i], iTween.Hash("x", 0f, "time", 0.5f, "easeType", iTween.EaseType.easeOutBack));
            }
        }

        //=================================================================
        public void unitShaker(int hpDm, int mpDm) {

            float sakeSize = 0.2f;   //振れ幅 xy
            float waitTime = 0.50f;   //振れ時間
            // Positive HP or MP damage shakes and flashes red; otherwise a negative value gives a
            // still shake with a green flash; all zeros only wait. A mixed pair such as hpDm=10,
            // mpDm=-5 takes the damage branch. Every case ends in tweenStop with the particle
            // after 0.5 s times waitTimePar.
            if (hpDm > 0 || mpDm > 0) {     //ダメージ時
                iTween.ShakePosition(gameObject, iTween.Hash(
                    "x", sakeSize, "y", sakeSize, "time", waitTime * mm.waitTimePar(),
                    "oncomplete", "tweenStop",
                    "oncompleteparams", particle, "oncompletetarget", this.gameObject
                ));
                // The looping colour tween runs until tweenStop stops all tweens when the shake
                // completes.
                iTween.ColorTo(gameObject, iTween.Hash(
                    "color", new Color(1, 0.3f, 0.3f), "time", 0.02f, "looptype", iTween.LoopType.loop
                ));
            } else if (hpDm < 0 || mpDm < 0) {      //回復時
                iTween.ShakePosition(gameObject, iTween.Hash(
                    "x", 0, "y", 0, "time", waitTime * mm.waitTimePar(),
                    "oncomplete", "tweenStop",
                    "oncompleteparams", particle, "oncompletetarget", this.gameObject
                ));
                iTween.ColorTo(gameObject, iTween.Hash(
                    "color", new Color(0.3f, 0.75f, 0.1f), "time", 0.04f, "looptype", iTween.LoopType.loop
                ));
            } else {    //ミス等
                // A zero-size shake still gives the same wait before tweenStop restores the unit.
                iTween.ShakePosition(gameObject, iTween.Hash(
                    "x", 0, "y", 0, "time", waitTime * mm.waitTimePar(),
                    "oncomplete", "tweenStop",
                    "oncompleteparams", particle, "oncompletetarget", this.gameObject
                ));
            }
        }

        //=================================================================
        public void onDamage(int hit, int damage, bool sw, bool cr, bool re, bool bl, int c) {
            Debug.Log("unitController.ダメージ( hit:" + hit + ", DM:" + damage + ", sw:" + sw + ", cr:" + cr + " )");

            // Starts each hit with three empty slots so the loop below animates only labels
            // created for this hit.
            plate.Clear();
            plate = new List<GameObject> { null, null, null };

            float mobParam;

            mobParam = M > 2 ? 0.5f : 0f;

            // Zero damage shows only a miss panel; the crit, resist and block flags are ignored
            // then.
            if (damage == 0) {      //ミス演出

                dmPanel = Instantiate(mobCon.billboards[4]);
                // Each unit of c moves the panel 0.75 lower: c=2 gives vec.y - 1.5, plus 0.5 when
                // M > 2.
                dmPanel.transform.position = new Vector3(vec.x + 5000f, vec.y + mobParam - 0.75f * c, vec.z);
                dmPanel.GetComponent<PanelBillboard>().SetMiss();

            } else {

                if (cr) {       //クリティカル
                    plate[0] = Instantiate(mobCon.billboards[4]);
                    plate[0].transform.position = new Vector3(vec.x + 5000f, vec.y + mobParam - 0.75f * c, vec.z);
                    plate[0].GetComponent<PanelBillboard>().SetCritical();
                }


                if (re) {       //耐性
                    plate[1] = Instantiate(mobCon.billboards[4]);
                    plate[1].transform.position = new Vector3(vec.x + 5000f, vec.y + mobParam - 0.75f * c, vec.z);
                    plate[1].GetComponent<PanelBillboard>().SetResist();
                }

                if (bl) {       //防御
                    sounds.PlaySound("", "se/SE0039_armupgrade1", 0f);
                    plate[2] = Instantiate(mobCon.billboards[4]);
                    plate[2].transform.position = new Vector3(vec.x + 5000f, vec.y + mobParam - 0.75f * c, vec.z);
                    plate[2].GetComponent<PanelBillboard>().SetBlock();
                }

                if (cr || re || bl) {

                    // The labels share the damage panel's position and appear in slot order, each
                    // 0.25 s after the previous slot.
                    for (int i = 0; i < 3; i++) {
                        if (!!plate[i]) {
                            iTween.MoveFrom(plate[i], iTween.Hash("y", 1.0f, "time", 0.5f, "delay", i * 0.25f, "easeType", iTween.EaseType.easeOutBack));
                            iTween.ScaleFrom(plate[i], iTween.Hash("x", 0f, "time", 0.5f, "delay", i * 0.25f, "easeType", iTween.EaseType.easeOutBack));
                        }
                    }
                }

                //ダメージ／回復
                if (sw) {   //弱点
                    // Billboard 0 or 2 shows damage and 1 or 3 shows a negative value, chosen by
                    // the weak-point flag sw; the number is shown as its absolute value.
                    dmPanel = Instantiate(mobCon.billboards[(damage < 0) ? 1 : 0]);
                } else {    //通常
                    dmPanel = Instantiate(mobCon.billboards[(damage < 0) ? 3 : 2]);
                }

                dmPanel.transform.position = new Vector3(vec.x + 5000f, vec.y + mobParam - 0.75f * c, vec.z);
                dmPanel.GetComponent<DamageBillboard>().SetValue((damage < 0) ? -damage : damage);

                dmPanel.transform.localScale = new Vector3(0.65f, 0.65f, 1f);

            }

            // Shrinks large numbers: above 99,999 to 0.55, and above 999,999 to 0.45 only when M <
            // 3; negative values keep 0.65.
            if (damage > 99999) {       //10万以上はスケールを小さく

                dmPanel.transform.localScale = new Vector3(0.55f, 0.55f, 1f);

                if (damage > 999999 && M < 3) { //100万以上は後列もスケールを小さく

                    dmPanel.transform.localScale = new Vector3(0.45f, 0.45f, 1f);

                }

            }


            // The damage panel drops in from 1.0 higher and grows from zero width, with no
            // stagger.
            iTween.MoveFrom(dmPanel, iTween.Hash("y", 1.0f, "time", 0.5f, "easeType", iTween.EaseType.easeOutBack));
            iTween.ScaleFrom(dmPanel, iTween.Hash("x", 0f, "time", 0.5f, "easeType", iTween.EaseType.easeOutBack));

        }


        //=================================================================
        public void damageCulc(int hpDm, int mpDm, Buff buffs) {
            Debug.Log(string.Format("{0}組-{1}番", G, M));
            Debug.Log(string.Format("  HP:{0} - DM:{1} = {2}", mobCon.monsterParty.member[G].monsterData[M].status.hp.now, hpDm, mobCon.monsterParty.member[G].monsterData[M].status.hp.now - hpDm));

            // HP and MP both go through mm.CalcHP with the current value, the maximum and the
            // change; the log above shows the plain subtraction before that call.
            mobCon.monsterParty.member[G].monsterData[M].status.hp.now = mm.CalcHP(mobCon.monsterParty.member[G].monsterData[M].status.hp.now, mobCon.monsterParty.member[G].monsterData[M].status.hp.max, hpDm);
            mobCon.monsterParty.member[G].monsterData[M].status.mp.now = mm.CalcHP(mobCon.monsterParty.member[G].monsterData[M].status.mp.now, mobCon.monsterParty.member[G].monsterData[M].status.mp.max, mpDm);

            // Records hpDm against the member picked by cmdInputNow.attackNo.
            mm.resultData.SetMaxDamag(hpDm,mm.pl.member[mm.bc.cmdInputNow.attackNo]);

            Debug.Log("****異常支援数：" + buffs.data.Count);

            for (int i = 0; i < buffs.data.Count; i++) {

                Debug.Log("⇒IDチェック：" + buffs.data[i].CheckID());

                // CheckID selects the list that stores each buff: 0 into fall, 1 into rise, 3 into
                // debuff, 7 into buff; any other ID is not stored.
                switch (buffs.data[i].CheckID()) {
                case 0:     //減少系
                    mobCon.monsterParty.member[G].monsterData[M].fall.SetBuff(buffs.data[i]);
                    break;
                case 1:     //上昇系
                    mobCon.monsterParty.member[G].monsterData[M].rise.SetBuff(buffs.data[i]);
                    break;
                case 3:     //弱体効果
                    mobCon.monsterParty.member[G].monsterData[M].debuff.SetBuff(buffs.data[i]);
                    break;
                case 7:     //支援系
                    mobCon.monsterParty.member[G].monsterData[M].buff.SetBuff(buffs.data[i]);
                    break;
                }
            }

        }

        //死亡診断
        public void deadInit() {
            // Re-arms the Update check for the next multi-hit display.
            diagnosis = false;

            Debug.Log("死亡診断初期化[" + G + "組" + M + "番]：diagnosis=" + diagnosis + "  existence=" + existence + "  mm.bc.attSkill.scope=" + mm.bc.attSkill.scope);


            if (mobCon.monsterParty.member[G].monsterData[M].status.hp.now == 0) {

                Debug.Log("死亡処理：(死亡中[" + G + "組" + M + "番])  .display" + mm.bc.attSkill.display);

                // With display 0 the death runs at once; otherwise it is queued by claiming an
                // entry in mobCon.collectFlags.
                if (mm.bc.attSkill.display == 0) {       //即時死亡処理

                    Debug.Log("　⇒即時死亡....");

                    mobCon.deadlyFlag = true;
                    onDead();
                    
                } else {    //集積死亡処理                     

                    // A unit already holding an entry keeps it, so repeated calls at zero HP add
                    // no second entry.
                    if (collectFlagsNumber == -1) {

                        mobCon.collectFlags.Add(true);
                        collectFlagsNumber = mobCon.collectFlags.Count - 1;

                        Debug.Log("[" + G + "組" + M + "番]集積死亡...." + "　死亡処理番号=" + collectFlagsNumber);
                    } else {
                        Debug.Log("[" + G + "組" + M + "番]オーバーキル状態" +　"　死亡処理番号=" + collectFlagsNumber);
                    }

                }

            } else {
                // A living unit is marked checked; Clear sets the same flag for dead ones.
                gameObject.transform.parent.gameObject.GetComponent<GroupSelecter>().deathCheck[M] = true;
                Debug.Log("死亡処理：(存命中[" + G + "組" + M + "番]).deathCheck[" + M + "]=" + gameObject.transform.parent.gameObject.GetComponent<GroupSelecter>().deathCheck[M]);
            }
        }


        /// <summary>
        /// Greys the sprite, shakes it, collapses it to zero width and 1.5 height and fades it out
        /// after a 1 s delay, all scaled by waitTimePar; the coroutine then runs tweenStop with
        /// moved set to "onDead", which calls Clear.
        /// </summary>
        public void onDead() {    // デッドイベント
            Debug.Log("[" + G + "組" + M + "番] 死亡演出開始");

            // Called before moved is set, so if limit break was on its tweenStop follows the
            // previous moved value.
            endLimitBreak();

            mm.resultData.deathMobs++; //死亡数カウント

            moved = "onDead";
            gameObject.GetComponent<Renderer>().material = grayScale;
            // Stops idle and tint tweens before the death tweens start.
            iTween.Stop(gameObject);
            // The particle is created only when mm.wait exceeds effectSkipTime.
            if (mm.wait > mm.effectSkipTime)
            {
                particle = Instantiate(DeadParticle);
                particle.transform.position = new Vector3(vec.x, vec.y, vec.z - 0.1f);
            }

            iTween.ShakePosition(gameObject, iTween.Hash(
                "x", 0.05f, "y", 0.05f, "time", 1.0f * mm.waitTimePar(),
                "easeType", iTween.EaseType.easeInOutCirc
                ));
            iTween.ColorTo(gameObject, iTween.Hash(
                "color", new Color(1f, 1f, 1f, 0f), "time", 1.0f * mm.waitTimePar(),
                "delay", 1.0f * mm.waitTimePar()
                ));
            iTween.ScaleTo(gameObject, iTween.Hash(
                "x", 0f, "y", 1.5f, "time", 1.0f * mm.waitTimePar(),
                "easeType", iTween.EaseType.easeInCirc
                ));


            // Kept in a field so onIdle can cancel it; the particle reference is read when the
            // action runs.
            deadlyCoroutine = StartCoroutine(DelayMethod(1f * mm.waitTimePar(), () => { tweenStop(particle); }));


            //音                
            mm.subjugationAdd(mm.pp[mm.bc.cmdInputNow.attackNo].id, G, M);

            sounds.PlaySound("", "se/SE0003_explosion_minimum", 0f);

            //描画順序入れ替え
            mobCon.moveGroup[G] = true;

            Debug.Log("*** end of onDead() ***");

        }

        public void escape() {    // 逃走

        }

        //=================================================================
        public void onMoveAttack() {     // 移動攻撃

            // A six-point hop left, up, right and back to vec in 0.1 s times waitTimePar, then
            // onAttack2 adds the afterimages.
            iTween.Stop(gameObject);

            Vector3[] path = {
                new Vector3(vec.x - 0.125f, vec.y + 0.25f, vec.z),
                new Vector3(vec.x - 0.25f, vec.y, vec.z),
                new Vector3(vec.x, vec.y + 0.25f, vec.z),
                new Vector3(vec.x + 0.25f, vec.y, vec.z),
                new Vector3(vec.x, vec.y + 0.25f, vec.z),
                new Vector3(vec.x, vec.y, vec.z)
            };

            iTween.MoveTo(gameObject, iTween.Hash(
                "path", path,
                "time", 0.10f * mm.waitTimePar(),
                "oncomplete", "onAttack2",
                "oncompletetarget", this.gameObject,
                "easeType", iTween.EaseType.linear
                ));
        }

        public void onFlashAttack() {      // 残像攻撃

            iTween.Stop(gameObject);

            // Horizontal shake for 0.15 s times waitTimePar with a looping yellow flash, then
            // onAttack2.
            iTween.ShakePosition(gameObject, iTween.Hash(
                "x", 0.25f, "time", 0.15f * mm.waitTimePar(),
                "oncomplete", "onAttack2",
                "oncompletetarget", this.gameObject
                ));

            iTween.ColorTo(gameObject, iTween.Hash(
                "color", new Color(1, 1, 0), "time", 0.02f, "looptype", iTween.LoopType.loop
            ));
        }

        public void onSpell() {    // 魔法詠唱

            iTween.Stop(gameObject);

            // Small vertical shake for 0.25 s times waitTimePar with a looping pink flash, then
            // onAttack2.
            iTween.ShakePosition(gameObject, iTween.Hash(
                "y", 0.025f,
                "time", 0.25f * mm.waitTimePar(),
                "oncomplete", "onAttack2",
                "oncompletetarget", this.gameObject
                ));
            iTween.ColorTo(gameObject, iTween.Hash(
                "color", new Color(1, 0.5f, 1), "time", 0.15f, "looptype", iTween.LoopType.loop
            ));
        }

        /// <summary>
        /// Counts the spawn and adds its max HP to the result data, then grows the unit from zero
        /// width and double height after 0.5 s; tweenStop then sees "onSpawn", clears spawnFlag,
        /// starts idle and sets existence.
        /// </summary>
        public void onSpawn() {    // 登場

            moved = "onSpawn";
            mm.resultData.spawnMobs++;  //登場モブ数カウント
            mm.resultData.maxHPMobs += mobCon.monsterParty.member[G].monsterData[M].status.hp.max;  //登場モブの最大HP合算

            iTween.Stop(gameObject);

            if (mm.wait > mm.effectSkipTime)
            {
                particle = Instantiate(SpawnParticle);
                particle.transform.position = vec;
            }
            Debug.Log(string.Format("G{0}M{1}:vecter(登場時)={2}", G, M, vec));

            iTween.ScaleFrom(gameObject, iTween.Hash(
                "x", 0f, "y", 2.0f, "time", 1.0f* mm.waitTimePar(), "delay", 0.5f,
                "easeType", iTween.EaseType.easeInOutCirc,
                "oncomplete", "tweenStop",
                "oncompleteparams", particle, "oncompletetarget", this.gameObject
                ));

            // The sound plays only when spawnSound is false.
            if (!mobCon.spawnSound) sounds.PlaySound("", "se/SE0002_whitenoisedown2", 0f);

            //組のunitController配列についての死亡診断
            transform.parent.gameObject.GetComponent<GroupSelecter>().deathCheck[M] = false;

        }
         

        /// <summary>
        /// pos is the previous position: MoveFrom slides the unit from pos to its current place
        /// over 0.25 s times waitTimePar, then tweenStop snaps it to vec.
        /// </summary>
        public void move(Vector3 pos) {  // 移動

            if (mm.wait > mm.effectSkipTime)
            {
                particle = Instantiate(effCon.particles[0]);
                particle.transform.position = new Vector3(vec.x + 5000f, vec.y + 1.5f, vec.z - 0.5f);
            }
            Debug.Log(G+"組"+M+"番\u3000位置移動：(旧)"+pos+"～(新)"+gameObject.transform.position);

            iTween.MoveFrom(gameObject, iTween.Hash(
                "position", pos,"time", 0.25f* mm.waitTimePar(),"easeType", iTween.EaseType.easeInQuad,
                "oncomplete", "tweenStop",
                "oncompleteparams", particle, "oncompletetarget", this.gameObject
                ));
        }

        //増殖
        public void onAddMobs() {

            // A group whose id is -1 adds nothing.
            if (mobCon.monsterParty.member[G].id == -1) {
                return;
            }

            // Adds one more monster with this unit's id, stores the result in addMonsterGroup,
            // then renewal is called with M and true.
            mobCon.addMonsterGroup = mobCon.monsterParty.AddMonster(mobCon.monsterParty.member[G].monsterData[M].id, 1, mobCon.MonsterData);
            Debug.Log("追加ID = " + mobCon.monsterParty.member[G].monsterData[M].id);

            //追加パーティの出現
            mobCon.renewal(mobCon.monsterParty, M, true);

        }


        //=================================================================
        void onAttack2() {      // 攻撃 + 残像

            // Called by name from the oncomplete of the three attack motions; snaps back to vec
            // and clears the flash colour before the afterimages.
            iTween.Stop(gameObject);
            gameObject.transform.position = vec;
            transform.GetComponent<Renderer>().material.color = new Color(1, 1, 1);

            // Afterimages are clones of the MCL object under MobController, given this sprite and
            // drawn one sorting order above it.
            GameObject mcls = GameObject.Find("MobController/MCL");
            GameObject[] afs = new GameObject[3];
            for (int i = 0; i < afs.Length; i++) {

                afs[i] = Instantiate(mcls);

                afs[i].GetComponent<SpriteRenderer>().sprite = gameObject.GetComponent<SpriteRenderer>().sprite;
                afs[i].GetComponent<SpriteRenderer>().sortingOrder = gameObject.GetComponent<SpriteRenderer>().sortingOrder + 1;
                afs[i].GetComponent<SpriteRenderer>().enabled = true;

                afs[i].GetComponent<Renderer>().material.color = new Color(1, 1, 1, 0.8f);
                afs[i].transform.position = vec;

                // Afterimage i starts 0.1·i s later and lasts 0.2 + 0.05·i s, so 0.2, 0.25 and 0.3
                // s; the fade timings are scaled by waitTimePar, the scale tween's are not.
                iTween.ScaleTo(afs[i], iTween.Hash("x", 1.5f, "y", 1.5f, "time", 0.2f + 0.05f * i, "delay", 0.1 * i));
                iTween.FadeTo(afs[i], iTween.Hash(
                    "a", 0, "time", (0.2f + 0.05f * i) * mm.waitTimePar(), "delay", 0.1 * i * mm.waitTimePar(), "easeType", iTween.EaseType.easeInOutCirc,
                    "oncomplete", "objDel",
                    "oncompleteparams", afs[i], "oncompletetarget", this.gameObject
                    ));
            } // for

        }

        /// <summary>
        /// Runs once per afterimage, so onIdle and motionEnd are set three times per attack, first
        /// after the shortest fade.
        /// </summary>
        void objDel(GameObject obj) {     // 攻撃後処理

            iTween.Stop(obj);
            Destroy(obj);
            onIdle();

            mobCon.motionEnd = true;
        }

        #endregion

        /// <summary>
        /// Resets tweens, colour, scale, position and the limit break flag without tweenStop's
        /// follow-up on moved or its particle cleanup.
        /// </summary>
        public void tweenStop2() {
            Debug.Log("["+ G + "組" + M +"番] tween停止");

            iTween.Stop(gameObject);
            transform.GetComponent<Renderer>().material.color = new Color(1, 1, 1);
            this.gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
            this.gameObject.transform.position = vec;
            limitBreak = false;
        }

        /// <summary>
        /// Common end of every motion, reached from iTween oncomplete, the skip click,
        /// endLimitBreak and the onDead coroutine; it resets colour, scale and position to vec,
        /// then branches on moved.
        /// </summary>
        void tweenStop(GameObject obj = null) {     // ゴミ消去

            Debug.Log("個別ユニット停止処理：[" + (G) + "組" + M + "番] 削除オブジェクト：" + obj + " / moved=" + moved);

            iTween.Stop(gameObject);
            GetComponent<SpriteRenderer>().color = new Color(1, 1, 1);
            transform.GetComponent<Renderer>().material.color = new Color(1, 1, 1);
            this.gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
            this.gameObject.transform.position = vec;

            // Cleared so Update can restart the tint next frame if limit break is still active.
            limitBreak = false;

            switch (moved) {
            case "onDead":
                Clear();
                break;
            case "onSpawn":
                mobCon.spawnFlag = false;
                onIdle();
                existence = true;
                break;
            default:
                onIdle();
                break;
            }
            moved = null;   // 移動中解除

            // Restores the normal material over onDead's grey one; this also runs after Clear.
            gameObject.GetComponent<Renderer>().material = mobSprite;

            if(obj != null) {
                Destroy(obj);
            }
        }

        /// <summary>
        /// Final step of a death: stores G and M in annihilation[1] and [2], hides the sprite and
        /// sets the slot's deathFlags and deathCheck in the parent GroupSelecter.
        /// </summary>
        public void Clear() {

            mobCon.annihilation[1] = G ;
            mobCon.annihilation[2] = M ;

            GetComponent<SpriteRenderer>().enabled = false;

            Debug.Log(G + "組 - " + M + "番　死亡確認!!　(削除中)");

            //■戦闘不能フラグ　↓
            gameObject.transform.parent.gameObject.GetComponent<GroupSelecter>().deathFlags[M] = true;

            //■死亡チェックフラグ　↓
            gameObject.transform.parent.gameObject.GetComponent<GroupSelecter>().deathCheck[M] = true;

            //死亡処理リスト、集積死亡処理
            if (collectFlagsNumber != -1) {

                Debug.Log("[" + G + "組" + M + "番]死亡処理リスト=" + mobCon.collectFlags.Count + " 死亡処理番号="+ collectFlagsNumber);

                // The entry is set false rather than removed, so indices held by other units stay
                // valid.
                mobCon.collectFlags[collectFlagsNumber] = false;
                collectFlagsNumber = -1;
            }

            Debug.Log(" ⇒" + G + ".deathFlags[" + M + "]=" + gameObject.transform.parent.gameObject.GetComponent<GroupSelecter>().deathFlags[M]);
            Debug.Log(" ⇒" + G + ".deathCheck[" + M + "]=" + gameObject.transform.parent.gameObject.GetComponent<GroupSelecter>().deathCheck[M]);


            Debug.Log("[" + G + "組" + M + "番] 死亡演出終了 …処理番号[" + collectFlagsNumber +"] ");
        }



        /// <summary>
        /// Runs action once after waitTime seconds of scaled game time.
        /// </summary>
        private IEnumerator DelayMethod(float waitTime, Action action) {
            yield return new WaitForSeconds(waitTime);
            action();
        }

        private IEnumerator WaitMethod(float waitTime, Action action) {

            action();
            yield return new WaitForSeconds(waitTime);

        }

    }  //unitcontroller
}
