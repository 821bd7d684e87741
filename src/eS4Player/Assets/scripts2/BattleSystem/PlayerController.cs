/*
 * Plays the party side of a battle attack as staged animation, driven by per-attack damage data
 * that BattleCalc fills in. An external call to onAllDamage or onAllDelayDamage resets the shared
 * counters and starts the intro coroutine onPlayerAttackMiniPanel. It also queues an action
 * through WaitMethod that runs when the intro sets effectEnd or the player skips. That action
 * raises per-slot start flags. Twelve endless coroutines started in Start, two for each party slot
 * 0–5, react to those flags by showing hits. Update advances mm.attackCount once every slot hit in
 * the current attack has set its onEnd flag.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace BattleSystem
{

    public class PlayerController : MonoBehaviour
    {

        /// <summary>
        /// Holds the two row roots "Z0" and "Z1"; getZone maps slots 0–2 to index 0 and slots 3–5
        /// to index 1.
        /// </summary>
        private List<GameObject> Z;
        private PlayerPartyDataSet pl;
        private EffectController effCon;
        private GameObject effect;

        /// <summary>
        /// Horizontal offsets for per-slot hit effects, indexed by slot 0–5; the effect is placed
        /// at x[m] + 5000, so slot 2 lands at 4998.32.
        /// </summary>
        private float[] x = new float[] { -6.3f, -4f, -1.68f, 0.82f, 3.1f, 5.4f };
        private CoreSystem.SoundManager5 sounds;
        //===========================================
        // ボタン待ちフラグ
        private mainmenu mm;
        private MobController mobCon;
        private bool click;
        private float wait;
        private int attackCount;
        //===========================================
        //     ● ダメージ演出用のリスト
        public DamageList damageList;
        /// <summary>
        /// Per-slot "start showing hits" flags for the immediate path; set by the WaitMethod action
        /// in onAllDamage and cleared by showAllDamage.
        /// </summary>
        private List<bool> onDMstart = new List<bool> { false, false, false, false, false, false };
        bool isRunning = false;
        //    各演出フラグ
        //   リミットゲージ加算の回数
        public List<int> limitHitCount = new List<int> { 0, 0, 0, 0, 0, 0 };


        /// <summary>
        /// Running hit counter, reset to 0 by onAllDamage and onAllDelayDamage; each shown hit
        /// pre-increments it and stores the result in limitHitCount[m], which is then passed to
        /// CalcLG.
        /// </summary>
        public int limitHitCounter = 0;

        //   ● ディレイダメージ演出用
        private float delayTime = 0.1f;
        /// <summary>
        /// Per-slot start flags for the delayed path, set in onAllDelayDamage's queued action and
        /// read by showAllDelayDamage.
        /// </summary>
        private List<bool> onDLstart = new List<bool> { false, false, false, false, false, false };
        /// <summary>
        /// Per-slot "your turn" flags for the delayed path: only a slot whose flag is true shows
        /// its hit, and it then sets the next slot's flag, so hits ripple across slots one after
        /// another.
        /// </summary>
        private List<bool> onDLview = new List<bool> { false, false, false, false, false, false };
        private UnityEngine.Coroutine[] ret = new UnityEngine.Coroutine[6];
        //===========================================
        private int zone;
        //===========================================
        //       バトル計算本体(ダメージ表示など外部より取るモノ)
        public GameObject bcm;
        private BattleCalc bc;
        /// <summary>
        /// While true, both slot coroutines hold after a timed wait and only set chk once it is
        /// cleared.
        /// </summary>
        public bool deadlyFlag = false;
        /// <summary>
        /// Set false at the start of onPlayerAttackMiniPanel and true at its end; WaitMethod polls
        /// it to decide when to run the queued action.
        /// </summary>
        public bool effectEnd = false;

        /// <summary>
        /// Per-slot "done with the current attack" flags; slot coroutines write indices 0–5, and
        /// Update resets them once all hit slots are done.
        /// </summary>
        public List<bool> onEnd = new List<bool>
            { false,false,false,false,false,false,false,false,false,false,false,false,false,false,false };
        /// <summary>
        /// While true, Update checks each frame whether the current attack is finished on every hit
        /// slot.
        /// </summary>
        public bool onView = false;
        public bool delayAttack = false;
        public bool allAttack = false;
        //===========================================
        Coroutine DamageCoroutine = null;
        // UI演出系
        private charaCutin cc;
        private skillPlate sp;
        private charaCutinMini2 ccm2;
        private MobSkillWindow msw;

        /// <summary>
        /// The object lookups below use fixed scene names and run once, so every named object must
        /// exist when this component starts.
        /// </summary>
        void Start()
        {
            Z = new List<GameObject>();
            pl = gameDatas.Instance.userData.PlayerPartyData;
            for (int i = 0; i < 2; i++) {
                Z.Add(GameObject.Find(string.Format("Z{0}", i)));
            }
            // mm = メインメニュー参照
            mm = GameObject.Find("MainMenu").GetComponent<mainmenu>();
            click = mm.click;
            wait = mm.wait;
            attackCount = mm.attackCount;

            effCon = GameObject.Find("EffectController").GetComponent<EffectController>();
            //             SE再生
            sounds = GameObject.Find("SoundObjects").GetComponent<CoreSystem.SoundManager5>();
            bc = bcm.GetComponent<BattleCalc>();
            //   戦闘データのロードが終了している=戦闘演出可：終了したらFalseに戻してください
            bc.dataSetEndFlg = true;
            //   同上
            damageList = bc.damageList;
            //===========================================
            //     UIキャラカットイン演出系
            ccm2 = GameObject.Find("commandFace").GetComponent<charaCutinMini2>();
            msw = GameObject.Find("commandFace").GetComponent<MobSkillWindow>();
            //===========================================
            // モブコントローラーからのモーション待ち情報
            mobCon = GameObject.Find("MobController").GetComponent<MobController>();
            // UI系
            cc = GameObject.Find("charCutin").GetComponent<charaCutin>();
            sp = GameObject.Find("skillPlate").GetComponent<skillPlate>();
            // Starts both slot coroutines for each of the six slots; they never finish and poll
            // their flags every frame for the component's lifetime.
            for (int m = 0; m < 6; m++) {
                StartCoroutine(showAllDamage(m));
                StartCoroutine(showAllDelayDamage(m));
            }
        }
        /// <summary>
        /// Advances the attack index. If any slot hit by attack mm.attackCount still has onEnd
        /// false, nothing happens. Otherwise the index increments, or onView turns off once it
        /// already equals the member count, and the onEnd flags are cleared for the next attack.
        /// </summary>
        void Update()
        {
            bool chk = true;
            if (onView) {
                for (int m = 0; m < 6; m++) {
                    // Slots whose hitSwitch is -1 in this attack are not hit and are not waited
                    // on.
                    if (mm.attackCount < damageList.member.Count) {
                        if (damageList.member[mm.attackCount].damageGroup[0].hitSwitch[m] > -1) {
                            if (onEnd[m] == false) {
                                chk = false;
                                break;
                            }
                        }
                    }
                }
                if (chk) {
                    if (mm.attackCount < damageList.member.Count) {
                        mm.attackCount++;
                        Debug.Log("ぷれいやーいんくりめんと：" + mm.attackCount);
                    }
                    else {
                        onView = false;
                        Debug.Log("###(player) onView = " + onView);
                    }
                    // Clears as many onEnd entries as member[0] has hitSwitch entries, so it reads
                    // member[0] even after the index has moved on.
                    for (int m = 0; m < damageList.member[0].damageGroup[0].hitSwitch.Count; m++) {
                        onEnd[m] = false;
                    }
                }
            }
        }
        /// <summary>
        /// Example: slots 0, 1, 2 give 0 and slots 3, 4, 5 give 1.
        /// </summary>
        private int getZone(int m) {
            return m > 2 ? 1 : 0;
        }
        public void onDamage()
        {
            onAllDamage();
        }
        public void onGroupDamage()
        {
            onAllDamage();
        }
        public void onGroupDelayDamage()
        {
            onAllDelayDamage();
        }

        /// <summary>
        /// Intro coroutine for an attack. It hides the command panel, plays the attacker's motion
        /// or the cut-in, and waits for mobCon.motionEnd unless skipped. It then plays the optional
        /// full-screen effect and finally sets effectEnd. Callers stop it early through the PAMP
        /// handle when a skip fires first.
        /// </summary>
        IEnumerator onPlayerAttackMiniPanel()
        {
            // Runs synchronously inside StartCoroutine, before the caller queues WaitMethod, so
            // WaitMethod never sees a stale true from the previous attack.
            effectEnd = false;
            // GetAttack() == 1 takes the branch whose attacker is looked up in mobCon.monsterParty
            // under the "G"/"Mxx" objects; every other value takes the party-member branch.
            if (bc.cmdInputNow.GetAttack() == 1) {
                Debug.Log("モンスターアタック(MvP)：" + bc.cmdInputNow.GetAttack());
                // A panel that is still shown gets an extra 0.1 s after being moved so its exit
                // can play before the second movePanel call.
                if (msw.inPanel) {
                    msw.movePanel(false);
                    yield return new WaitForSeconds(0.1f);
                }
                msw.movePanel(false);

                // The extra 0.2 s only applies in click mode or when mm.wait exceeds 0.25 s.
                if (mm.click || mm.wait > 0.25f) yield return new WaitForSeconds(0.2f);
                // Cleared here so the wait further down holds until the attacker's motion reports
                // completion.
                mobCon.motionEnd = false;
                // The motion plays unless the game is in fast, skipped mode; in that case
                // motionEnd is set directly so the later wait does not block.
                if (mm.click || mm.wait > 0.25f || !mm.clickSkip) {
                    // Random.Range(0, 2) on ints yields 0 or 1, so each of the two voice entries
                    // is picked with even odds.
                    sounds.PlaySound(string.Empty, "se/" + (Random.Range(0, 2) == 0 ? mm.bc.attSkill.voice[0] : mm.bc.attSkill.voice[1]), 0f);
                    // Skill types 0, 2 and 4 use a body motion chosen by unit size: sizes 0 and 1
                    // move in, sizes 2 and 3 flash. Any other type casts a spell. A size outside
                    // 0–3 plays no motion.
                    if (bc.skillData[bc.cmdInputNow.category.id].type == 0 || bc.skillData[bc.cmdInputNow.category.id].type == 2 || bc.skillData[bc.cmdInputNow.category.id].type == 4) {
                        switch (mobCon.monsterParty.member[bc.cmdInputNow.attackNo].monsterData[bc.cmdInputNow.indexNo[0]].size) {
                            case 0:
                            case 1:
                                GameObject.Find("G" + bc.cmdInputNow.attackNo).transform.Find(string.Format("M{0:D2}", bc.cmdInputNow.indexNo[0])).GetComponent<unitController>().onMoveAttack();
                                break;
                            case 2:
                            case 3:
                                GameObject.Find("G" + bc.cmdInputNow.attackNo).transform.Find(string.Format("M{0:D2}", bc.cmdInputNow.indexNo[0])).GetComponent<unitController>().onFlashAttack();
                                break;
                        }
                    } else {
                        GameObject.Find("G" + bc.cmdInputNow.attackNo).transform.Find(string.Format("M{0:D2}", bc.cmdInputNow.indexNo[0])).GetComponent<unitController>().onSpell();
                    }
                } else {
                    // Skipped motion: marks the motion as done so the wait loop below passes at
                    // once.
                    mobCon.motionEnd = true;
                }
            } else {
                Debug.Log("プレイヤーアタック(PvP)：" + bc.cmdInputNow.GetAttack());
                if (ccm2.inPanel) {
                    ccm2.movePanel(false);
                    yield return new WaitForSeconds(0.1f);
                }
                ccm2.movePanel(false);
                if (mm.click || mm.wait > 0.25f) yield return new WaitForSeconds(0.25f);
                // Animates the attacker's MP gauge to the member's current MP, looked up through
                // mm.pl.member[attackNo] into mm.pp.
                GameObject.Find("unit" + bc.cmdInputNow.attackNo).GetComponent<unitBlockControl>().mpImage.SetAnimeted(mm.pp[mm.pl.member[bc.cmdInputNow.attackNo]].status.mp.now, 1f);
                // The party-member branch does not wait on a unit motion, so the shared wait loop
                // is released immediately.
                mobCon.motionEnd = true;
                // The cut-in only runs when the first damage entry is flagged as boost and the
                // game is not in fast, skipped mode.
                if (damageList.member[0].boost) {
                    if (mm.click || mm.wait > 0.25f || !mm.clickSkip) {
                        // スキルカットイン演出
                        switch (mm.pl.member[mm.bc.cmdInputNow.attackNo]) {
                            // The party member id decides sp.direct; ids not listed fall back to
                            // true.
                            case 0://フル
                            case 2:case 3: case 4: case 7: case 11:
                                sp.direct = true;
                                break;
                            case 1://洸
                            case 5: case 6: case 8: case 9: case 10: case 12:
                                sp.direct = false;
                                break;
                            default:
                                sp.direct = true;
                                break;
                        }
                        // Both cut-in parts are reset before they start so a previous run does not
                        // leave them mid-animation.
                        cc.No = mm.pl.member[mm.bc.cmdInputNow.attackNo];
                        cc.reset();
                        sp.reset();
                        // The 0.5 s and 1.25 s pauses are dropped once mm.clickSkip is set, but
                        // the cut-in animations themselves still start.
                        if (!mm.clickSkip) yield return new WaitForSeconds(0.5f);
                        cc.onMove();
                        sp.onSkillPlateStart();
                        if (!mm.clickSkip) yield return new WaitForSeconds(1.25f);
                    }
                }
            }
            while (!mobCon.motionEnd && !mm.clickSkip) yield return 0;

            // 全画面演出
            Debug.Log(string.Format("全画面エフェクト bc.attSkill.displayEffect[1]={0}  mm.clickSkip={1}", bc.attSkill.displayEffect[1], mm.clickSkip));
            // A displayEffect[1] of -1 means no full-screen effect; a skip also suppresses it.
            if (bc.attSkill.displayEffect[1] != -1 && !mm.clickSkip) {
                // ＳＥ
                if (mm.bc.attSkill.displaySound[1] != string.Empty)
                    sounds.PlaySound(string.Empty, "se/" + mm.bc.attSkill.displaySound[1], 0f);
                // Effects are only spawned when mm.wait is above mm.effectSkipTime, so fast speeds
                // play the sound but no particles.
                if (mm.wait > mm.effectSkipTime) {
                    effCon.effectID = bc.attSkill.displayEffect[1];
                    effCon.showAllRoundEffect();
                    float time = 0f;
                    // Waits until the particle system stops, a skip arrives, or the cap of 3.25 ×
                    // waitTimePar() seconds runs out; for example, waitTimePar() = 2 gives at most
                    // 6.5 s.
                    while (!effCon.particles[effCon.effectID].GetComponent<ParticleSystem>().isStopped && time < 3.25f * mm.waitTimePar() && !mm.clickSkip) {
                        Debug.Log("エフェクト停止：" + effCon.particles[effCon.effectID].GetComponent<ParticleSystem>().isStopped);
                        Debug.Log("経過時間：" + time);
                        Debug.Log("Click？：" + mm.clickSkip);
                        time += Time.deltaTime;
                        yield return 0;
                    }
                }
            }
            effectEnd = true;
        }

        /// <summary>
        /// Consumes a reserved item for the current party attacker: category type 0 triggers
        /// mm.onItemReserve, and the reservation is cleared for any category. Attacks where
        /// GetAttack() is not 0 leave the reservations untouched.
        /// </summary>
        void itemCheck()
        {
            if (bc.cmdInputNow.GetAttack() == 0) {
                if (bc.cmdInputNow.category.type == 0 && mm.itemReserve[bc.cmdInputNow.attackNo] != -1) {
                    mm.onItemReserve(mm.itemReserve[bc.cmdInputNow.attackNo]);
                }
                mm.itemReserve[bc.cmdInputNow.attackNo] = -1;
            }
        }
        /// <summary>
        /// Entry for an attack whose hits all start together. Order matters: the old queued action
        /// is stopped and isRunning cleared before a new WaitMethod is started, because WaitMethod
        /// exits at once while isRunning is true.
        /// </summary>
        public void onAllDamage()
        {
            itemCheck();
            delayAttack = false;
            // Set true at the start; the displayTarget 3 sound branch in showAllDamage only plays
            // while this flag is false.
            mm.onlySound = true;
            if (DamageCoroutine != null) { StopCoroutine(DamageCoroutine); isRunning = false; }
            // Restarts from the first attack entry; slot coroutines and Update index
            // damageList.member by this value.
            mm.attackCount = 0;
            mm.clickSkip = false;
            // The handle is kept so the queued action can stop the intro if a skip fires before
            // the intro ends.
            Coroutine PAMP = StartCoroutine(onPlayerAttackMiniPanel());
            Debug.Log("onAllDamage()　bc.attSkill:" + bc.attSkill.name + " id:" + bc.attSkill.id + " id2" + bc.attSkillId);
            Debug.Log("攻撃回数：" + damageList.member.Count);
            limitHitCounter = 0;
            // Adds every damage entry of group 0, negative values included. For example, entries
            // 120 and -30 add 90 to the total.
            for (int m = 0; m < damageList.member.Count; m++) {
                for (int n = 0; n < damageList.member[m].damageGroup[0].damage.Count; n++) {
                    mm.resultData.totalDamage += damageList.member[m].damageGroup[0].damage[n];
                }
            }

            //================================================
            // エフェクトリストでエフェクトを指定してない場合はリストボックスで決まった値を使う
            if (!mm.createListBox) effCon.effectID = mm.bc.attSkill.displayEffect[0];
            // Runs once, when mm.clickSkip or effectEnd becomes true. It spawns the single
            // whole-target effect for displayTarget 1 or 2, sets onView, raises onDMstart for
            // every slot hit in any attack, and sets each hit slot's face.
            DamageCoroutine = StartCoroutine(WaitMethod(() => {
                Debug.Log("攻撃エフェクト[displayTarget]:" + mm.bc.attSkill.displayTarget);
                if (!mm.createListBox) effCon.effectID = mm.bc.attSkill.displayEffect[0];
                if (mm.wait > mm.effectSkipTime) {
                    if (mm.bc.attSkill.displayTarget == 1) {
                        Debug.Log("⇒[displayTarget１]");
                        float dist = 5f;
                        // Targets 0–2 place the effect at x = 4995 and targets 3 and above at x =
                        // 5005; displayTarget 2 centres it at 5000.
                        if (mm.bc.cmdInputNow.targetNo < 3) {
                            dist = -5f;
                        }
                        effect = Instantiate(effCon.particles[effCon.effectID]);
                        effect.transform.position = new Vector3(5000f + dist, transform.position.y - 4f, -0.5f);//エフェクトの表示先
                    } else if (mm.bc.attSkill.displayTarget == 2) {
                        Debug.Log("⇒[displayTarget２]");
                        effect = Instantiate(effCon.particles[effCon.effectID]);
                        effect.transform.position = new Vector3(5000f, 0f, -0.5f);
                    }
                }
                onView = true;
                for (int c = 0; c < damageList.member.Count; c++) {
                    for (int m = 0; m < damageList.member[c].damageGroup[0].hitSwitch.Count; m++) {
                        if (damageList.member[c].damageGroup[0].hitSwitch[m] > -1) {
                            onDMstart[m] = true;
                            Debug.Log("##[" + 0 + "] onDMstart[" + m + "]=" + onDMstart[m]);
                            // Face 3 is set when HP or MP damage is negative, face 2 when either
                            // is positive; zero for both leaves the face unchanged. A later attack
                            // entry overwrites an earlier one for the same slot.
                            if (damageList.member[c].damageGroup[0].damage[m] < 0 || damageList.member[c].damageGroup[0].damageMP[m] < 0) {
                                GameObject.Find("unit" + m.ToString()).GetComponent<unitBlockControl>().SetFaceSwap(3);
                            } else if (damageList.member[c].damageGroup[0].damage[m] > 0 || damageList.member[c].damageGroup[0].damageMP[m] > 0) {
                                GameObject.Find("unit" + m.ToString()).GetComponent<unitBlockControl>().SetFaceSwap(2);
                            }
                        }
                    }
                }
                // Stops the intro; after a skip this can end it before it sets effectEnd.
                if (PAMP != null) StopCoroutine(PAMP);
                return;
            }));
        }

        /// <summary>
        /// Entry for an attack whose hits ripple from slot to slot. It prepares state like
        /// onAllDamage but clears all onDLview flags, then releases only the first slot of the
        /// chain.
        /// </summary>
        public void onAllDelayDamage()
        {
            itemCheck();
            delayAttack = true;
            if (DamageCoroutine != null) { StopCoroutine(DamageCoroutine); isRunning = false; }
            mm.attackCount = 0;
            mm.clickSkip = false;
            Coroutine PAMP = StartCoroutine(onPlayerAttackMiniPanel());
            Debug.Log("bc.attSkill:" + bc.attSkill.name);
            Debug.Log("攻撃回数：" + damageList.member.Count);
            limitHitCounter = 0;
            // Only positive damage is added here. For example, entries 120 and -30 add 120, unlike
            // onAllDamage.
            for (int m = 0; m < damageList.member.Count; m++) {
                for (int n = 0; n < damageList.member[m].damageGroup[0].damage.Count; n++) {
                    if (damageList.member[m].damageGroup[0].damage[n] > 0) {
                        mm.resultData.totalDamage += damageList.member[m].damageGroup[0].damage[n];
                    }
                }
            }

            //================================================
            for (int m = 0; m < 6; m++) {
                // Clears every turn flag so no slot shows a hit before the queued action picks the
                // first slot.
                onDLview[m] = false;
            }
            // エフェクトリストでエフェクトを指定してない場合はリストボックスで決まった値を使う
            if (!mm.createListBox) effCon.effectID = mm.bc.attSkill.displayEffect[0];
            DamageCoroutine = StartCoroutine(WaitMethod(() => {
                // A skip cuts off sound that is still playing from the intro before the hits
                // begin.
                if (mm.clickSkip) sounds.StopSound();
                onView = true;
                int z = 0;
                for (int c = 0; c < damageList.member.Count; c++) {
                    Debug.Log("ターゲットチェック：範囲="+bc.attSkill.scope+" / 目標："+bc.cmdInputNow.targetNo);
                    // The chain starts at slot 3 when the skill's scope is 1 and the target index
                    // is above 2; otherwise it starts at slot 0.
                    if (bc.attSkill.scope == 1 && bc.cmdInputNow.targetNo > 2) {
                        z = 3;
                    }
                    for (int m = 0; m < damageList.member[c].damageGroup[0].hitSwitch.Count; m++) {
                        if (damageList.member[c].damageGroup[0].hitSwitch[m] > -1) {
                            onDLstart[m] = true;
                            Debug.Log("##[" + 0 + "] onDLstart[" + m + "]=" + onDLstart[m]);
                        }
                    }
                }
                Debug.Log("＃＃＃＃＃＃＃　演出開始！ 初番："+z);
                onDLview[z] = true;
                if (PAMP != null) StopCoroutine(PAMP);
                return;
            }));
        }
        /// <summary>
        /// Runs the action once after waitTime seconds of scaled game time.
        /// </summary>
        IEnumerator DelayMethod(float waitTime, System.Action action) {
            yield return new WaitForSeconds(waitTime);
            action();
        }
        /// <summary>
        /// Polls every frame until a skip or effectEnd, runs the action once and then releases
        /// isRunning; a second call while one is pending ends immediately without running its
        /// action.
        /// </summary>
        IEnumerator WaitMethod(System.Action action) {
            if (isRunning) yield break;
            isRunning = true;
            Debug.Log("effectEnd=" + effectEnd);
            while (true) {
                if (mm.clickSkip || effectEnd) {
                    action();
                    break;
                }
                yield return 0;
            }
            isRunning = false;
        }

        /// <summary>
        /// Slot m's immediate-path loop. Once onDMstart[m] is set, it walks the attacks in step
        /// with mm.attackCount. Each pass shows the hit, then waits for a key or a timer and sets
        /// chk. The next pass waits for the key to be released and marks onEnd[m] so Update can
        /// advance. When the index reaches the member count, it sets endDispFlg, pauses and returns
        /// to polling.
        /// </summary>
        IEnumerator showAllDamage(int m) {
            int zone = getZone(m);
            while (true) {
                bool chk = false;
                if (onDMstart[m]) {
                    while (mm.attackCount < damageList.member.Count) {
                        // chk keeps a slot from showing the same attack twice: after a hit it
                        // routes the next pass into the completion branch.
                        if (!chk && onEnd[m] == false) {
                            if (damageList.member[mm.attackCount].damageGroup[0].hitSwitch[m] > -1) {
                                // Staggers the slots by 10 ms per index, so slot 5 waits 0.05 s
                                // before its hit.
                                yield return new WaitForSeconds(m * 0.01f);
                                limitHitCount[m] = ++limitHitCounter;
                                Debug.Log(" リミットカウント：" + limitHitCount[m]);
                                Debug.Log("member[" + mm.attackCount + "].damageGroup[0].hitFlg[" + m + "]=" + damageList.member[mm.attackCount].damageGroup[0].hitSwitch[m]);
                                Debug.Log("ダメージ値：" + damageList.member[mm.attackCount].damageGroup[0].damage[m]);
                                //================================================
                                // 攻撃表示エフェクト
                                if (mm.bc.attSkill.displayTarget == 0) {
                                    Debug.Log("⇒[displayTarget０]");
                                    // エフェクトリストでエフェクトを指定してない場合はリストボックスで決まった値を使う
                                    if (!mm.createListBox) effCon.effectID = mm.bc.attSkill.displayEffect[0];
                                    if (mm.wait > mm.effectSkipTime) {
                                        effect = Instantiate(effCon.particles[effCon.effectID]);
                                        effect.transform.position = new Vector3(x[m] + 5000f, transform.position.y - 3f, -3f);//エフェクトの表示先
                                    }
                                }
                                //================================================
                                // ＳＥ系処理
                                if (mm.bc.attSkill.displayTarget == 3) {
                                    Debug.Log("⇒[displayTarget３]");
                                    // Plays at most one sound until mm.onlySound is cleared again,
                                    // and only for nonzero HP damage.
                                    if (!mm.onlySound && damageList.member[mm.attackCount].damageGroup[0].damage[m] != 0) {
                                        mm.onlySound = true;
                                        // SEはリストの0番目を優先的に使用
                                        if (mm.bc.attSkill.displaySound.Count > 0)
                                            sounds.PlaySound(string.Empty, "se/" + mm.bc.attSkill.displaySound[0], 0f);
                                    }
                                } else {
                                    // SEはリストの0番目を優先的に使用
                                    if (mm.bc.attSkill.displaySound.Count > 0 && (damageList.member[mm.attackCount].damageGroup[0].damage[m] != 0
                                        || (damageList.member[mm.attackCount].damageGroup[0].hitSwitch[m] & 4) != 0)) {
                                        // The skill's first sound plays when the list is non-empty
                                        // and the hit has nonzero HP damage or carries the buff
                                        // bit 4; otherwise a fixed fallback sound plays.
                                        sounds.PlaySound(string.Empty, "se/" + mm.bc.attSkill.displaySound[0], 0f);
                                    } else {
                                        sounds.PlaySound(string.Empty, "se/SE0102_knuckle_air06", 0f);
                                    }
                                }
                                //================================================
                                if (mm.attackCount == damageList.member.Count - 1) {
                                    mm.lastAttack2 = true;
                                    Debug.Log("最終攻撃(連撃用クリック待機)フラグ：" + mm.lastAttack2);
                                }
                                // cnt numbers the popups for this hit. With bits 1 and 2 both set,
                                // the HP popup gets 1 and the MP popup gets 2; with bit 2 alone,
                                // the MP popup gets 1.
                                int cnt = 0;
                                int hit = damageList.member[mm.attackCount].damageGroup[0].hitSwitch[m];
                                int hpDm = damageList.member[mm.attackCount].damageGroup[0].damage[m];
                                int mpDm = damageList.member[mm.attackCount].damageGroup[0].damageMP[m];
                                Buff buff = damageList.member[mm.attackCount].damageGroup[0].buffList[m];
                                Debug.Log("異常支援数：" + buff.data.Count);
                                for (int b = 0; b < buff.data.Count; b++) {
                                    Debug.Log("・異常支援内容[" + buff.data[b].id + "]：pow=" + buff.data[b].power + " / rem:" + buff.data[b].remain);
                                }
                                bool critical = false;
                                bool resisted = false;
                                bool blocked = false;
                                // hitSwitch is a bit set: 1 shows HP damage, 2 MP damage, 4 buffs,
                                // 8 critical, 32 resisted, 64 blocked. For example, 13 (1+4+8)
                                // gives a critical HP popup plus buffs and no MP popup.
                                if ((hit & 8) != 0) critical = true;
                                if ((hit & 32) != 0) resisted = true;
                                if ((hit & 64) != 0) blocked = true;
                                // 攻撃
                                if ((hit & 1) != 0) {
                                    Z[zone].transform.Find(string.Format("P{0:D2}", m)).GetComponent<MemberController>().onDamage(hit, hpDm, true, critical, resisted, blocked, ++cnt);
                                }
                                if ((hit & 2) != 0) {
                                    Z[zone].transform.Find(string.Format("P{0:D2}", m)).GetComponent<MemberController>().onDamage(hit, mpDm, false, critical, resisted, blocked, ++cnt);
                                }
                                // 異常値
                                if ((hit & 4) != 0) {
                                    Z[zone].transform.Find(string.Format("P{0:D2}", m)).GetComponent<MemberController>().onBuffs(hit, buff);
                                }
                                //================================================
                                // HPダメージ
                                if (hpDm > 0 || mpDm > 0) {
                                    // Positive damage shakes the unit block by 4 units on x and y;
                                    // negative damage runs a zero-amplitude shake. Either way the
                                    // face returns to -1 after the 0.4 s shake.
                                    GameObject.Find("unit" + m.ToString()).GetComponent<unitBlockControl>().startShake(0.4f, new Vector3(4f, 4f, 0), () => {
                                        GameObject.Find("unit" + m.ToString()).GetComponent<unitBlockControl>().SetFaceSwap(-1);
                                    });
                                } else if (hpDm < 0 || mpDm < 0) {
                                    GameObject.Find("unit" + m.ToString()).GetComponent<unitBlockControl>().startShake(0.4f, new Vector3(0f, 0f, 0f), () => {
                                        GameObject.Find("unit" + m.ToString()).GetComponent<unitBlockControl>().SetFaceSwap(-1);
                                    });
                                }
                                // After the popups, damageCulc receives the raw hit bits, HP and
                                // MP values and buffs. CalcLG(1, limitHitCount[m]) then feeds the
                                // limit gauge for this hit.
                                Z[zone].transform.Find(string.Format("P{0:D2}", m)).GetComponent<MemberController>().damageCulc(hit, hpDm, mpDm, buff);
                                //===========================================
                                // 相手側の演出
                                if (mobCon.damageList2.member.Count > 0) {
                                    // Mirrors the opposing side for the same attack index across
                                    // groups "G0"–"G2" and members "M00"–"M04". This requires
                                    // mobCon.damageList2 to hold at least mm.attackCount + 1
                                    // entries whenever it is non-empty.
                                    for (int n = 0; n < 3; n++) {
                                        for (int o = 0; o < 5; o++) {
                                            if (mobCon.damageList2.member[mm.attackCount].damageGroup[n].hitSwitch[o] > -1) {
                                                // 防御側に防御指示を送る
                                                int pCnt = 0;
                                                int Phit = mobCon.damageList2.member[mm.attackCount].damageGroup[n].hitSwitch[o];
                                                int PhpDm = mobCon.damageList2.member[mm.attackCount].damageGroup[n].damage[o];
                                                int PmpDm = mobCon.damageList2.member[mm.attackCount].damageGroup[n].damageMP[o];
                                                Buff Pbuff = mobCon.damageList2.member[mm.attackCount].damageGroup[n].buffList[o];
                                                // 攻撃
                                                if ((Phit & 1) != 0) {
                                                    // The opposing side reuses bits 1, 2 and 4 but
                                                    // always passes false for critical, resisted and
                                                    // blocked.
                                                    GameObject.Find("G" + n).transform.FindChild(string.Format("M{0:D2}", o)).GetComponent<unitController>().onDamage(Phit, PhpDm, true, false, false, false, ++pCnt);
                                                }
                                                if ((Phit & 2) != 0) {
                                                    GameObject.Find("G" + n).transform.FindChild(string.Format("M{0:D2}", o)).GetComponent<unitController>().onDamage(Phit, PmpDm, false, false, false, false, ++pCnt);
                                                }
                                                // 異常値
                                                if ((Phit & 4) != 0) {
                                                    GameObject.Find("G" + n).transform.FindChild(string.Format("M{0:D2}", o)).GetComponent<unitController>().onBuffs(Phit, Pbuff);
                                                }
                                                GameObject.Find("G" + n).transform.FindChild(string.Format("M{0:D2}", o)).GetComponent<unitController>().damageCulc(PhpDm, PmpDm, Pbuff);
                                            }
                                        }
                                    }
                                }
                                //===========================================
                                mm.bc.CalcLG(1, limitHitCount[m]);
                                Debug.Log("待ちタイプ mm.bc.attSkill.display=" + mm.bc.attSkill.display);
                                bool clickWaited = false;
                                // In click mode, display types 0 and 2 and the last attack wait
                                // for any key press; other display types fall through to the timed
                                // wait.
                                if (mm.click) {
                                    if (mm.bc.attSkill.display == 0 || mm.bc.attSkill.display == 2 || mm.attackCount == damageList.member.Count - 1) {
                                        Debug.Log("Click待ち");
                                        // Compares against the opposing list's length, not
                                        // damageList's.
                                        if (mm.attackCount == mobCon.damageList2.member.Count - 1) mm.lastAttack = true;
                                        while (!Input.anyKeyDown) {
                                            yield return 0;
                                        }
                                        chk = true;
                                        clickWaited = true;
                                    }
                                }
                                // Timed wait: display types 0 and 2 wait mm.wait seconds, others
                                // 0, which breaks after the first frame. A key press cuts it
                                // short. The slot then holds while deadlyFlag is set.
                                if (!clickWaited) {
                                    Debug.Log("時間待ち：待ち時間=" + (mm.bc.attSkill.display == 0 || mm.bc.attSkill.display == 2 ? mm.wait : 0f));
                                    float timer = 0;
                                    while (!Input.anyKeyDown) {
                                        timer += Time.deltaTime;
                                        if (timer > (mm.bc.attSkill.display == 0 || mm.bc.attSkill.display == 2 ? mm.wait : 0f)) break;
                                        yield return 0;
                                    }
                                    while (deadlyFlag) {
                                        Debug.Log("死亡演出終了待機中...　:" + m);
                                        yield return 0;
                                    }
                                    chk = true;
                                }
                            }
                        } else {
                            // Waiting for the key to be released keeps one press from satisfying
                            // the next attack's wait as well.
                            while (Input.anyKeyDown) {
                                yield return 0;
                            }
                            chk = false;
                            // Drops the start flag when there is no next attack or slot m is not
                            // hit in it; the inner loop still runs until the attack index reaches
                            // the member count.
                            if (mm.attackCount + 1 >= damageList.member.Count || damageList.member[mm.attackCount + 1].damageGroup[0].hitSwitch[m] == -1) {
                                onDMstart[m] = false;
                            }
                            // Tells Update this slot is done; the next attack starts once every
                            // hit slot reports done.
                            onEnd[m] = true;

                            mm.lastAttack = false;
                        }
                        yield return 0;
                    }
                    mm.bc.endDispFlg = true;
                    onDMstart[m] = false;
                    // Cool-down before polling resumes: mm.wait / 3 for display types 0 and 2,
                    // otherwise mm.wait × 0.2. For example, mm.wait = 0.6 gives 0.2 s or 0.12 s.
                    yield return new WaitForSeconds(mm.bc.attSkill.display == 0 || mm.bc.attSkill.display == 2 ? mm.wait / 3f : mm.wait * 0.2f);
                }
                yield return 0;
            }
        }
        /// <summary>
        /// Slot m's delayed-path loop. It shows a hit only while onDLview[m] is set, then passes
        /// the turn to slot m + 1. The slot that ends the chain re-arms the first slot for the next
        /// attack, and Update advances the attack index as in the immediate path.
        /// </summary>
        IEnumerator showAllDelayDamage(int m) {
            int zone = m > 2 ? 1 : 0;
            while (true) {
                bool chk = false;
                if (onDLstart[m]) {
                    Debug.Log("DLstart[" + m + "]=" + onDLstart[m]);
                    while (mm.attackCount < damageList.member.Count) {
                        Debug.Log("現在攻撃回数：" + mm.attackCount + "　予定攻撃回数：" + damageList.member.Count + " onDLview[" + m + "]：" + onDLview[m]);
                        if (onDLview[m] == false) {
                            Debug.Log("待機中：" + zone + "組" + m + "番");
                            yield return 0;
                        } else {
                            Debug.Log("待機終了!!　" + zone + "組　onEnd[" + m + "]：" + onEnd[m]);
                            // Every pass with the turn waits delayTime (0.1 s) first, which spaces
                            // out successive slots in the ripple.
                            yield return new WaitForSeconds(delayTime);
                            // The index is rechecked after the delay because Update can advance it
                            // during the wait.
                            if (!chk && onEnd[m] == false && mm.attackCount < damageList.member.Count) {
                                if (damageList.member[mm.attackCount].damageGroup[0].hitSwitch[m] > -1) {
                                    limitHitCount[m] = ++limitHitCounter;
                                    Debug.Log(" リミットカウント：" + limitHitCount[m]);
                                    Debug.Log("member[" + mm.attackCount + "].damageGroup[0].hitFlg[" + m + "]=" + damageList.member[mm.attackCount].damageGroup[0].hitSwitch[m]);
                                    Debug.Log("ダメージ値：" + damageList.member[mm.attackCount].damageGroup[0].damage[m]);
                                    // 防御表示切り替え
                                    if (damageList.member[mm.attackCount].damageGroup[0].damage[m] < 0) {
                                        GameObject.Find("unit" + m.ToString()).GetComponent<unitBlockControl>().SetFaceSwap(3);
                                    } else if (damageList.member[mm.attackCount].damageGroup[0].damage[m] > 0) {
                                        GameObject.Find("unit" + m.ToString()).GetComponent<unitBlockControl>().SetFaceSwap(2);
                                    }
                                    //================================================
                                    // 攻撃表示エフェクト
                                    // エフェクトリストでエフェクトを指定してない場合はリストボックスで決まった値を使う
                                    if (!mm.createListBox) effCon.effectID = mm.bc.attSkill.displayEffect[0];
                                    // One effect per slot hit at that slot's x offset, subject to
                                    // the same speed threshold as the immediate path.
                                    if (mm.wait > mm.effectSkipTime) {
                                        effect = Instantiate(effCon.particles[effCon.effectID]);
                                        effect.transform.position = new Vector3(x[m] + 5000f, transform.position.y - 3f, -3f);//エフェクトの表示先
                                    }
                                    // ＳＥはリストの0番目を優先的に使用
                                    if (mm.bc.attSkill.displaySound.Count > 0 && damageList.member[mm.attackCount].damageGroup[0].damage[m] != 0) {
                                        // Unlike the immediate path, buff-only hits (bit 4 with
                                        // zero HP damage) get the fallback sound.
                                        sounds.PlaySound(string.Empty, "se/" + mm.bc.attSkill.displaySound[0], 0f);
                                    } else {
                                        sounds.PlaySound(string.Empty, "se/SE0102_knuckle_air06", 0f);
                                    }
                                    //================================================
                                    int cnt = 0;
                                    int hit = damageList.member[mm.attackCount].damageGroup[0].hitSwitch[m];
                                    int hpDm = damageList.member[mm.attackCount].damageGroup[0].damage[m];
                                    int mpDm = damageList.member[mm.attackCount].damageGroup[0].damageMP[m];
                                    Buff buff = damageList.member[mm.attackCount].damageGroup[0].buffList[m];
                                    Debug.Log("異常支援数：" + buff.data.Count);
                                    for (int b = 0; b < buff.data.Count; b++) {
                                        Debug.Log("・異常支援内容[" + buff.data[b].id + "]：pow=" + buff.data[b].power + " / rem:" + buff.data[b].remain);
                                    }
                                    bool critical = false;
                                    bool resisted = false;
                                    bool blocked = false;
                                    if ((hit & 8) != 0) critical = true;
                                    if ((hit & 32) != 0) resisted = true;
                                    if ((hit & 64) != 0) blocked = true;
                                    // 攻撃
                                    if ((hit & 1) != 0) {
                                        Z[zone].transform.Find(string.Format("P{0:D2}", m)).GetComponent<MemberController>().onDamage(hit, hpDm, true, critical, resisted,blocked, ++cnt);
                                    }
                                    if ((hit & 2) != 0) {
                                        Z[zone].transform.Find(string.Format("P{0:D2}", m)).GetComponent<MemberController>().onDamage(hit, mpDm, false, critical, resisted, blocked, ++cnt);
                                    }
                                    // 異常値
                                    if ((hit & 4) != 0) {
                                        Z[zone].transform.Find(string.Format("P{0:D2}", m)).GetComponent<MemberController>().onBuffs(hit, buff);
                                    }
                                    //================================================
                                    // HPダメージ
                                    if (hpDm > 0 || mpDm > 0) {
                                        GameObject.Find("unit" + m.ToString()).GetComponent<unitBlockControl>().startShake(0.4f, new Vector3(4f, 4f, 0), () => {
                                            GameObject.Find("unit" + m.ToString()).GetComponent<unitBlockControl>().SetFaceSwap(-1);
                                        });
                                    } else if (hpDm < 0 || mpDm < 0) {
                                        GameObject.Find("unit" + m.ToString()).GetComponent<unitBlockControl>().startShake(0.4f, new Vector3(0f, 0f, 0f), () => {
                                            GameObject.Find("unit" + m.ToString()).GetComponent<unitBlockControl>().SetFaceSwap(-1);
                                        });
                                    }
                                    // Besides applying the result, the hit feeds CalcLG and sets
                                    // onDLview[m + 1] for slots 0–4, so the next slot starts after
                                    // its own 0.1 s delay; slot 5 passes nothing on.
                                    Z[zone].transform.Find(string.Format("P{0:D2}", m)).GetComponent<MemberController>().damageCulc(hit, hpDm, mpDm,buff);
                                    //===========================================
                                    mm.bc.CalcLG(1, limitHitCount[m]);
                                    //===========================================
                                    // 同時通信用　次のターゲットに演出指示を送る
                                    if (m + 1 < 6) onDLview[m + 1] = true;
                                    //===========================================================================
                                    if (mm.attackCount == damageList.member.Count - 1) {
                                        // 最終の場合は待機する
                                        mm.lastAttack = true;
                                        // The last attack always waits for a key press, whatever
                                        // mm.click is.
                                        while (!Input.anyKeyDown) {
                                            yield return 0;
                                        }
                                        chk = true;
                                    } else {
                                        // 攻撃全体の待機
                                        float timer = 0;
                                        // Other attacks wait up to mm.wait seconds or until a key
                                        // press, then hold while deadlyFlag is set.
                                        while (!Input.anyKeyDown) {
                                            timer += Time.deltaTime;
                                            if (timer > mm.wait) break;
                                            yield return 0;
                                        }
                                        while (deadlyFlag) {
                                            yield return 0;
                                        }
                                        chk = true;
                                    }
                                }
                            } else {
                                Debug.Log("今回の攻撃完了...　回数=" + mm.attackCount + " カウント－１："+(damageList.member.Count-1));
                                // Waits for key release so the press that ended this hit does not
                                // end the next one.
                                while (Input.anyKeyDown) {
                                    yield return 0;
                                }
                                chk = false;
                                onDLview[m] = false;
                                // Picks the slot that ends the chain and the slot that restarts
                                // it. For scope 1 with target 0–2, slot 2 restarts slot 0. For
                                // scope 1 with target 3–5, slot 5 restarts slot 3. For any other
                                // scope, slot 5 restarts slot 0.
                                int targ = 5;
                                int zone2 = 0;
                                if (bc.attSkill.scope == 1 && bc.cmdInputNow.targetNo < 3) {
                                    targ = 2;
                                }
                                if (bc.attSkill.scope == 1 && bc.cmdInputNow.targetNo > 2) {
                                    zone2 = 3;
                                }
                                Debug.Log("範囲："+bc.attSkill.scope+"目標："+bc.cmdInputNow.targetNo +(targ)+"/"+(zone2)+"["+m+"]");
                                if (m == targ) {
                                    onDLview[zone2] = true;
                                    Debug.Log("再始動<onDLview["+zone2+"]>："+onDLview[zone2]);
                                }
                                // The inner loop keeps running until the index reaches the member
                                // count; the slot waits on onDLview[m] for its next turn.
                                onDLstart[m] = false;
                                onEnd[m] = true;
                                mm.lastAttack = false;
                            }
                            // Pause between passes while this slot holds the turn.
                            yield return new WaitForSeconds(0.15f);
                        }
                    }
                    // Reached once the attack index reaches the member count; the slot then goes
                    // back to polling onDLstart.
                    mm.bc.endDispFlg = true;
                    onDLstart[m] = false;
                    yield return 0;
                }
                yield return 0;
            }
        }
    }
}
