/*
 * Drives the battle display for one monster group of up to five slots, whose children are named
 * M00 to M04, and handles hover highlighting and click targeting for that group. Start launches
 * two endless coroutines per slot that poll per-slot start flags. onGroupHit arms the immediate
 * path in showGroupDamage, and onGroupDelayHit arms the staggered path in showGroupDelayDamage,
 * where slots pass a turn token along in index order. Both paths read the shared damage list at
 * the menu's current attack index, play effects and sounds, pass values to each child's
 * unitController, and wait on input, timers and the controller's death, spawn and renewal flags.
 * Update removes flagged monsters once every slot is resolved.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using CoreSystem;
using System.Linq;
using UnityEngine.UI;


namespace BattleSystem
{
    /// <summary>
    /// One instance per monster group. groupNo selects both the party member in monsterParty and
    /// the damageGroup entry in every damage list, and five slots per group are assumed throughout.
    /// </summary>
    public class GroupSelecter : MonoBehaviour
    {
        /// <summary>
        /// Material put on every child renderer while the pointer hovers the group in selection
        /// mode; dMat restores the children on exit.
        /// </summary>
        public UnityEngine.Material pMat;
        public UnityEngine.Material dMat;
        /// <summary>
        /// Public, but Start overwrites it with the component found on the object named MainMenu.
        /// </summary>
        public mainmenu mm;

        /// <summary>
        /// Combined with a slot m as groupNo*5+m to address the flat per-unit arrays on the mob
        /// controller; e.g. group 2 slot 3 uses index 13.
        /// </summary>
        public int groupNo;//組番号
        /// <summary>
        /// Refreshed every frame in Update from the group's monsterData count; within this class it
        /// is read only in log messages.
        /// </summary>
        public int groupCount;//グループ内生存数

        MobController mobCon;
        PlayerController plyCon;
        EffectController effCon;
        GameObject particle;
        GameObject effect;
        GameObject effect2;
        SoundManager5 sounds;

        /// <summary>
        /// Handle of the delayed-hit start that onGroupDelayHit schedules, kept so that a repeated
        /// call can stop it before scheduling a new one.
        /// </summary>
        Coroutine DamageCoroutine;

        /// <summary>
        /// Per-slot triggers polled by showGroupDamage; a true entry makes that slot's coroutine
        /// play the current attack sequence.
        /// </summary>
        List<bool> onDMstart = new List<bool>() {false,false,false,false,false};
        /// <summary>
        /// Seconds a slot waits after receiving its turn in the delayed chain before its hit is
        /// shown.
        /// </summary>
        float delayTime = 0.1f;
        /// <summary>
        /// Per-slot triggers polled by showGroupDelayDamage, set by the callback that
        /// onGroupDelayHit schedules.
        /// </summary>
        List<bool> onDLstart = new List<bool>() { false, false, false, false, false };
        /// <summary>
        /// Turn tokens for the delayed chain. A slot shows its hit only while its entry is true,
        /// and after showing it passes the token to the next slot, so hits appear one slot after
        /// another.
        /// </summary>
        List<bool> onDLview = new List<bool>() { false, false, false, false, false };

        /// <summary>
        /// Public per-slot flags marking monsters for removal. No code here sets them to true, and
        /// Update clears all of them after a removal.
        /// </summary>
        public List<bool> deathFlags = new List<bool>() { false, false, false, false, false };

        /// <summary>
        /// Per-slot flags that must all be true before Update removes flagged monsters. Slots
        /// outside the living count and slots an attack skips are set true, and the hit entry
        /// points reset living slots to false.
        /// </summary>
        public List<bool> deathCheck = new List<bool>() { true, true, true, true, true };

        /// <summary>
        /// Child positions captured in Start; Update drops the entry of each slot whose death flag
        /// is set, so the list shrinks along with the group.
        /// </summary>
        public List<Vector3> oldPosition = new List<Vector3>() { new Vector3(), new Vector3(), new Vector3(), new Vector3(), new Vector3() };

        /*****************************/
        void Start()
        {
            // Controllers are looked up by object name once; if an object is missing, these
            // GetComponent calls fail, and every later method depends on the references.
            mobCon = GameObject.Find("MobController").GetComponent<MobController>();
            plyCon = GameObject.Find("PlayerController").GetComponent<PlayerController>();
            effCon = GameObject.Find("EffectController").GetComponent<EffectController>();
            mm = GameObject.Find("MainMenu").GetComponent<mainmenu>();
            sounds = GameObject.Find("SoundObjects").GetComponent<SoundManager5>();
            // Two coroutines per slot run for the lifetime of the component and sit idle until
            // their start flags are set.
            for (int n = 0; n < 5; n++)
            {
                StartCoroutine(showGroupDamage(n));
                StartCoroutine(showGroupDelayDamage(n));
                // Slot children must be named M00 to M04; the D2 format pads the index to two
                // digits.
                oldPosition[n] = gameObject.transform.Find(string.Format("M{0:D2}", n)).transform.position;

                Debug.Log(groupNo+"組"+n+"番－oldPosition="+oldPosition[n]);
            }
        }
        /// <summary>
        /// True when no entry is false, meaning every slot is resolved; an empty list would also
        /// give true.
        /// </summary>
        bool DeathCheckTrue()
        {
            return deathCheck.FindIndex(a => !a) == -1 ? true : false;
        }

        /// <summary>
        /// True when at least one slot is flagged for removal.
        /// </summary>
        bool DeathFlagsTrue()
        {
            return deathFlags.FindIndex(a => a == true) == -1 ? false : true;
        }

        // Update is called once per frame
        void Update()
        {
            groupCount = mobCon.monsterParty.member[groupNo].monsterData.Count;

            // Removal waits until every slot is resolved, so it does not run while any living slot
            // is still unresolved.
            if(DeathFlagsTrue() && DeathCheckTrue())
            {
                Debug.Log("[" + groupNo + "組] 死亡フラグリスト");
                for (int i = 0; i < deathFlags.Count;i++)
                {
                    Debug.Log("　⇒deathFlags[" + i + "]=" + deathFlags[i] + "   deathCheck[" + i + "] = " + deathCheck[i]);
                }
                Debug.Log("実体削除[" + groupNo + "組]：MobID=" + mobCon.monsterParty.member[groupNo].monsterData[0].id);
                // DelMonster receives the flags by slot index; its result goes into the first
                // annihilation entry and is compared with 1 below to detect a wiped-out group.
                mobCon.annihilation[0] = mobCon.monsterParty.DelMonster(groupNo, deathFlags);

                for (int i = 0; i < deathFlags.Count; i++)
                {
                    if(deathFlags[i])
                    {
                        Debug.Log("モンスター死亡状況[" + groupNo + "組" + i + "番]は削除されました。　　　：" + deathFlags[i]);
                    }
                }
                for (int i = 0; i < mobCon.monsterParty.member[groupNo].monsterData.Count; i++)
                {
                    Debug.Log("モンスター生存状況[" + groupNo + "組" + i + "番]：" + mobCon.monsterParty.member[groupNo].monsterData[i].status.hp.now);
                }

                // Walks from the last slot down so that removing an entry does not shift the
                // indices still to be visited; e.g. with slots 1 and 3 dead, index 3 goes first
                // and index 1 still points at its entry.
                for (int i = 4; i >= 0; i--)
                {
                    if (deathFlags[i])
                    {
                        oldPosition.Remove(oldPosition[i]);
                    }
                }

                // Damage list entries for the dead slots are deleted only outside test mode and
                // outside the collected-death pass that showGroupDamage runs for multi-hit skills.
                if (!mm.test && !mobCon.collectDeath)
                {
                    Debug.Log("[" + groupNo + "組]ダメージリスト削除");
                    mobCon.damageList2.DelDamageMonster(mm.attackCount, groupNo, deathFlags);
                }
                    

                if(mobCon.annihilation[0]==1)
                {
                    Debug.Log("　⇒" + groupNo + "組　+全滅!!+ (移動フラグ偽)");
                    // A wiped-out group stops taking part in group movement.
                    mobCon.moveGroup[groupNo] = false;                    
                }
                // The controller's renewal runs only after the party and the flag lists have been
                // updated above.
                mobCon.renewal(mobCon.monsterParty, -1, false);                
                // Fresh flags so the same deaths are not processed again next frame.
                deathFlags = new List<bool>() { false, false, false, false, false };
                // Only the surviving slots are reset to unresolved. Entries past the new count
                // were all true when this block was entered and stay true, so empty slots cannot
                // block the next check.
                for (int i = 0; i < mobCon.monsterParty.member[groupNo].monsterData.Count; i++)
                {
                    deathCheck[i] = false;
                }
                // Clearing deadlyFlag releases the coroutines that wait on it after a hit.
                mobCon.deadlyFlag = false;     

                for (int i = 0; i < mobCon.monsterParty.killedLog.Count; i++)
                {
                    Debug.Log(string.Format("討伐ログ[{0}] => ID:{1}: 数:{2}", i, mobCon.monsterParty.killedLog[i].id, mobCon.monsterParty.killedLog[i].count));
                }
                Debug.Log("#### End of subjugationAdd() ####");                
            }

            // While the damage view flag is up, each slot's trigger is recomputed from the current
            // attack: cleared when the slot's hit switch is 0 or more, set when it is -1. The
            // bounds check keeps attackCount and groupNo inside the damage list before it is
            // indexed.
            if(mobCon.onDMview)
            {
                for (var i = 0; i < 5; i++)
                {
                    if (mm.attackCount < mobCon.damageList2.member.Count && groupNo < mobCon.damageList2.member[mm.attackCount].damageGroup.Count)
                    {
                        if (mobCon.damageList2.member[mm.attackCount].damageGroup[groupNo].hitSwitch[i] > -1)
                        {
                            onDMstart[i] = false;
                        }
                        else
                        {
                            onDMstart[i] = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The highlight applies only outside battle and in monster selection mode; every child
        /// needs a Renderer.
        /// </summary>
        public void OnMouseEnter()
        {
            if (!mm.battling && mm.mobSelectMode)
            {
                foreach (Transform child in transform)
                {
                    child.GetComponent<Renderer>().material = pMat;
                }
            }
        }
        public void OnMouseExit()
        {
            if (!mm.battling && mm.mobSelectMode)
            {
                foreach (Transform child in transform)
                {
                    child.GetComponent<Renderer>().material = dMat;
                }
            }
        }
        /// <summary>
        /// Outside battle, a click targets this group if its party entry id is not -1; unlike the
        /// hover methods, this does not check selection mode.
        /// </summary>
        public void OnMouseUp()
        {
            if (!mm.battling && (mobCon.monsterParty.member[groupNo].id!=-1))
            {
                mobCon.selectTarget(groupNo);
            }
        }

        //全体攻撃受け
        public void onGroupHit()
        {
            // Entry point for an immediate group hit; it sets the slot triggers that
            // showGroupDamage polls.
            mobCon.delayAttack = false;
            // All five slots start resolved, then the living ones are reset to unresolved, so
            // slots past the monster count never hold up Update; e.g. with three monsters, slots 3
            // and 4 stay true.
            for (int i = 0; i < 5;i++)
            {
                deathCheck[i] = true;
            }
            for (int i = 0; i < mobCon.monsterParty.member[groupNo].monsterData.Count; i++)
            {
                deathCheck[i] = false;
            }
            // Reset so that the once-per-attack sound in showGroupDamage can play again.
            mm.onlySound = false;
            //攻撃側が１体の場合
            if (!mm.createListBox)
                effCon.effectID = mm.bc.attSkill.displayEffect[0];
            //攻撃側が複数体の場合
            if (!mm.createListBox)
                effCon.effectID = mm.bc.attSkill.displayEffect[0];

            // Each queued attack is scanned; the effect and sound choices depend on the skill's
            // displayTarget.
            for (int j = 0; j < mobCon.damageList2.member.Count; j++)
            {
                if (!mm.createListBox)
                    effCon.effectID = mm.bc.attSkill.displayEffect[0];

                // displayTarget 1 gives one effect per attack over this group, shown only if some
                // slot of the group is hit by that attack. Every effect position in this class
                // adds 5000 to x.
                if (mm.bc.attSkill.displayTarget == 1 && mobCon.damageList2.member[j].damageGroup[groupNo].hitSwitch.FindIndex(b => b > -1) != -1)
                {
                    // Effects are skipped when the menu's wait is not above effectSkipTime; the
                    // sound still plays.
                    if (mm.wait > mm.effectSkipTime)
                    {
                        effect = Instantiate(effCon.particles[effCon.effectID]) as GameObject;
                        effect.transform.position = new Vector3(transform.position.x + 5000f, transform.position.y + 3, transform.position.z);
                    }
                    if (mm.bc.attSkill.displaySound.Count > 0)
                    {
                        sounds.PlaySound(string.Empty, "se/" + mm.bc.attSkill.displaySound[0], 0f);
                    }
                }
                //全体攻撃(被害側一箇所集中型)
                if (mm.bc.attSkill.displayTarget == 2 && !mobCon.allAttack)
                {
                    if (mm.wait > mm.effectSkipTime)
                    {
                        effect = Instantiate(effCon.particles[effCon.effectID]) as GameObject;
                        // A fixed world point is used here instead of the group position.
                        effect.transform.position = new Vector3(5000f,0,-0.5f);
                    }

                    if (mm.bc.attSkill.displaySound.Count > 0)
                    {
                        sounds.PlaySound(string.Empty, "se/"+ mm.bc.attSkill.displaySound[0], 0f);
                    }
                    // Setting allAttack on the shared controller stops other groups, and later
                    // attacks in this loop, from repeating the displayTarget 2 effect until
                    // showGroupDamage resets it at the end of the sequence.
                    mobCon.allAttack = true;
                }
                //被害
                
                Debug.Log("攻撃側："+ mm.bc.cmdInputNow.attackNo+" /防御側："+ mm.bc.cmdInputNow.targetNo+ "組" 
                    + mm.bc.cmdInputNow.indexNo[1] + "番");
                // Any slot hit by any queued attack gets its trigger set, which starts that slot's
                // showGroupDamage sequence on its next poll.
                for (int i = 0; i < 5; i++)
                {
                    Debug.Log("mobCon.damageList2.member["+j+"].damageGroup[" + groupNo + "].hitSwitch[" + i + "]=" + mobCon.damageList2.member[j].damageGroup[groupNo].hitSwitch[i]);
                    
                    if (mobCon.damageList2.member[j].damageGroup[groupNo].hitSwitch[i] > -1)
                    {                       
                        onDMstart[i] = true;                        
                        Debug.Log("##グループアタックコルーチンスタート[" + groupNo + "組] onDMstart[" + i + "]=" + onDMstart[i]);
                    }
                }
            }
        }
        //ディレイ攻撃受け
        public void onGroupDelayHit()
        {
            // Entry point for a delayed group hit. Unlike onGroupHit, deathCheck is reset only for
            // living slots, and the other entries keep their earlier values.
            mobCon.delayAttack = true;
            for (int i = 0; i < mobCon.monsterParty.member[groupNo].monsterData.Count; i++)
            {
                deathCheck[i] = false;
            }
            // All turn tokens are withdrawn so no slot shows a hit before the scheduled start
            // gives out the first token.
            for (int i = 0; i < onDLview.Count; i++)
            {
                onDLview[i] = false;
            }
            //攻撃側が１体の場合
            if (!mm.createListBox)
                effCon.effectID = mm.bc.attSkill.displayEffect[0];

            // For scope 2, groups start one after another, half a second apart per group index;
            // e.g. group 0 starts at once and group 2 after 1 second. Any other scope starts
            // without delay.
            float waitTime = mm.bc.attSkill.scope == 2 ? 0.5f * groupNo : 0f;
            // An earlier start that is still pending is cancelled so only the latest schedule
            // runs.
            if (DamageCoroutine!=null)
            {
                StopCoroutine(DamageCoroutine);
            }
            // After the wait, every slot hit by any queued attack is triggered and the token goes
            // to slot 0, which begins the slot-by-slot chain in showGroupDelayDamage.
            DamageCoroutine = StartCoroutine(DelayMethod(waitTime, ()=>
            {
                Debug.Log("攻撃側：" + mm.bc.cmdInputNow.attackNo + " /防御側：" + mm.bc.cmdInputNow.targetNo + "組"
                    + mm.bc.cmdInputNow.indexNo[1] + "番");
                for (int j = 0; j < mobCon.damageList2.member.Count; j++)
                {
                    //被害
                    for (int i = 0; i < 5; i++)
                    {
                        Debug.Log("mobCon.damageList2.member[" + j + "].damageGroup[" + groupNo + "].hitSwitch[" + i + "]=" + mobCon.damageList2.member[j].damageGroup[groupNo].hitSwitch[i]);
                        if (mobCon.damageList2.member[j].damageGroup[groupNo].hitSwitch[i] > -1)
                        {
                            onDLstart[i] = true;
                            Debug.Log("##グループディレイアタックコルーチンスタート[" + groupNo + "組] onDLstart[" + i + "]=" + onDLstart[i]);
                        }
                    }
                }
                onDLview[0] = true;
            }));
            
        }

        public void dropCallBack(string drop, ItemDataSet item)
        {
        }

        /// <summary>
        /// Runs the action once after waitTime seconds of scaled time; stopping the coroutine
        /// before then drops the action.
        /// </summary>
        IEnumerator DelayMethod(float waitTime, Action action)
        {
            yield return new WaitForSeconds(waitTime);
            action();
        }

        /// <summary>
        /// Per-slot loop for immediate hits, where m is the slot index 0 to 4. It polls
        /// onDMstart[m] every frame and, once set, follows mm.attackCount through the damage list,
        /// alternating a show phase and a release phase through chk. This coroutine never advances
        /// attackCount, so the loop depends on the counter being moved elsewhere.
        /// </summary>
        IEnumerator showGroupDamage(int m)
        {            
            while (true)
            {
                // false means the current attack has not been shown for this slot yet; true means
                // it has, and the release phase comes next.
                bool chk=false;

                //ダメージ演出開始
                if (onDMstart[m])
                {
                    mm.deadWait = 0;
                    // With more than one queued attack, the shared delayAttack flag is set again,
                    // replacing the false that onGroupHit set.
                    if (mobCon.damageList2.member.Count > 1)
                        mobCon.delayAttack = true;
                    //ダメージループ
                    while (mm.attackCount < mobCon.damageList2.member.Count)
                    {
                        // The show phase runs only while this slot's flat onEnd entry is clear;
                        // once onEnd is set, every pass goes to the release branch.
                        if (!chk && !mobCon.onEnd[groupNo*5+m])
                        {
                            // Slots the current attack does not target count as resolved, so they
                            // do not block the removal check in Update.
                            for (int i = 0; i < 5; i++)
                            {
                                //攻撃ヒットスイッチ[-1]はターゲット外のため反応しないよう
                                if (mobCon.damageList2.member[mm.attackCount].damageGroup[groupNo].hitSwitch[i] == -1)
                                {
                                    deathCheck[i] = true;
                                    Debug.Log("[" + groupNo + "組" + m + "番][" + mm.attackCount + "]ノンターゲットユニット[" + i + "] = " + deathCheck[i]);
                                }
                            }

                            if (mobCon.damageList2.member[mm.attackCount].damageGroup[groupNo].hitSwitch[m] > -1)
                            {
                                // A small stagger by flat slot index, so slots acting in the same
                                // frame take hit numbers in a fixed order; e.g. group 1 slot 2
                                // waits 7 ms.
                                yield return new WaitForSeconds((groupNo * 5 + m) * 0.001f);
                                // The shared counter is pre-incremented, so hits are numbered from
                                // 1 in the order slots reach this line; the number is stored per
                                // flat slot for CalcLG below.
                                mobCon.limitHitCount[groupNo * 5 + m] = ++mobCon.limitHitCounter;
                                Debug.Log(" リミットカウント：" + mobCon.limitHitCount[groupNo * 5 + m]);
                                Debug.Log("member[" + mm.attackCount + "].damageGroup[" + groupNo + "].hitFlg[" + m + "]=" + mobCon.damageList2.member[mm.attackCount].damageGroup[groupNo].hitSwitch[m]);
                                Debug.Log("ダメージ値：" + mobCon.damageList2.member[mm.attackCount].damageGroup[groupNo].damage[m]);

                                //敵味方攻撃限定(被攻撃側対象なし)
                                if (mm.bc.attSkill.displayTarget == 0 || mm.bc.attSkill.displayTarget == 3)
                                {
                                    //攻撃側が１体の場合
                                    if (!mm.createListBox)
                                        effCon.effectID = mm.bc.attSkill.displayEffect[0];

                                    // displayTarget 0 and 3 place one effect per hit slot, at the
                                    // child's position raised by 2.
                                    if (mm.wait > mm.effectSkipTime)
                                    {
                                        Vector3 vec = gameObject.transform.Find(String.Format("M{0:D2}", m)).position;
                                        effect = Instantiate(effCon.particles[effCon.effectID]) as GameObject;
                                        effect.transform.position = new Vector3(vec.x + 5000f, vec.y + 2, vec.z);
                                    }
                                    if (mm.bc.attSkill.displayTarget == 0)
                                    {
                                        if (mm.bc.attSkill.displaySound.Count > 0)
                                        {
                                            // The skill sound plays when the hit does damage or
                                            // carries the Buff bit; otherwise, or when the skill
                                            // has no sound, the fixed fallback sound plays.
                                            if (mobCon.damageList2.member[mm.attackCount].damageGroup[groupNo].damage[m]!=0
                                                || (mobCon.damageList2.member[mm.attackCount].damageGroup[groupNo].hitSwitch[m] & (int)DamageSwitch.Buff) != 0)
                                                sounds.PlaySound(string.Empty, "se/" + mm.bc.attSkill.displaySound[0], 0f);
                                            else
                                                sounds.PlaySound(string.Empty, "se/SE0102_knuckle_air06", 0f);

                                        }
                                        else
                                        {
                                            sounds.PlaySound(string.Empty, "se/SE0102_knuckle_air06", 0f);
                                        }
                                    }
                                }
                                // displayTarget 3 plays its sound once per attack sequence: the
                                // first damaging hit sets onlySound, and onGroupHit clears it.
                                if (mm.bc.attSkill.displayTarget == 3 && !mm.onlySound && mobCon.damageList2.member[mm.attackCount].damageGroup[groupNo].damage[m] != 0)
                                {
                                    mm.onlySound = true;
                                    if (mm.bc.attSkill.displaySound.Count > 0)
                                    {
                                        sounds.PlaySound(string.Empty, "se/" + mm.bc.attSkill.displaySound[0], 0f);
                                    }
                                }

                                //被害
                                Debug.Log(" ⇒被害者： " + groupNo + "組" + m + "番へ　" + mm.attackCount + "回目の攻撃");
                                
                                // lastAttack2 marks the final queued attack before the hit is
                                // shown; lastAttack is set later, after the player side has been
                                // handled.
                                if (mm.attackCount == mobCon.damageList2.member.Count-1)
                                {
                                    mm.lastAttack2 = true;
                                    Debug.Log("最終攻撃(連撃用クリック待機)フラグ：" + mm.lastAttack2);
                                }
                                // Counts the popups for this hit, so a second onDamage call, for
                                // MP after HP, receives 2.
                                int count=0;
                                //モンスター被ダメージ
                                #region 相手ダメージ計算
                                int hit = mobCon.damageList2.member[mm.attackCount].damageGroup[groupNo].hitSwitch[m];
                                int hpDm = mobCon.damageList2.member[mm.attackCount].damageGroup[groupNo].damage[m];
                                int mpDm = mobCon.damageList2.member[mm.attackCount].damageGroup[groupNo].damageMP[m];
                                Buff buff = mobCon.damageList2.member[mm.attackCount].damageGroup[groupNo].buffList[m];

                                // The hit switch is a bit mask: separate DamageSwitch bits choose
                                // critical, reflect and block display, and whether HP, MP or buff
                                // results are shown.
                                bool cr = false, re = false, bl = false;
                                if ((hit & (int)DamageSwitch.Critical) != 0) { cr = true; }
                                if ((hit & (int)DamageSwitch.Reflect) != 0) { re = true; }
                                if ((hit & (int)DamageSwitch.Block) != 0) { bl = true; }

                                if ((hit & (int)DamageSwitch.Hp) != 0)
                                    gameObject.transform.Find(string.Format("M{0:D2}", m)).GetComponent<unitController>().onDamage(hit, hpDm, true, cr, re, bl, ++count);

                                if ((hit & (int)DamageSwitch.Mp) != 0)
                                    gameObject.transform.Find(string.Format("M{0:D2}", m)).GetComponent<unitController>().onDamage(hit, mpDm, false, cr, re, bl, ++count);

                                if ((hit & (int)DamageSwitch.Buff) != 0)
                                    gameObject.transform.Find(string.Format("M{0:D2}", m)).GetComponent<unitController>().onBuffs(hit, buff);

                                // The shake runs for every hit regardless of bits; the values go
                                // to damageCulc only after the pause below.
                                gameObject.transform.Find(string.Format("M{0:D2}", m)).GetComponent<unitController>().unitShaker(hpDm, mpDm);

                                // The pause is 0.5 or 0.25 times waitTimePar, the longer one for
                                // display modes 0 and 2; e.g. if waitTimePar returns 2, mode 0
                                // waits 1 second.
                                yield return new WaitForSeconds(mm.bc.attSkill.display == 0 || mm.bc.attSkill.display == 2 ? 0.5f * mm.waitTimePar() : 0.25f * mm.waitTimePar());

                                gameObject.transform.Find(string.Format("M{0:D2}", m)).GetComponent<unitController>().damageCulc(hpDm, mpDm, buff);
                                #endregion
                                Debug.Log(" ⇒["+ groupNo + "組" + m + "番]残りＨＰ=" + mobCon.monsterParty.member[groupNo].monsterData[m].status.hp.now);
                                Debug.Log(" ⇒[" + groupNo + "組" + m + "番]残りＭＰ=" + mobCon.monsterParty.member[groupNo].monsterData[m].status.mp.now);
                                Debug.Log("現在攻撃回数："+mm.attackCount+"/攻撃予定回数"+(mobCon.damageList2.member.Count-1));
                                Debug.Log("　⇒deathFlags.Contains(true)=" + deathFlags.Contains(true) + " /DeathCheckTrue()=" + DeathCheckTrue());

                                //プレイヤーダメージ
                                #region 味方ダメージ処理
                                if ((plyCon.damageList.member.Count > 0))
                                {
                                    // Six party slots are read from the player damage list at the
                                    // same attack index; the objects P00 to P05 and blocks unit0
                                    // to unit5 must exist.
                                    for (int h = 0; h < 6; h++)
                                    {
                                        if (plyCon.damageList.member[mm.attackCount].damageGroup[0].hitSwitch[h] > -1)
                                        {

                                            Debug.Log("自軍ダメージ[" + h + "]：" + plyCon.damageList.member[mm.attackCount].damageGroup[0].hitSwitch[h]);

                                            int Pcount = 0;
                                            int Phit = plyCon.damageList.member[mm.attackCount].damageGroup[0].hitSwitch[h];
                                            int PhpDm = plyCon.damageList.member[mm.attackCount].damageGroup[0].damage[h];
                                            int PmpDm = plyCon.damageList.member[mm.attackCount].damageGroup[0].damageMP[h];
                                            Buff Pbuff = plyCon.damageList.member[mm.attackCount].damageGroup[0].buffList[h];

                                            Debug.Log("PhpDm = " + PhpDm + "  PmpDm=" + PmpDm + "[" + String.Format("P{0:D2}", h) + "][memberStatus_Panel/unit" + h.ToString() + "]");

                                            if ((Phit & (int)DamageSwitch.Hp) != 0)
                                                GameObject.Find(String.Format("P{0:D2}", h)).GetComponent<MemberController>().onDamage(Phit, PhpDm, true, false, false, false, ++Pcount);

                                            if ((Phit & (int)DamageSwitch.Mp) != 0)
                                                GameObject.Find(String.Format("P{0:D2}", h)).GetComponent<MemberController>().onDamage(Phit, PmpDm, false, false, false, false, ++Pcount);

                                            if ((Phit & (int)DamageSwitch.Buff) != 0)
                                                GameObject.Find(String.Format("P{0:D2}", h)).GetComponent<MemberController>().onBuffs(Phit, Pbuff);

                                            unitBlockControl unit = GameObject.Find("unit" + h.ToString()).GetComponent<unitBlockControl>();

                                            // Positive values swap in the HEAL face and a shake,
                                            // negative ones the DAMAGE face with a zero shake
                                            // vector; either way the shake callback restores the
                                            // NORMAL face. When both values are zero, the face
                                            // stays as it is.
                                            if (PhpDm > 0 || PmpDm > 0)
                                            {
                                                unit.SetFaceSwap((int)FaceSpriteNumber.HEAL);
                                                unit.startShake(0.4f, new Vector3(4f, 4f, 0f), () => { unit.SetFaceSwap((int)FaceSpriteNumber.NORMAL); });
                                            }
                                            else if (PhpDm < 0 || PmpDm < 0)
                                            {
                                                unit.SetFaceSwap((int)FaceSpriteNumber.DAMAGE);
                                                unit.startShake(0.4f, new Vector3(0f, 0f, 0f), () => { unit.SetFaceSwap((int)FaceSpriteNumber.NORMAL); });

                                            }
                                            
                                            GameObject.Find(String.Format("P{0:D2}", h)).GetComponent<MemberController>().damageCulc(Phit, PhpDm, PmpDm, Pbuff);

                                        }
                                    }
                                }
                                #endregion                                

                                // lastAttack is raised on the final attack only after both sides
                                // have been shown.
                                if (mm.attackCount == mobCon.damageList2.member.Count - 1)
                                {
                                    mm.lastAttack = true;
                                    Debug.Log("最終攻撃(死亡一括処理用待機)フラグ：" + mm.lastAttack);
                                }
                                               
                                gameObject.transform.Find(string.Format("M{0:D2}", m)).GetComponent<unitController>().deadInit();
                                // CalcLG receives the hit number assigned to this slot above.
                                mm.bc.CalcLG(0, mobCon.limitHitCount[groupNo * 5 + m]);
                                Debug.Log("[" + groupNo + "組" + m + "番]待ちタイプ mm.bc.attSkill.display=" + mm.bc.attSkill.display);

                                // With click mode on, a key press is required for display modes 0
                                // and 2 and for the final attack; all other cases use the timed
                                // wait.
                                if (mm.click && ((mm.bc.attSkill.display == 0 || mm.bc.attSkill.display == 2 || mm.attackCount == mobCon.damageList2.member.Count - 1)))
                                {
                                    Debug.Log("[" + groupNo + "組" + m + "番]Click待ち");
                                    // Input.anyKeyDown is true only in the frame a key or button
                                    // goes down, so this waits for a fresh press; yield return 0
                                    // resumes on the next frame.
                                    while (!Input.anyKeyDown)
                                    {
                                        yield return 0;
                                    }

                                    // 死亡演出、マップ生成が終わるまで一応まつ(２重クリック阻止)
                                    while (mobCon.deadlyFlag || mobCon.spawnFlag || mobCon.renewalNow)
                                    {
                                        Debug.Log("１　[" + groupNo + "組" + m + "番]死亡演出終了待機中...　" + String.Format("[deadlyFlag={0} spawnFlag={1} renewalNow={2}]", mobCon.deadlyFlag, mobCon.spawnFlag, mobCon.renewalNow));
                                        yield return 0;
                                    }

                                    // Marks the attack as shown so the next pass goes to the
                                    // release branch.
                                    chk = true;
                                    
                                }
                                else
                                {
                                    Debug.Log("[" + groupNo + "組" + m + "番] 時間待ち：待ち時間=" + (mm.bc.attSkill.display == 0 || mm.bc.attSkill.display == 2 ? mm.wait : 0f) );
                                    // Timed wait of mm.wait seconds for display modes 0 and 2.
                                    // Otherwise the limit is 0, which the first frame time already
                                    // exceeds, so the loop breaks without yielding. A key press
                                    // also ends it early.
                                    float timer = 0;
                                    while (!Input.anyKeyDown)
                                    {
                                        timer += Time.deltaTime;
                                        if (timer > (mm.bc.attSkill.display == 0 || mm.bc.attSkill.display == 2 ? mm.wait : 0f))
                                        {
                                            break;
                                        }
                                        Debug.Log("[" + groupNo + "組" + m + "番]時間待機中...=" + timer);
                                        yield return 0;
                                    }
                                    // 死亡演出、マップ生成が終わるまで一応まつ(２重クリック阻止)
                                    while (mobCon.deadlyFlag || mobCon.spawnFlag || mobCon.renewalNow)
                                    {
                                        Debug.Log("２ [" + groupNo + "組" + m + "番]死亡演出終了待機中..." + String.Format("[deadlyFlag={0} spawnFlag={1} renewalNow={2}]", mobCon.deadlyFlag, mobCon.spawnFlag, mobCon.renewalNow));
                                        yield return 0;
                                    }
                                    chk = true;
                                }
                            }
                        }
                        else
                        {
                            // The release phase first waits out any frame in which a key press is
                            // still reported, so one press is not counted twice.
                            while (Input.anyKeyDown)
                            {
                                yield return 0;
                            }
                            chk = false;

                            // The trigger stays on only if a next attack exists and hits this
                            // slot. onEnd is set either way, so the slot skips the show phase
                            // until the entry is cleared; nothing in this class clears it.
                            if (mm.attackCount + 1 >= mobCon.damageList2.member.Count || mobCon.damageList2.member[mm.attackCount + 1].damageGroup[groupNo].hitSwitch[m] == -1)                                                         
                            {
                                onDMstart[m] = false;
                            }
                            mobCon.onEnd[groupNo * 5 + m] = true;                            
                        }
                        yield return 0;
                    }

                    Debug.Log("一括死亡処理 mm.bc.attSkill.hit=" + mm.bc.attSkill.hit+ "  mm.bc.attSkill.display=" + mm.bc.attSkill.display + " mobCon.collectFlags.FindIndex(a => a == true)=" + mobCon.collectFlags.FindIndex(a=>a==true));
                    // Collected-death pass: it runs only when a death is pending, the skill hits
                    // more than once and display is above 0. collectDeath suspends the damage list
                    // deletion in Update while the slot waits for the death, spawn and renewal
                    // flags and every collectFlags entry to clear.
                    if (mobCon.deadlyFlag &&  (1 < mm.bc.attSkill.hit) && (0 < mm.bc.attSkill.display))
                    {                        
                        mobCon.collectDeath = true;                        
                        while (mobCon.deadlyFlag || mobCon.spawnFlag || mobCon.renewalNow || mobCon.collectFlags.FindIndex(a => a == true) != -1)
                        {
                            string chkStr = "Check=";
                            for (int i = 0; i < deathCheck.Count; i++)
                            {
                                chkStr += "[" + i + "]" + deathCheck[i] + "  ";
                            }

                            Debug.Log("[" + groupNo + "組" + m + "番]死亡演出終了待機中..."
                                + String.Format("[deadlyFlag={0} spawnFlag={1} renewalNow={2}　collectFlags={3}( {4})]"
                                , mobCon.deadlyFlag, mobCon.spawnFlag, mobCon.renewalNow, mobCon.collectFlags.FindIndex(a => a == true)==-1?false:true,chkStr));
                            yield return 0;
                        }
                    }
                    


                    Debug.Log("[" + groupNo + "組" + m + "番]次の行動者へ移行");
                    //全体攻撃終了後
                    mm.bc.endDispFlg = true;
                    // Each slot that ran the sequence resets these shared flags, so the resets
                    // repeat once per slot.
                    onDMstart[m] = false;
                    mobCon.allAttack = false;
                    mm.lastAttack = false;
                    mm.lastAttack2 = false;
                    mobCon.collectDeath = false;
                    // Cooldown before polling again: a third of mm.wait for display modes 0 and 2,
                    // otherwise a fifth; e.g. mm.wait 1.5 gives 0.5 or 0.3 seconds.
                    yield return new WaitForSeconds(mm.bc.attSkill.display == 0 || mm.bc.attSkill.display == 2 ? mm.wait / 3 : mm.wait * 0.2f);
                }
                yield return 0;
            }
        }

        /// <summary>
        /// Per-slot loop for delayed hits. Within a group, slots take turns through onDLview: slot
        /// m shows its hit for the current attack and then passes the token to m + 1, and the last
        /// living slot passes it back to slot 0 for the next attack.
        /// </summary>
        IEnumerator showGroupDelayDamage(int m)
        {
            while (true)
            {
                bool chk = false;
                //ダメージ演出開始
                if (onDLstart[m])
                {
                    mm.deadWait =  0;
                    // Hit numbering restarts at 1 for each delayed sequence; each triggered slot
                    // resets the shared counter when it starts.
                    mobCon.limitHitCounter = 0;

                    //攻撃回数回培ループ
                    while (mm.attackCount < mobCon.damageList2.member.Count)
                    {
                        // Untargeted slots are marked resolved on every pass, including passes
                        // that only wait for the token.
                        for (int i = 0; i < 5; i++)
                        {
                            //攻撃ヒットスイッチ[-1]はターゲット外のため反応しないよう
                            if (mobCon.damageList2.member[mm.attackCount].damageGroup[groupNo].hitSwitch[i] == -1)
                            {
                                deathCheck[i] = true;
                                Debug.Log("[" + groupNo + "組" + m + "番]ノンターゲットユニット[" + i + "] = " + deathCheck[i]);
                            }
                        }
                        // Without the token, the slot waits a frame and checks again.
                        if (!onDLview[m])
                        {
                            yield return 0;
                        }
                        else
                        {
                            Debug.Log("待機終了!!　" + groupNo + "組　onDLview[" + m + "]：" + mobCon.onEnd[groupNo * 5 + m]);
                            // The token is passed before the previous slot's own wait, so
                            // neighbouring slots show about delayTime apart; e.g. five hit slots
                            // appear over roughly 0.4 seconds plus frame time.
                            yield return new WaitForSeconds(delayTime);
                            // attackCount is checked again here because it may have moved during
                            // the wait.
                            if (!chk && !mobCon.onEnd[groupNo * 5 + m] && (mm.attackCount < mobCon.damageList2.member.Count))
                            {
                                //被害表示ループ
                                Debug.Log("mobCon.damageList2.member[" + mm.attackCount + "].damageGroup[" + groupNo + "].hitSwitch[" + m + "]=" + mobCon.damageList2.member[mm.attackCount].damageGroup[groupNo].hitSwitch[m]);
                                if (mobCon.damageList2.member[mm.attackCount].damageGroup[groupNo].hitSwitch[m] > -1)
                                {
                                    // Unlike the immediate path there is no stagger; the hit
                                    // number comes from the shared counter reset at the start of
                                    // this sequence.
                                    mobCon.limitHitCount[groupNo * 5 + m] = ++mobCon.limitHitCounter;
                                    Debug.Log(" リミットカウント：" + mobCon.limitHitCount[groupNo * 5 + m]);
                                    Debug.Log("[" + groupNo + "組" + m + "番] 現在攻撃回数=" + mm.attackCount + " / 予定攻撃回数=" + mobCon.damageList2.member.Count);
                                    Debug.Log("ダメージ値：" + mobCon.damageList2.member[mm.attackCount].damageGroup[groupNo].damage[m]);
                                    //攻撃側が１体の場合
                                    if (!mm.createListBox)
                                        effCon.effectID = mm.bc.attSkill.displayEffect[0];


                                    if (mm.wait > mm.effectSkipTime)
                                    {
                                        Vector3 vec = gameObject.transform.Find(String.Format("M{0:D2}", m)).position;
                                        effect = Instantiate(effCon.particles[effCon.effectID]) as GameObject;
                                        effect.transform.position = new Vector3(vec.x + 5000f, vec.y + 2, vec.z);
                                    }
                                    if (mm.bc.attSkill.displaySound.Count > 0)
                                    {
                                        if (mobCon.damageList2.member[mm.attackCount].damageGroup[groupNo].damage[m] != 0
                                                || (mobCon.damageList2.member[mm.attackCount].damageGroup[groupNo].hitSwitch[m] & (int)DamageSwitch.Buff) != 0)
                                            sounds.PlaySound(string.Empty, "se/" + mm.bc.attSkill.displaySound[0], 0f);
                                        else
                                            sounds.PlaySound(string.Empty, "se/SE0102_knuckle_air06", 0f);
                                    }
                                    else
                                    {
                                        sounds.PlaySound(string.Empty, "se/SE0102_knuckle_air06", 0f);
                                    }
                                    
                                    //被害
                                    Debug.Log(" ⇒被害者： " + groupNo + "組" + m + "番　" + mm.attackCount + "回目の攻撃");
                                    
                                    // Only lastAttack is set on this path, not lastAttack2.
                                    if (mm.attackCount == mobCon.damageList2.member.Count - 1)
                                    {
                                        mm.lastAttack = true;                                         
                                    }
                                    int count = 0;


                                    #region 相手ダメージ計算
                                    //モンスター被ダメージ
                                    int hit = mobCon.damageList2.member[mm.attackCount].damageGroup[groupNo].hitSwitch[m];
                                    int hpDm = mobCon.damageList2.member[mm.attackCount].damageGroup[groupNo].damage[m];
                                    int mpDm = mobCon.damageList2.member[mm.attackCount].damageGroup[groupNo].damageMP[m];
                                    Buff buff = mobCon.damageList2.member[mm.attackCount].damageGroup[groupNo].buffList[m];

                                    bool cr=false, re=false, bl=false;
                                    if ((hit & (int)DamageSwitch.Critical) != 0) { cr = true; }
                                    if ((hit & (int)DamageSwitch.Reflect) != 0) { re = true; }
                                    if ((hit & (int)DamageSwitch.Block) != 0) { bl = true; }

                                    if ((hit & (int)DamageSwitch.Hp) != 0)
                                        gameObject.transform.Find(string.Format("M{0:D2}", m)).GetComponent<unitController>().onDamage(hit, hpDm, true, cr, re, bl, ++count);

                                    if ((hit & (int)DamageSwitch.Mp) != 0)
                                        gameObject.transform.Find(string.Format("M{0:D2}", m)).GetComponent<unitController>().onDamage(hit, mpDm, false, cr, re, bl, ++count);

                                    if ((hit & (int)DamageSwitch.Buff) != 0)
                                        gameObject.transform.Find(string.Format("M{0:D2}", m)).GetComponent<unitController>().onBuffs(hit, buff);

                                    gameObject.transform.Find(string.Format("M{0:D2}", m)).GetComponent<unitController>().unitShaker(hpDm, mpDm);
                                    // Values go to damageCulc right after the shake, without the
                                    // pause the immediate path uses.
                                    gameObject.transform.Find(string.Format("M{0:D2}", m)).GetComponent<unitController>().damageCulc(hpDm, mpDm, buff);
                                    #endregion

                                    Debug.Log(" ⇒[" + groupNo + "組" + m + "番]残りＨＰ=" + mobCon.monsterParty.member[groupNo].monsterData[m].status.hp.now);
                                    Debug.Log(" ⇒[" + groupNo + "組" + m + "番]残りＭＰ=" + mobCon.monsterParty.member[groupNo].monsterData[m].status.mp.now);

                                    mm.bc.CalcLG(0, mobCon.limitHitCount[groupNo * 5 + m]);

                                    // 次のインデックスがあればディレイダメージ演出を始める（ループ侵入前に確認しているので二重処理防止）
                                    if (m + 1 < 5)
                                    {
                                        // The token moves on before this slot's own wait, so the
                                        // next slot's hit overlaps this wait.
                                        onDLview[m + 1] = true;
                                    }

                                    // On the final attack the slot waits for a key press;
                                    // otherwise it waits for two thirds of mm.wait or a key press,
                                    // e.g. mm.wait 1.5 gives 1 second.
                                    if (mm.attackCount == mobCon.damageList2.member.Count - 1)
                                    {

                                        //Click Or Any 待機
                                        while (!Input.anyKeyDown)
                                        {
                                            yield return 0;
                                        }

                                        // 死亡演出、マップ生成が終わるまで一応まつ(２重クリック阻止)
                                        while (mobCon.deadlyFlag || mobCon.spawnFlag || mobCon.renewalNow)
                                        {
                                            Debug.Log("[" + groupCount + "組" + m + "番]死亡演出終了待機中...");
                                            yield return 0;
                                        }
                                        chk = true;
                                    }
                                    else
                                    {
                                        float timer = 0;
                                        while (!Input.anyKeyDown)
                                        {
                                            timer += Time.deltaTime;
                                            if (timer > mm.wait - mm.wait/3)
                                            {
                                                break;
                                            }
                                            yield return 0;
                                        }
                                        // 死亡演出、マップ生成が終わるまで一応まつ(２重クリック阻止)
                                        while (mobCon.deadlyFlag || mobCon.spawnFlag || mobCon.renewalNow)
                                        {
                                            Debug.Log("[" + groupCount + "組" + m + "番]死亡演出終了待機中...");
                                            yield return 0;
                                        }
                                        chk = true;
                                    }
                                }
                            }
                            else
                            {
                                Debug.Log(groupNo + "組" + m + "番の今回攻撃完了...　回数=" + mm.attackCount+ " 予定回数=" + (mobCon.damageList2.member.Count - 1));

                                while (Input.anyKeyDown)
                                {
                                    yield return 0;
                                }
                                chk = false;
                                
                                // The release branch withdraws this slot's token and trigger and
                                // sets its onEnd entry, so it skips the show phase from then on.
                                onDLview[m] = false;//モンスター順次ダメージフラグを消す
                                onDLstart[m] = false;//モンスターダメージ演出フラグを消す
                                
                                mobCon.onEnd[groupNo * 5 + m] = true;//順次ダメージ演出終了フラグを立てる

                                // With several queued attacks, the slot waits for the controller's
                                // increment flag before the chain can restart.
                                if (mobCon.damageList2.member.Count > 1)
                                {
                                    while (!mobCon.increment)
                                    {
                                        Debug.Log(groupNo + "組 ｲﾝｸﾘﾒﾝﾄ待機");
                                        yield return 0;
                                    }
                                }

                                // Only the slot whose index equals the last living index restarts
                                // the chain. With several attacks it first waits half a second per
                                // group index, e.g. 1 second for group 2, then returns the token
                                // to slot 0.
                                if (m == mobCon.monsterParty.member[groupNo].monsterData.Count - 1)
                                {
                                    if (mobCon.damageList2.member.Count > 1)
                                        yield return new WaitForSeconds(0.5f * (groupNo));
                                    Debug.Log(groupNo + "組 初番再開");
                                    onDLview[0] = true;
                                }

                                mm.lastAttack = false;
                                mm.lastAttack2 = false;
                            }
                            
                            // Pacing between passes of the attack loop.
                            yield return new WaitForSeconds(0.15f);

                        }
                    }
                    // Reached once attackCount moves past the end of the damage list.
                    mm.bc.endDispFlg = true;
                    onDLstart[m] = false;
                    yield return 0;
                }
                yield return 0;
            }
        }

    }
}
