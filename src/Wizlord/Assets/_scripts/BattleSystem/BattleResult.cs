/*
 * Drives the post-battle result panel: it resets the widgets, builds the drop list, slides the
 * panel in, counts each battle figure up from zero with iTween and stamps a rank sprite on each
 * one, then animates the experience and trust bars for the first six party slots. Control passes
 * through chained callbacks. The move in onShow ends in ShowEnd, which fills the figures through
 * resultCulc and starts staggered counters; the score counter's completion calls GetEXP, which
 * starts one expMover coroutine per row. Each coroutine sets its coroutineEnds flag when done.
 * Update, once all six are set, unlocks the end button and hands the drops to the status canvas.
 * onFade dims everything, and FadeEnd parks the panel and sets viewEnd.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace BattleSystem
{
    public class BattleResult : MonoBehaviour
    {
        /// <summary>
        /// mainmenu component found on the "MainMenu" object in Start; its itemReserve, pl, pp and
        /// resultData members supply the party and battle figures read here.
        /// </summary>
        private mainmenu mm;
        /// <summary>
        /// Supplies the kill log, the item roll, the monster data and the average level used by
        /// createDropItem and culcExp.
        /// </summary>
        private MobController mobCon;
        /// <summary>
        /// Indexed by party slot in setSprite to pick the voice line, so its order has to line up
        /// with the first slots of mm.pl.member.
        /// </summary>
        public List<MemberController> member = new List<MemberController>();

        private CoreSystem.SoundManager5 sounds;

        /// <summary>
        /// Per-row widgets for the six visible party rows: portrait, labels, heart, level-up and
        /// rank-up images, and their animators.
        /// </summary>
        public ResultMembers resultMembers = new ResultMembers();
        public Button endButton;
        public GameObject chara;

        /// <summary>
        /// Round through evaluation hold the figures copied in by resultCulc; ShowEnd counts each
        /// of them up from zero on screen.
        /// </summary>
        private int round;
        private int destroy;
        private int maxDamage;
        private int totalDamage;
        private int evaluation;
        /// <summary>
        /// Rank sprite suffix returned by CalcEval, which viewEval uses to load the evaluation
        /// stamp.
        /// </summary>
        private string evalChr = String.Empty;

        /// <summary>
        /// Set by resultCulc through Random.Range with an exclusive integer maximum, so gold runs
        /// 0–99998 and score 0–999998.
        /// </summary>
        public int totalGold;
        public int getScore;
        public int totalExp;

        /// <summary>
        /// Per-slot gains for all 14 mm.pl.member entries, filled by GetEXP; only the first six
        /// slots are animated.
        /// </summary>
        private int[] getExp = new int[14];
        private int[] getTrust = new int[14];

        /// <summary>
        /// Drops built by createDropItem; itemDestruction clears the list and itemDelivery passes
        /// it to the status canvas.
        /// </summary>
        public List<ItemDataSet> dropItems = new List<ItemDataSet>();

        public List<int> experience = new List<int>(); //メンバーの獲得経験値
        public List<int> trust = new List<int>(); //メンバーの獲得信頼度

        /// <summary>
        /// Evaluation images that setScreen hides when the panel is reset.
        /// </summary>
        public List<Image> evaluate = new List<Image>();
        public Image getItemImage;
        public Button destruction;
        public Button resultEndButton;
        private List<bool> viewEndFlag = new List<bool>()
        {
            false,
            false,
            false,
            false,
            false,
            false
        };

        /// <summary>
        /// Scratch sprite that setSprite and each view method overwrite with the most recent load.
        /// </summary>
        private Sprite sp;
        /// <summary>
        /// Cleared by onShow and setScreen, and set true by FadeEnd once the fade-out finishes;
        /// public so the state can be read from outside.
        /// </summary>
        public bool viewEnd;
        /// <summary>
        /// One-shot trigger: Update sets it when all bars finish and clears it before calling
        /// itemDelivery, so each trigger delivers once.
        /// </summary>
        private bool itemView;
        /// <summary>
        /// Handle to each row's expMover, kept so GetEXP can stop a running one before restarting
        /// it and onFade can stop them all.
        /// </summary>
        Coroutine[] barCoroutine = new Coroutine[6];
        /// <summary>
        /// Completion flag per row, set at the end of expMover; Update waits until none of them is
        /// false.
        /// </summary>
        List<bool> coroutineEnds = new List<bool>()
        {
            false,
            false,
            false,
            false,
            false,
            false
        };

        /// <summary>
        /// Seeds six entries in each list so both can be indexed by row; Random.Range(0, 25) gives
        /// trust values from 0 to 24.
        /// </summary>
        private void Awake()
        {
            for (var i = 0; i < 6; i++)
            {
                experience.Add(0);
                trust.Add(Random.Range(0, 25));
            }
        }

        // Use this for initialization
        void Start()
        {
            // Finds the scene objects by name; if one is renamed or missing, GetComponent on the
            // null result throws here.
            mm = GameObject.Find("MainMenu").GetComponent<mainmenu>();
            mobCon = GameObject.Find("MobController").GetComponent<MobController>();

            sounds = GameObject.Find("SoundObjects").GetComponent<CoreSystem.SoundManager5>();

            // Resets the panel once at startup; SetMembers runs setScreen again for each new
            // result.
            setScreen();
        }

        private void Update()
        {
            // FindIndex returns -1 only when no entry is false, which means all six expMover
            // coroutines have finished.
            if (coroutineEnds.FindIndex(a => !a) == -1)
            {
                resultEndButton.interactable = true;
                // Clearing one flag lets FindIndex find a false entry on the next frame, so this
                // block and the delivery it triggers do not repeat every frame.
                coroutineEnds[0] = false;
                itemView = true;
            }

            // Consumed on the same frame it is set; it is cleared first, so itemDelivery runs once
            // per trigger.
            if (itemView)
            {
                itemView = false;
                itemDelivery();
            }
        }

        /// <summary>
        /// Returns the panel to its pre-show state: hands over reserved items, zeroes the counters,
        /// restores full alpha to everything FadeOut dimmed, and hides the member and reward
        /// widgets until SetMembers or the view callbacks reveal them.
        /// </summary>
        private void setScreen()
        {
            // Each reserved id other than -1 goes to mm.onItemReserve and is then overwritten with
            // -1, so a later call does not hand the same item over twice.
            for (var i = 0; i < mm.itemReserve.Count; i++)
            {
                if (mm.itemReserve[i] == -1)
                {
                    continue;
                }
                mm.onItemReserve(mm.itemReserve[i]);
                mm.itemReserve[i] = -1;
            }

            // The end button stays locked until Update sees every bar coroutine finish.
            viewEnd = false;
            resultEndButton.interactable = false;
            for (var i = 0; i < 6; i++)
            {
                coroutineEnds[i] = false;
            }
            // The TotalDamage path ends in a space and has to match the child's name exactly, or
            // FindChild returns null.
            transform.FindChild("ResultText/Round-Text").gameObject.GetComponent<Text>().text = "0";
            transform.FindChild("ResultText/Destroy-Text").gameObject.GetComponent<Text>().text = "0";
            transform.FindChild("ResultText/MaxDamage-Text").gameObject.GetComponent<Text>().text = "0";
            transform.FindChild("ResultText/TotalDamage-Text ").gameObject.GetComponent<Text>().text = "0";
            transform.FindChild("ResultText/Evaluation-Text").gameObject.GetComponent<Text>().text = "0";
            transform.FindChild("ResultText/Gold-Text").gameObject.GetComponent<Text>().text = "0";
            transform.FindChild("ResultText/Score-Text").gameObject.GetComponent<Text>().text = "0";

            // Text alpha goes back to 1 because FadeOut leaves it at 0 after the previous result.
            transform.FindChild("ResultText/Round-Text").gameObject.GetComponent<Text>().color = new Color(0.196f, 0.196f, 0.196f, 1);
            transform.FindChild("ResultText/Destroy-Text").gameObject.GetComponent<Text>().color = new Color(0.196f, 0.196f, 0.196f, 1);
            transform.FindChild("ResultText/MaxDamage-Text").gameObject.GetComponent<Text>().color = new Color(0.196f, 0.196f, 0.196f, 1);
            transform.FindChild("ResultText/TotalDamage-Text ").gameObject.GetComponent<Text>().color = new Color(0.196f, 0.196f, 0.196f, 1);
            transform.FindChild("ResultText/Evaluation-Text").gameObject.GetComponent<Text>().color = new Color(0.196f, 0.196f, 0.196f, 1);
            transform.FindChild("ResultText/Gold-Text").gameObject.GetComponent<Text>().color = new Color(0.196f, 0.196f, 0.196f, 1);
            transform.FindChild("ResultText/Score-Text").gameObject.GetComponent<Text>().color = new Color(0.196f, 0.196f, 0.196f, 1);

            getItemImage.color = new Color(1, 1, 1, 1);
            transform.FindChild("Destruction").gameObject.GetComponent<Image>().color = new Color(1, 1, 1, 1);

            GameObject.Find("charaImage").GetComponent<Image>().color = new Color(1, 1, 1, 1);

            // Restores full alpha on every row graphic and bar fill. The loop below then disables
            // the same portrait and labels, so they stay hidden until SetMembers enables the
            // filled slots.
            for (var i = 0; i < 6; i++)
            {
                resultMembers.Member[i].HeartImage.color = new Color(1, 1, 1, 1);
                resultMembers.Member[i].Trust.color = new Color(1, 1, 1, 1);
                resultMembers.Member[i].TrustUpImage.color = new Color(1, 1, 1, 1);
                resultMembers.Member[i].Lv.color = new Color(1, 1, 1, 1);
                resultMembers.Member[i].LevelUpImage.color = new Color(1, 1, 1, 1);
                resultMembers.Member[i].EXP.color = new Color(1, 1, 1, 1);
                resultMembers.Member[i].image.color = new Color(1, 1, 1, 1);
                transform.FindChild("Member/mem" + i + "/EXP-Bar/Fill Area/Fill").gameObject.GetComponent<Image>().color = new Color(1, 1, 1, 1);
                transform.FindChild("Member/mem" + i + "/R-Bar/Fill Area/Fill").gameObject.GetComponent<Image>().color = new Color(1, 1, 1, 1);

                resultMembers.Member[i].image.enabled = true;
                resultMembers.Member[i].Lv.enabled = true;
                resultMembers.Member[i].EXP.enabled = true;
                resultMembers.Member[i].Trust.enabled = true;
            }

            foreach (Image img in evaluate)
            {
                img.enabled = false;
            }
            getItemImage.enabled = false;
            destruction.interactable = false;

            // Hides every row; SetMembers re-enables only the slots that hold a member.
            foreach (ResultItems st in resultMembers.Member)
            {
                st.image.enabled = false;
                st.Lv.enabled = false;
                st.EXP.enabled = false;
                st.Trust.enabled = false;
                st.HeartImage.enabled = false;
                st.LevelUpImage.enabled = false;
                st.TrustUpImage.enabled = false;
            }

        }

        /// <summary>
        /// Prepares a new result. It starts the result BGM, resets the panel and builds the drop
        /// list. Then it fills each occupied row among the first six slots with its portrait,
        /// level, exp and rank text, and sets the exp bar's starting fill.
        /// </summary>
        public void SetMembers()
        {
            sounds.PlayBgm("bgm/tn05_bgm21");
            setScreen();

            createDropItem();
            // A value of -1 marks an empty slot; all 14 slots are scanned, but only slots below 6
            // have a row on this panel.
            for (var i = 0; i < 14; i++)
            {
                if (mm.pl.member[i] == -1)
                {
                    continue;
                }
                if (i < 6)
                {
                    resultMembers.Member[i].HeartAnim.AnimStart();
                    resultMembers.Member[i].HeartImage.enabled = true;
                    resultMembers.Member[i].TrustUpAnim.AnimStart();
                    resultMembers.Member[i].LevelUpAnim.AnimStart();
                    // Portrait file names pad the member value to two digits, so 7 becomes
                    // uiBR_ch07.
                    resultMembers.Member[i].image.sprite = binaryLoad.loadPng2Sprite("btlCutin/uiBR_ch" +
                                                                                        string.Format("{0:D2}",
                                                                                            mm.pl.member[i]), 0.5f, 0f, binaryLoad.LoadType.Auto);
                    resultMembers.Member[i].Lv.text = string.Format("<color=#EAA63FFF>Lv:</color>{0}", mm.pp[mm.pl.member[i]].level);
                    resultMembers.Member[i].EXP.text = string.Format("<color=#EAA63FFF>Exp:</color>{0}", mm.pp[mm.pl.member[i]].exp);
                    resultMembers.Member[i].Trust.text = string.Format("<color=#EAA63FFF>Rank:</color>{0}", mm.pp[mm.pl.member[i]].reliance.level);

                    resultMembers.Member[i].image.enabled = true;
                    resultMembers.Member[i].Lv.enabled = true;
                    resultMembers.Member[i].EXP.enabled = true;
                    resultMembers.Member[i].Trust.enabled = true;

                    //バー初期値算出
                    float now = mm.pp[mm.pl.member[i]].exp - (float)Math.Pow(mm.pp[mm.pl.member[i]].level - 1, 3) * mm.pp[mm.pl.member[i]].coeff_Lv;
                    // The bar starts at the progress made within the current level. The level's
                    // floor is (level-1)^3 * coeff_Lv and the next threshold is level^3 *
                    // coeff_Lv. For level 2, coeff 10 and exp 45: now = 45 - 10 = 35 and next = 80
                    // - 10 = 70, so the bar starts at 50.
                    float next = (float)Math.Pow(mm.pp[mm.pl.member[i]].level, 3) * mm.pp[mm.pl.member[i]].coeff_Lv - (float)Math.Pow(mm.pp[mm.pl.member[i]].level - 1, 3) * mm.pp[mm.pl.member[i]].coeff_Lv;
                    resultMembers.Member[i].EXP_Bar.value = (now / next) * 100;
                    Debug.Log(mm.pp[mm.pl.member[i]].name + " 初期経験値(now:" + now + " / next:" + next + ")：" + ((now / next) * 100) + "％");
                }
            }
        }

        void setDrop()
        {
        }
        /// <summary>
        /// Turns the monster party's item roll into drops. Each id from GetItem indexes the loaded
        /// item data, a new ItemDataSet is built from that entry with the rolled count in count[1],
        /// and CreateItem(true) runs on every drop.
        /// </summary>
        private void createDropItem()
        {
            //加算ドロップ
            List<KilledLog> log = mobCon.monsterParty.killedLog;
            foreach (KilledLog v in log)
            {
                Debug.Log("ログ⇒名称：" + mobCon.MonsterData[v.id].name + " 討伐数：" + v.count);
            }

            List<TBoxItem> gi = mobCon.monsterParty.GetItem(mobCon.MonsterData);
            // Cleared before filling, so drops from a previous result are not carried over.
            dropItems.Clear();
            for (var i = 0; i < gi.Count; i++)
            {
                ItemDataSet equi = new ItemDataSet(gameDatas.loadDataSetDynamic<ItemDataSet>()[gi[i].id]);
                Debug.Log(equi.name + "を入手");
                equi.count[1] = gi[i].count;
                dropItems.Add(equi);
            }
            Debug.Log("ドロップ数：" + dropItems.Count);

            for (var i = 0; i < dropItems.Count; i++)
            {
                dropItems[i].CreateItem(true);
                Debug.Log("入手アイテム：" + dropItems[i].unique);
            }

            // Destroying the loot is offered only when at least one item dropped.
            if (dropItems.Count > 0)
			{
                destruction.interactable = true;
            }
        }

        /// <summary>
        /// Replaces the status canvas's temporary item list with the drops, registers DeliveryEnd
        /// as the selection callback, and switches the canvas with SetStatusMode(4) and
        /// SetSelectbleShow(3). Update calls it once after all the bars finish.
        /// </summary>
        private void itemDelivery()
        {
            memberStatusControl msc = GameObject.Find("statusCanvasPrefab").GetComponent<memberStatusControl>();
            // Cleared first so items from an earlier result do not stay in the panel.
            msc.inventoryPanel.ItemTempPanel.items.Clear();

            foreach (ItemDataSet drop in dropItems)
            {
                msc.inventoryPanel.ItemTempPanel.items.Add(drop);
            }

            msc.SetSelectedSetup(DeliveryEnd, new GameObject[3]);
            msc.SetStatusMode(4);
            msc.SetSelectbleShow(3);
        }

        private void DeliveryEnd(string drop, object obj)
        {

        }

        /// <summary>
        /// Asks a yes/no question; the dialog passes the answer to itemDestruction.
        /// </summary>
        public void openDialog()
        {
            dialogControl dc = GameObject.Find("dialogPrefab").GetComponent<dialogControl>();
            dc.ShowDialog("戦利品をすべて破棄しますか？", itemDestruction, dialogControl.Mode.YesNo);
        }

        /// <summary>
        /// On yes, empties dropItems; items that itemDelivery already added to the status canvas
        /// list are not removed by this.
        /// </summary>
        public void itemDestruction(bool yn)
        {
            if (yn)
            {
                dropItems.Clear();
            }
        }
        /// <summary>
        /// Picks one party row to show as the result character and speak, and chooses the voice
        /// index from whether anyone fell.
        /// </summary>
        private void setSprite()
        {
            int ch = -1;
            int trys = 0;
            // Draws random slots from 0 to 5. Empty slots are skipped without counting a try.
            // Occupied slots with hp at or below 0 count toward the limit, and after more than 100
            // of them the last occupied pick is taken even though it is down.
            while (true)
            {
                int r = Random.Range(0, 6);
                if (mm.pl.member[r] == -1)
                {
                    continue;
                }
                if (mm.pp[mm.pl.member[r]].status.hp.now > 0)
                {
                    ch = r;
                    break;
                }
                if (trys > 100)
                {
                    ch = r;
                    break;
                }
                trys++;
            }
            // Voice index 0 is used when any occupied slot has hp below 1; otherwise
            // Random.Range(11, 13) gives 11 or 12.
            int ev = -1;
            for (var i = 0; i < 6; i++)
            {
                if (mm.pl.member[i] == -1)
                {
                    continue;
                }
                if (mm.pp[mm.pl.member[i]].status.hp.now < 1)
                {
                    ev = 0;
                }

            }
            ev = ev == -1 ? Random.Range(11, 13) : ev;

            // This sprite name uses the member's id field, while the row portraits in SetMembers
            // use the mm.pl.member value itself.
            sp = binaryLoad.loadPng2Sprite("btlCutin/uiBR_chara" + string.Format("{0:D2}", mm.pp[mm.pl.member[ch]].id), 0.5f, 0f, binaryLoad.LoadType.Auto);
            chara.GetComponent<Image>().sprite = sp;
            chara.GetComponent<Image>().color = new Color(1, 1, 1, 1);
            // member[ch] has to exist for the chosen slot, and its charVoiceList needs at least 13
            // entries to reach indexes 11 and 12.
            sounds.PlayVoice("voice/" + member[ch].charVoiceList[(ev)], false, false);
        }

        /// <summary>
        /// Slides the panel to y 432 over one second; iTween calls ShowEnd on this object when the
        /// move completes.
        /// </summary>
        public void onShow()
        {
            viewEnd = false;
            iTween.MoveTo(this.gameObject, iTween.Hash("y", 432, "time", 1f,
                "easeType", iTween.EaseType.easeOutExpo,
                "oncomplete", "ShowEnd",
                "oncompletetarget", this.gameObject));
        }

        /// <summary>
        /// resultCulc has to run first, because the tweens below read round through getScore and
        /// the view callbacks read target, startMob, avgHP and maxHP. Counters start 0.2 s apart
        /// from 0.1 s, and each ends in a view call that stamps a rank. Gold and score both start
        /// at 1.0 s, and the score tween's completion calls GetEXP to begin the bar animation.
        /// </summary>
        public void ShowEnd()
        {
            resultCulc();

            setSprite();
            // The character slides in to x 960 while the counters run.
            iTween.MoveTo(chara, iTween.Hash("x", 960, "time", 0.75f,
                "easeType", iTween.EaseType.easeOutExpo));

            iTween.ValueTo(this.gameObject, iTween.Hash("delay", 0.1f,
              "time", 0.5f,
              "from", 0,
              "to", round,
              "onupdate", "UpDateRound",
              "oncomplete", "viewRound",
              "oncompletetarget", this.gameObject));
            iTween.ValueTo(this.gameObject, iTween.Hash("delay", 0.3f,
                "time", 0.5f,
                "from", 0,
                "to", destroy,
                "onupdate", "UpDateDestroy",
                "oncomplete", "viewDestroy",
                "oncompletetarget", this.gameObject));
            iTween.ValueTo(this.gameObject, iTween.Hash("delay", 0.5f,
               "time", 0.5f,
               "from", 0,
               "to", maxDamage,
               "onupdate", "UpdateMaxDamage",
               "oncomplete", "viewMax",
               "oncompletetarget", this.gameObject));
            iTween.ValueTo(this.gameObject, iTween.Hash("delay", 0.7f,
               "time", 0.5f,
               "from", 0,
               "to", totalDamage,
               "onupdate", "UpdateTotalDamage",
               "oncomplete", "viewTotal",
               "oncompletetarget", this.gameObject));
            iTween.ValueTo(this.gameObject, iTween.Hash("delay", 0.9f,
               "time", 0.5f,
               "from", 0,
               "to", evaluation,
               "onupdate", "UpdateEvaluation",
               "oncomplete", "viewEval",
               "oncompletetarget", this.gameObject));
            // Gold has no completion callback; the score tween below carries the hand-off to
            // GetEXP.
            iTween.ValueTo(this.gameObject, iTween.Hash("delay", 1.0f,
               "time", 0.5f,
               "from", 0,
               "to", totalGold,
               "onupdate", "UpdateTotalGold"));
            iTween.ValueTo(this.gameObject, iTween.Hash("delay", 1.0f,
              "time", 0.5f,
              "from", 0,
              "to", getScore,
              "onupdate", "UpdateGetScore",
              "oncomplete", "GetEXP",
              "oncompletetarget", this.gameObject));
        }

        /// <summary>
        /// CalcRound scores the round count against target, and getRank(0, …) turns that score into
        /// the suffix of the stamp's sprite name; the other view methods follow the same pattern
        /// with their own inputs.
        /// </summary>
        private void viewRound()
        {
            sp = binaryLoad.loadPng2Sprite("btlCutin/uiBR_rank" + mm.resultData.getRank(0, mm.resultData.CalcRound(target)), 0.5f, 0f, binaryLoad.LoadType.Auto);
            transform.FindChild("ResultText/Round-Image").gameObject.GetComponent<Image>().sprite = sp;
            transform.FindChild("ResultText/Round-Image").gameObject.GetComponent<Image>().enabled = true;
            sounds.PlaySound("", "se/SE0647_woodHammer", 0f);
        }
        private void viewDestroy()
        {
            // Destroy uses rank table 1 with CalMob(startMob), while the round and damage stamps
            // use table 0.
            sp = binaryLoad.loadPng2Sprite("btlCutin/uiBR_rank" + mm.resultData.getRank(1, mm.resultData.CalMob(startMob)), 0.5f, 0f, binaryLoad.LoadType.Auto);
            transform.FindChild("ResultText/Destroy-Image").gameObject.GetComponent<Image>().sprite = sp;
            transform.FindChild("ResultText/Destroy-Image").gameObject.GetComponent<Image>().enabled = true;
            sounds.PlaySound("", "se/SE0647_woodHammer", 0f);
        }
        private void viewMax()
        {
            sp = binaryLoad.loadPng2Sprite("btlCutin/uiBR_rank" + mm.resultData.getRank(0, mm.resultData.CalMaxDM(avgHP, maxHP)), 0.5f, 0f, binaryLoad.LoadType.Auto);
            transform.FindChild("ResultText/MaxDamage-Image").gameObject.GetComponent<Image>().sprite = sp;
            transform.FindChild("ResultText/MaxDamage-Image").gameObject.GetComponent<Image>().enabled = true;
            sounds.PlaySound("", "se/SE0647_woodHammer", 0f);
        }
        private void viewTotal()
        {
            sp = binaryLoad.loadPng2Sprite("btlCutin/uiBR_rank" + mm.resultData.getRank(0, mm.resultData.CalTolDM(avgHP)), 0.5f, 0f, binaryLoad.LoadType.Auto);
            transform.FindChild("ResultText/TotalDamage-Image").gameObject.GetComponent<Image>().sprite = sp;
            transform.FindChild("ResultText/TotalDamage-Image").gameObject.GetComponent<Image>().enabled = true;
            sounds.PlaySound("", "se/SE0647_woodHammer", 0f);
        }
        /// <summary>
        /// The evaluation stamp uses the suffix CalcEval returned in resultCulc instead of calling
        /// getRank.
        /// </summary>
        private void viewEval()
        {
            sp = binaryLoad.loadPng2Sprite("btlCutin/uiBR_rank" + evalChr, 0.5f, 0f, binaryLoad.LoadType.Auto);
            transform.FindChild("ResultText/Evaluation-Image").gameObject.GetComponent<Image>().sprite = sp;
            transform.FindChild("ResultText/Evaluation-Image").gameObject.GetComponent<Image>().enabled = true;
            sounds.PlaySound("", "se/SE0647_woodHammer", 0f);
            // An evaluation above 23 also reveals the reward image.
            if (evaluation > 23)
            {
                getItemImage.enabled = true;
            }
        }

        /// <summary>
        /// iTween calls these onupdate handlers by method name on every tween step, passing the
        /// current value; their names have to match the strings given in ShowEnd.
        /// </summary>
        private void UpDateRound(int r)
        {
            transform.FindChild("ResultText/Round-Text").gameObject.GetComponent<Text>().text = string.Format("{0}", r);
        }
        private void UpDateDestroy(int r)
        {
            transform.FindChild("ResultText/Destroy-Text").gameObject.GetComponent<Text>().text = string.Format("{0}", r);
        }
        private void UpdateMaxDamage(int r)
        {
            transform.FindChild("ResultText/MaxDamage-Text").gameObject.GetComponent<Text>().text = string.Format("{0}", r);
        }
        private void UpdateTotalDamage(int r)
        {
            transform.FindChild("ResultText/TotalDamage-Text ").gameObject.GetComponent<Text>().text = string.Format("{0}", r);
        }
        private void UpdateEvaluation(int r)
        {
            transform.FindChild("ResultText/Evaluation-Text").gameObject.GetComponent<Text>().text = string.Format("{0}", r);
        }
        private void UpdateTotalGold(int r)
        {
            transform.FindChild("ResultText/Gold-Text").gameObject.GetComponent<Text>().text = string.Format("{0}", r);
        }
        private void UpdateGetScore(int r)
        {
            transform.FindChild("ResultText/Score-Text").gameObject.GetComponent<Text>().text = string.Format("{0}", r);
        }

        /// <summary>
        /// Computes each slot's gains and builds the bar-segment plans from the values before the
        /// gain. It then starts the bar coroutines, and only afterwards adds the gains to the
        /// member data, so the plans describe the move from the old totals to the new ones.
        /// </summary>
        private void GetEXP()
        {
            // Each of the 14 entries gets an object, empty slots included, so expMover can be
            // started for any of the first six rows.
            expValuesList[] exp_List = new expValuesList[14];
            expValuesList[] tru_List = new expValuesList[14];
            for (var i = 0; i < 14; i++)
            {
                exp_List[i] = new expValuesList();
                tru_List[i] = new expValuesList();

                if (mm.pl.member[i] == -1)
                {
                    continue;
                }

                // Only members with hp above 0 earn experience and one trust point; fallen members
                // get 0 of both.
                if (mm.pp[mm.pl.member[i]].status.hp.now > 0)
                {
                    getExp[i] = culcExp(mm.pp[mm.pl.member[i]].level);
                    getTrust[i] = 1;
                }
                else
                {
                    getExp[i] = 0;
                    getTrust[i] = 0;
                }
                exp_List[i].getValueExp(mm.pp[mm.pl.member[i]], getExp[i], true);
                tru_List[i].getValueExp(mm.pp[mm.pl.member[i]], getTrust[i], false);
            }

            // A coroutine starts for every row from 0 to 5 before the empty-slot check. Empty rows
            // run with empty plans, finish at once, and still set the coroutineEnds flag that
            // Update waits for.
            for (var i = 0; i < 6; i++)
            {
                if (barCoroutine[i] != null)
                {
                    StopCoroutine(barCoroutine[i]);
                }
                barCoroutine[i] = StartCoroutine(expMover(exp_List[i], tru_List[i], i));

                if (mm.pl.member[i] == -1)
                {
                    continue;
                }
                // Exp and reliance exp are added here in full, while level and reliance level rise
                // one step at a time in UpDateAddBarExp as each bar reaches 100.
                mm.pp[mm.pl.member[i]].exp += getExp[i];
                mm.pp[mm.pl.member[i]].reliance.exp += getTrust[i];
            }
        }

        /// <summary>
        /// Experience per living member is the sum of expRate times kill count over the kill log,
        /// scaled by 5% for each level the monsters' average level lies above or below lv. That
        /// difference is clamped to ±20, so the factor runs from 0 to 2. The result is divided by
        /// the number of slots whose state is 1 or 2. Example: kills worth 50, avgLv 12 and lv 10
        /// give 50 * 1.1 = 55; with two such members that is 27.5, returned as 27.
        /// </summary>
        private int culcExp(int lv)
        {
            float val = 0.0f;
            // The nested ternary clamps avgLv - lv into the range -20 to 20.
            float diff = mobCon.avgLv - lv < -20 ? -20 : mobCon.avgLv - lv > 20 ? 20 : mobCon.avgLv - lv;

            float tmp = 0.0f;
            float Koeff = 0.0f;
            for (var i = 0; i < mobCon.monsterParty.killedLog.Count; i++)
            {
                tmp += mobCon.MonsterData[mobCon.monsterParty.killedLog[i].id].expRate * mobCon.monsterParty.killedLog[i].count;
                Debug.Log("累計経験値=" + tmp + " レート[" + mobCon.monsterParty.killedLog[i].id + "]=" + mobCon.MonsterData[mobCon.monsterParty.killedLog[i].id].expRate);
            }

            // Koeff counts across all of mm.pl.member, not just the six rows shown.
            for (var i = 0; i < mm.pl.member.Count; i++)
            {
                if (mm.pl.member[i] == -1)
                {
                    continue;
                }
                if (mm.pp[mm.pl.member[i]].state == 1 || mm.pp[mm.pl.member[i]].state == 2)
                {
                    Koeff++;
                }
            }

            val = tmp * (1 + (0.05f * diff)) / Koeff;
            Debug.Log("取得経験値：" + val);
            // The cast to int truncates toward zero.
            return (int)val;
        }

        /// <summary>
        /// Animates one row. The exp text counts from the old total to the new one over 0.5 s per
        /// exp segment, delayed by i * 0.15 s to stagger the rows. Meanwhile the loop plays segment
        /// z of the exp bar, then segment z of the trust bar, 0.5 s each, until both plans run out,
        /// and then flags the row as done.
        /// </summary>
        IEnumerator expMover(expValuesList list1, expValuesList list2, int i)
        {
            // The handler name is built from the row index because iTween reaches callbacks only
            // by method name; the numbered wrappers below carry that index into the shared
            // methods.
            iTween.ValueTo(this.gameObject, iTween.Hash("delay", (i * 0.15f), "time", (0.5f * list1.ExpPerNext.Count),
                "from", list1.ExpValuesNow,
                "to", list1.ExpValuesGet,
                "onupdate", "UpDateAddValExp" + i));

            int z = 0;
            bool esc1 = false;
            bool esc2 = false;
            while (true)
            {
                if (z < list1.ExpPerNext.Count)
                {
                    iTween.ValueTo(this.gameObject, iTween.Hash("delay", 0f,
                   "time", 0.5f,
                   "from", list1.ExpPerNow[z],
                   "to", list1.ExpPerNext[z],
                   "onupdate", "UpDateAddBarExp" + i));
                    yield return new WaitForSeconds(0.5f);
                }
                else
                {
                    esc1 = true;
                }
                if (z < list2.ExpPerNext.Count)
                {
                    iTween.ValueTo(this.gameObject, iTween.Hash("delay", 0f,
                   "time", 0.5f,
                   "from", list2.ExpPerNow[z],
                   "to", list2.ExpPerNext[z],
                   "onupdate", "UpDateAddBarTrust" + i));
                    yield return new WaitForSeconds(0.5f);
                }
                else
                {
                    esc2 = true;
                }
                
                // Stops only when both lists are used up; a list that has run out skips its tween
                // while the other one keeps playing.
                if (esc1 && esc2)
                {
                    break;
                }
                z++;
            }

            Debug.Log(i + ".ｺﾙﾁﾝｴﾝﾄﾞ(expMover) list2." + list1.ExpPerNext.Count + "/" + "list2." + list2.ExpPerNext.Count);
            // Update reads this flag to decide when to unlock the end button.
            coroutineEnds[i] = true;
        }

        /// <summary>
        /// Fixed-name wrappers, one per row and bar type, that forward to UpDateAddBarExp or
        /// UpDateAddValExp with the row index, passing true for exp and false for trust.
        /// </summary>
        private void UpDateAddBarExp0(float r)
        {
            UpDateAddBarExp(r, 0, true);
        }
        private void UpDateAddValExp0(int r)
        {
            UpDateAddValExp(r, 0, true);
        }
        private void UpDateAddBarExp1(float r)
        {
            UpDateAddBarExp(r, 1, true);
        }
        private void UpDateAddValExp1(int r)
        {
            UpDateAddValExp(r, 1, true);
        }
        private void UpDateAddBarExp2(float r)
        {
            UpDateAddBarExp(r, 2, true);
        }
        private void UpDateAddValExp2(int r)
        {
            UpDateAddValExp(r, 2, true);
        }
        private void UpDateAddBarExp3(float r)
        {
            UpDateAddBarExp(r, 3, true);
        }
        private void UpDateAddValExp3(int r)
        {
            UpDateAddValExp(r, 3, true);
        }
        private void UpDateAddBarExp4(float r)
        {
            UpDateAddBarExp(r, 4, true);
        }
        private void UpDateAddValExp4(int r)
        {
            UpDateAddValExp(r, 4, true);
        }
        private void UpDateAddBarExp5(float r)
        {
            UpDateAddBarExp(r, 5, true);
        }
        private void UpDateAddValExp5(int r)
        {
            UpDateAddValExp(r, 5, true);
        }
        private void UpDateAddBarTrust0(float r)
        {
            UpDateAddBarExp(r, 0, false);
        }
        private void UpDateAddValTrust0(int r)
        {
            UpDateAddValExp(r, 0, false);
        }
        private void UpDateAddBarTrust1(float r)
        {
            UpDateAddBarExp(r, 1, false);
        }
        private void UpDateAddValTrust1(int r)
        {
            UpDateAddValExp(r, 1, false);
        }
        private void UpDateAddBarTrust2(float r)
        {
            UpDateAddBarExp(r, 2, false);
        }
        private void UpDateAddValTrust2(int r)
        {
            UpDateAddValExp(r, 2, false);
        }
        private void UpDateAddBarTrust3(float r)
        {
            UpDateAddBarExp(r, 3, false);
        }
        private void UpDateAddValTrust3(int r)
        {
            UpDateAddValExp(r, 3, false);
        }
        private void UpDateAddBarTrust4(float r)
        {
            UpDateAddBarExp(r, 4, false);
        }
        private void UpDateAddValTrust4(int r)
        {
            UpDateAddValExp(r, 4, false);
        }
        private void UpDateAddBarTrust5(float r)
        {
            UpDateAddBarExp(r, 5, false);
        }
        private void UpDateAddValTrust5(int r)
        {
            UpDateAddValExp(r, 5, false);
        }

        /// <summary>
        /// Moves the row's exp slider (sw true) or trust slider (sw false). When the slider's value
        /// after setting reaches 100, it plays the level-up or rank-up sound and shows the matching
        /// badge. It also raises level or reliance.level on the member data by one and rewrites the
        /// label. A level-up segment tweens to 100 and the next segment starts from 0.
        /// </summary>
        private void UpDateAddBarExp(float r, int i, bool sw)
        {
            string barPath = sw ? "Member/mem" + i + "/EXP-Bar" : "Member/mem" + i + "/R-Bar";
            string upPath = sw ? "Member/mem" + i + "/LevelUp!" : "Member/mem" + i + "/RankUp!";
            string se = sw ? "se/SE1000_button25" : "se/SE1000_button16";

            transform.FindChild(barPath).gameObject.GetComponent<Slider>().value = r;
            if (transform.FindChild(barPath).gameObject.GetComponent<Slider>().value >= 100.0f)
            {
                sounds.PlaySound("", se, 0f);
                transform.FindChild(upPath).gameObject.GetComponent<Image>().enabled = true;
                if (sw)
                {
                    resultMembers.Member[i].Lv.text = string.Format("<color=#EAA63FFF>Lv:</color>{0}", ++mm.pp[mm.pl.member[i]].level);
                }
                else
                {
                    resultMembers.Member[i].Trust.text = string.Format("<color=#EAA63FFF>Rank:</color>{0}", ++mm.pp[mm.pl.member[i]].reliance.level);
                }
            }
        }

        /// <summary>
        /// Only the exp text is written; with sw false the display is left as it is.
        /// </summary>
        private void UpDateAddValExp(int r, int i, bool sw)
        {
            if (sw)
            {
                transform.FindChild("Member/mem" + i + "/EXP-Text").gameObject.GetComponent<Text>().text = string.Format("<color=#EAA63FFF>Exp:</color>{0}", r);
            }
        }

        #region 内部クラス
        /// <summary>
        /// Plan for one bar's animation, with one entry per segment. ExpPerNow is the fill a
        /// segment starts from and ExpPerNext the fill it ends at, both in percent of that level's
        /// span. ExpValuesNow and ExpValuesGet are the raw totals before and after the gain.
        /// </summary>
        private class expValuesList
        {
            public List<float> ExpPerNext = new List<float>();
            public List<float> ExpPerNow = new List<float>();
            public int ExpValuesGet;
            public int ExpValuesNow;
            public string name;

            /// <summary>
            /// With sw true, plans the experience bar from exp, level and coeff_Lv; with sw false,
            /// plans the trust bar from reliance.exp and reliance.level with coefficient 50. Each
            /// loop pass either completes a level, adding a segment to 100, carrying the surplus
            /// and starting the next level from 0, or ends with a partial segment.
            /// </summary>
            public void getValueExp(CharaDataSet ch, int gets, bool sw)
            {
                name = ch.name;

                int exp;
                int lv;
                int coeff;
                if (sw)
                {
                    exp = ch.exp;
                    lv = ch.level;
                    coeff = ch.coeff_Lv;
                }
                else
                {
                    exp = ch.reliance.exp;
                    lv = ch.reliance.level;
                    coeff = 50;
                }

                //処理中の変数
                int tmpGetExp = gets;//加算対象
                int tmpNowExp = exp - getLevel2Exp(lv, coeff);//現在の加算経験値の差分（初期値）
                int nextExp = getNextExp(lv, coeff);//リターン値
                int nextDiff = nextExp - getLevel2Exp(lv, coeff);//次レベルまでの総差分
                int nowLEvel = lv;

                ExpValuesNow = exp;
                ExpValuesGet = exp + gets;

                Debug.Log("-----------------------------------------");
                Debug.Log("経験値データ(" + (sw ? "経験" : "信頼") + "):" + name);
                Debug.Log("　現在レベル:" + nowLEvel + "　次経験：" + nextExp + "　今経験：" + getLevel2Exp(lv, coeff) + "　次経験差：" + nextDiff);
                Debug.Log("　現在値:" + ExpValuesNow + " => 経験差分：" + tmpNowExp);
                Debug.Log("　獲得値:" + tmpGetExp + "加算合計:" + ExpValuesGet);

                while (true)
                {
                    Debug.Log(string.Format("上昇判定：tmpNowExp({0}) + tmpGetExp({1}) = {3} >= nextDiff({2})", tmpNowExp, tmpGetExp, nextDiff, (tmpNowExp + tmpGetExp)));
                    // Worked case: coeff 10, level 2, exp 15, gaining 100. The floor is 10, next
                    // is 80, the span is 70 and progress is 5. Since 5 + 100 >= 70, a 7.1%→100%
                    // segment is added and 35 carries over. Level 3 then has floor 80, next 270
                    // and span 190, and 35 < 190 adds a 0%→18.4% segment and stops.
                    if (tmpNowExp + tmpGetExp >= nextDiff)
                    {
                        Debug.Log("レベルアップ!!");
                        nowLEvel += 1;
                        ExpPerNext.Add(100.0f);
                        ExpPerNow.Add(percent(tmpNowExp, nextDiff));
                        tmpGetExp = tmpNowExp + tmpGetExp - nextDiff;
                        tmpNowExp = 0;
                        nextExp = getNextExp(nowLEvel, ch.coeff_Lv);
                        nextDiff = nextExp - getLevel2Exp(nowLEvel, ch.coeff_Lv);
                        Debug.Log("　現在レベル:" + nowLEvel + "　次経験：" + nextExp + "　今経験：" + getLevel2Exp(nowLEvel, ch.coeff_Lv) + "　次経験差：" + nextDiff);
                        Debug.Log("　現在値:" + (ch.exp + getLevel2Exp(nowLEvel, ch.coeff_Lv)) + " => 経験差分：" + tmpNowExp);
                        Debug.Log("　獲得値:" + tmpGetExp);
                    }
                    else
                    {
                        Debug.Log("レベルフラット");
                        Debug.Log("経験差分：" + tmpNowExp + " ＋ 獲得値：" + tmpGetExp + " / 次経験差" + nextDiff);
                        ExpPerNext.Add(percent(tmpNowExp + tmpGetExp, nextDiff));
                        ExpPerNow.Add(percent(tmpNowExp, nextDiff));
                        break;
                    }
                }
            }

            /// <summary>
            /// Threshold for reaching the next level, level^3 * coeff; level 3 with coeff 10 gives
            /// 270.
            /// </summary>
            private int getNextExp(int level, int coeff)
            {
                return (int)Math.Pow(level, 3) * coeff;
            }

            /// <summary>
            /// Total already needed for the current level, (level-1)^3 * coeff; level 3 with coeff
            /// 10 gives 80, and level 1 gives 0.
            /// </summary>
            private int getLevel2Exp(int level, int coeff)
            {
                return (int)Math.Pow(level - 1, 3) * coeff;
            }

            private float percent(float now, float next)
            {
                return (now / next) * 100.0f;
            }

            public void viewGetExp(int gets, CharaDataSet ch)
            {
                Debug.Log(ch.name + ".総獲得経験値：" + gets + " 現在経験値：" + ch.exp + " 現在レベル：" + ch.level);

                for (var i = 0; i < ExpPerNext.Count; i++)
                {
                    Debug.Log("⇒" + i + ".取得率:" + ExpPerNext[i] + "%");
                }
            }
        }
        #endregion



        /// <summary>
        /// Hides the labels, stops any running bar coroutines and locks the end button, then fades
        /// alpha from 1 to 0 over 1.5 s, calling FadeEnd on completion.
        /// </summary>
        public void onFade()
        {
            for (var i = 0; i < 6; i++)
            {
                resultMembers.Member[i].Trust.enabled = false;
                resultMembers.Member[i].Lv.enabled = false;
                resultMembers.Member[i].EXP.enabled = false;
                if (barCoroutine[i] != null)
                {
                    StopCoroutine(barCoroutine[i]);
                }
            }
            endButton.interactable = false;
            iTween.ValueTo(this.gameObject, iTween.Hash("from", 1.0f, "to", 0.0f, "time", 1.5f,
               "onupdate", "FadeOut",
               "oncomplete", "FadeEnd",
               "oncompletetarget", this.gameObject));
        }

        /// <summary>
        /// Applies the tweened alpha to the panel, the character, the counters, the reward images
        /// and the row graphics; setScreen puts these back to alpha 1 for the next result.
        /// </summary>
        private void FadeOut(float val)
        {
            GetComponent<Image>().color = new Color(1, 1, 1, val);
            chara.GetComponent<Image>().color = new Color(1, 1, 1, val);

            transform.FindChild("ResultText/Round-Text").gameObject.GetComponent<Text>().color = new Color(0.196f, 0.196f, 0.196f, val);
            transform.FindChild("ResultText/Destroy-Text").gameObject.GetComponent<Text>().color = new Color(0.196f, 0.196f, 0.196f, val);
            transform.FindChild("ResultText/MaxDamage-Text").gameObject.GetComponent<Text>().color = new Color(0.196f, 0.196f, 0.196f, val);
            transform.FindChild("ResultText/TotalDamage-Text ").gameObject.GetComponent<Text>().color = new Color(0.196f, 0.196f, 0.196f, val);
            transform.FindChild("ResultText/Evaluation-Text").gameObject.GetComponent<Text>().color = new Color(0.196f, 0.196f, 0.196f, val);
            transform.FindChild("ResultText/Gold-Text").gameObject.GetComponent<Text>().color = new Color(0.196f, 0.196f, 0.196f, val);
            transform.FindChild("ResultText/Score-Text").gameObject.GetComponent<Text>().color = new Color(0.196f, 0.196f, 0.196f, val);

            getItemImage.color = new Color(1, 1, 1, val);
            transform.FindChild("Destruction").gameObject.GetComponent<Image>().color = new Color(1, 1, 1, val);

            GameObject.Find("charaImage").GetComponent<Image>().color = new Color(1, 1, 1, val);

            for (var i = 0; i < 6; i++)
            {
                resultMembers.Member[i].HeartImage.color = new Color(1, 1, 1, val);
                resultMembers.Member[i].TrustUpImage.color = new Color(1, 1, 1, val);
                resultMembers.Member[i].LevelUpImage.color = new Color(1, 1, 1, val);
                resultMembers.Member[i].image.color = new Color(1, 1, 1, val);
                transform.FindChild("Member/mem" + i + "/EXP-Bar/Fill Area/Fill").gameObject.GetComponent<Image>().color = new Color(1, 1, 1, val);
                transform.FindChild("Member/mem" + i + "/R-Bar/Fill Area/Fill").gameObject.GetComponent<Image>().color = new Color(1, 1, 1, val);
            }
        }


        /// <summary>
        /// Moves the panel to y 1154 and restores only the panel's own alpha, so its children stay
        /// faded. It unlocks the end button, snaps the character to x 1610 and sets viewEnd.
        /// </summary>
        private void FadeEnd()
        {
            transform.position = new Vector3(transform.position.x, 1154, transform.position.z);
            GetComponent<Image>().color = new Color(1, 1, 1, 1);
            endButton.interactable = true;
            iTween.MoveTo(chara, iTween.Hash("x", 1610, "time", 0.1f,
                "easeType", iTween.EaseType.linear));
            viewEnd = true;
        }

        #region 各変数のセット

        /// <summary>
        /// Copies the battle figures from mm.resultData and the monster party into the fields read
        /// by ShowEnd and the view callbacks; the round count is also written back into
        /// mm.resultData.round.
        /// </summary>
        void resultCulc()
        {
            MobController mc = mobCon.GetComponent<MobController>();
            target = mc.monsterParty.targetRound;
            startMob = mm.resultData.spawnMobs;
            maxHP = mm.resultData.maxHPMobs;
            // The division is done in integers before the result is stored in the float, so 1000
            // total HP over 3 mobs gives 333.
            avgHP = maxHP / mm.resultData.spawnMobs;
            totalGold = Random.Range(0, 99999);
            getScore = Random.Range(0, 999999);
            round = mm.resultData.round = gameDatas.Instance.userData.GameData.battleInfo.GetRound();
            destroy = mm.resultData.deathMobs;
            maxDamage = mm.resultData.maxDamage.damage;
            totalDamage = mm.resultData.totalDamage;
            // evaluation is read only after CalcEval has run with target, startMob, avgHP and
            // maxHP.
            evalChr = mm.resultData.CalcEval(target, startMob, avgHP, maxHP);
            evaluation = mm.resultData.evaluation;
        }

        #endregion

        #region　変数　リスト　

        /// <summary>
        /// Set in resultCulc; viewRound, viewDestroy, viewMax and viewTotal pass these to the
        /// resultData rank functions, and resultCulc passes them to CalcEval.
        /// </summary>
        int target;//目標ラウンド
        int startMob;//スポーンしたモブ数

        int maxHP;//総HP
        float avgHP;//平均HP

        #endregion
    }
}
