/*
 * Drives a debug panel that fires test attacks and prints battle state. Each button handler marks
 * a test run, picks targets, builds a damage list for one side from the panel's toggles and
 * buff/debuff combo boxes plus a dummy list for the other side (or two real lists in the
 * heal/damage pairs), fills the current skill's display, scope and hit fields, starts the damage
 * routine on MobController or PlayerController, and hides its own Canvas. Update restores the
 * canvas on a left click or after 30 hidden seconds and rebuilds the debug text every frame. Start
 * must run first, since it creates the lists and finds the scene components the handlers use.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace BattleSystem
{
    public class DebugWindow : MonoBehaviour
    {
        public GameObject charaCutin;
        /// <summary>
        /// Changed only by start, reset and stop; begins true.
        /// </summary>
        private bool paused = true;
        public Text debugText;
        private float timer = 0f;
        /// <summary>
        /// Seconds the canvas has been hidden; Update zeroes it on each frame the canvas is shown
        /// and restores the canvas once it passes 30.
        /// </summary>
        private float hideTimer = 0f;
        public GameObject obj;
        public List<string> generic;
        public List<CommandInput> IP;
        public PlayerController pl;
        public MobController mc;
        public mainmenu mm;
        public EffectController ec;
        private charaCutinMini2 ccm2;
        private MobSkillWindow msw;
        public GameObject comboBox;
        /// <summary>
        /// Update calls ShowGauge on entries 0-2, so this list needs at least three elements.
        /// </summary>
        public List<MobHpBars> mobGauge;
        /// <summary>
        /// Read only by GetDamageListMobs when x is -1; within each HP/MP pair the damage toggle
        /// wins over the heal toggle.
        /// </summary>
        public Toggle HPHeal;
        public Toggle MPHeal;
        public Toggle HPDama;
        public Toggle MPDama;
        public Toggle crit;
        public Toggle miss;
        public Toggle resi;
        public Toggle bloc;
        /// <summary>
        /// Found in Start by object name; SelectedIndex 0 counts as no buff or debuff chosen.
        /// </summary>
        private Kender.uGUI.ComboBox buffs;
        private Kender.uGUI.ComboBox debuffs;
        void Start()
        {
            // Replaces any serialized lists; after Start IP holds six new CommandInput entries.
            generic = new List<string>();
            IP = new List<CommandInput>();
            for(int i = 0;i<6;i++){
                IP.Add(new CommandInput());
            }
            
            pl = GameObject.Find("PlayerController").GetComponent<PlayerController>();
            mc = GameObject.Find("MobController").GetComponent<MobController>();
            mm = GameObject.Find("MainMenu").GetComponent<mainmenu>();
            ec = GameObject.Find("EffectController").GetComponent<EffectController>();
            ccm2 = GameObject.Find("commandFace").GetComponent<charaCutinMini2>();
            msw = GameObject.Find("commandFace").GetComponent<MobSkillWindow>();
            // When createListBox is off on the mainmenu component, the combo box object is
            // deactivated.
            if(!mm.createListBox){
                comboBox.SetActive(false);
            }

            buffs = GameObject.Find("buffs").GetComponent<Kender.uGUI.ComboBox>();
            debuffs = GameObject.Find("debuffs").GetComponent<Kender.uGUI.ComboBox>();
        }

        /// <summary>
        /// Builds the damage list for side s (1 fills MobController.damageList2, anything else
        /// PlayerController.damageList) with range r and value d. hit collects HitList bits and hp
        /// encodes the result: 1 as HP damage gives, 0 as HP heal gives, -1 on a miss. x = -1 reads
        /// the panel; x equal to ResultFlg.NONE or ResultFlg.HP sets only the HP bit and copies x
        /// into hp; any other x leaves hit 0 and hp 1.
        /// </summary>
        public void GetDamageListMobs(int s,int r,int d ,int x = -1){
            string kind = "単体";
            string side = "自軍";
            int hit = 0;
            int hp = 1;
            bool critFlag = false;
            bool resiFlag = critFlag;
            bool blocFlag = critFlag;

            //攻撃側を取得
            if(s == 1){
                // side and kind only feed the log messages; the list choice is made again at the
                // end.
                side = "敵軍";
            }

            //攻撃対象を取得
            switch(r){
                // Range values other than 1 and 2 keep the single-target label.
                case 1:
                    kind = "集団";
                break;
                case 2:
                    kind = "全体";
                break;
            }
            
            switch(x){
                case -1://デバッグボタンの場合
                    if(HPDama.isOn){//HPダメージならば
                        hit |= (int)HitList.HP;
                        hp = 1;
                    }else if(HPHeal.isOn){//HP回復ならば
                        hit |= (int)HitList.HP;
                        hp = 0;
                    }

                    // The MP pair is checked after the HP pair, so when both pairs have a toggle
                    // on the MP choice sets hp: HP damage with MP heal gives hit = HP|MP and hp =
                    // 0.
                    if(MPDama.isOn){//MPダメージならば
                        hit |= (int)HitList.MP;
                        hp = 1;
                    }else if(MPHeal.isOn){//MP回復ならば
                        hit |= (int)HitList.MP;
                        hp = 0;
                    }

                    //状態異常の得失
                    if(buffs.SelectedIndex > 0){//バフを選択したならば
                        // Either combo box above index 0 sets the same EFFECTS bit; which buff or
                        // debuff was picked is not passed on.
                        hit |= (int)HitList.EFFECTS;
                    }else if(debuffs.SelectedIndex > 0){//デバフを選択したならば
                        hit |= (int)HitList.EFFECTS;
                    }
                    
                    //クリティカルの有無
                    if(crit.isOn){
                        // With HP damage and critical on: hit = HP|HIT, hp = 1, critFlag true.
                        hit |= (int)HitList.HIT;
                        critFlag = true;
                    }

                    //ミスの有無
                    if(miss.isOn){
                        // A miss forces hp to -1 whatever the HP/MP toggles chose, keeping their
                        // bits.
                        hit |= (int)HitList.MISS;
                        hp = -1;
                    }

                    //レジストの有無
                    if(resi.isOn){
                        hit |= (int)HitList.RESI;
                        resiFlag = true;
                    }

                    //ブロックの有無
                    if(bloc.isOn){
                        hit |= (int)HitList.BLOC;
                        blocFlag = true;
                    }
                    break;
                // Only the HP bit is set and hp takes x itself, so the caller's x decides damage
                // versus heal.
                case (int)ResultFlg.NONE://ダメージを与えるスキルならば
                case (int)ResultFlg.HP:
                    hit |= (int)HitList.HP;
                    hp = x;
                    break;
            }

            Debug.Log(string.Format("isOn: HH:{0} HD:{1} MH:{2} MD:{3}", HPHeal.isOn, HPDama.isOn, MPHeal.isOn, MPDama.isOn));
            Debug.Log(s + ".Hit："+ hit + "　攻撃or回復：" + hp + " CR:" + critFlag + " Miss：" + miss.isOn + " Resi：" + resi.isOn + " Bloc："+bloc.isOn);

            // Both branches send the same arguments to createDamageList; only the receiving field
            // differs.
            if(s == 1){//敵側の場合
                mc.damageList2 = mm.createDamageList(s,mm.attackNumber,r,d,hp,hit,critFlag,resiFlag,blocFlag);//ダメージリストの設定
            }else{
                pl.damageList = mm.createDamageList(s,mm.attackNumber,r,d,hp,hit,critFlag,resiFlag,blocFlag);//ダメージリストの設定
            }
            Debug.Log("対"+side+kind+"攻撃");
            // Cleared after every list build, including each of the two calls in the heal/damage
            // handlers.
            mm.lastAttack = false;
        }

        /// <summary>
        /// Fills side s's list with zero range, value, hp and hit, every flag false and a final
        /// true argument; handlers call it for the side opposite the one under test.
        /// </summary>
        public void GetDamageListDmy(int s){
            if(s == 1){//敵側の場合
                mc.damageList2 = mm.createDamageList(s,mm.attackNumber,0,0,0,0,false,false,false,true);//ダメージリストの設定;
            }else{
                pl.damageList = mm.createDamageList(s,mm.attackNumber,0,0,0,0,false,false,false,true);//ダメージリストの設定　
            }
        }

        /// <summary>
        /// Differs from enemyDamageOne and enemyDamageGroup by passing d = 1 and display = 1. Enemy
        /// handlers share one order: test flag, target member from the selected group, status view,
        /// the two lists, skill fields, onGroupDamage, then hiding this canvas for Update to
        /// restore.
        /// </summary>
        public void enemyDamageCombo(){
            mm.test = true;
            mc.setTargetMember(mc.selectedGroup);
            mm.statusPanels.showView();
            GetDamageListMobs(1,(int)SELECT_KIND.GROUP,1);//ダメージリストの設定
            GetDamageListDmy(0);//ダメージリストの設定
            mm.bc.attSkill.displayTarget = 0;
            mm.bc.attSkill.scope = (int)SELECT_KIND.GROUP;
            mm.bc.attSkill.display = 1;
            // hit takes attackNumber, the same value just passed to createDamageList.
            mm.bc.attSkill.hit = mm.attackNumber;
            mc.onGroupDamage();
            GetComponent<Canvas>().enabled = false;
        }

        public void enemyDamageOne(){
            mm.test = true;
            mc.setTargetMember(mc.selectedGroup);
            mm.statusPanels.showView();
            GetDamageListMobs(1,(int)SELECT_KIND.ONE,0);//ダメージリストの設定
            GetDamageListDmy(0);//ダメージリストの設定
            mm.bc.attSkill.displayTarget = 0;
            mm.bc.attSkill.scope = (int)SELECT_KIND.ONE;
            mm.bc.attSkill.display = 0;
            mm.bc.attSkill.hit = mm.attackNumber;
            mc.onGroupDamage();
            GetComponent<Canvas>().enabled = false;
        }

        public void enemyDamageGroup(){
            mm.test = true;
            mc.setTargetMember(mc.selectedGroup);
            mm.statusPanels.showView();
            GetDamageListMobs(1,(int)SELECT_KIND.GROUP,0);//100%のダメージリストの設定
            GetDamageListDmy(0);//ダメージリストの設定
            // displayTarget is 1 only in the plain group handlers and 2 only in the plain all
            // handlers; every other handler uses 0.
            mm.bc.attSkill.displayTarget = 1;
            mm.bc.attSkill.scope = (int)SELECT_KIND.GROUP;
            mm.bc.attSkill.display = 0;
            mm.bc.attSkill.hit = mm.attackNumber;
            mc.onGroupDamage();
            GetComponent<Canvas>().enabled = false;
        }

        /// <summary>
        /// Matches enemyDamageGroup except for displayTarget 0 and building the lists before
        /// showView; it still calls onGroupDamage.
        /// </summary>
        public void enemyDamageGroupDelay(){
            mm.test = true;
            mc.setTargetMember(mc.selectedGroup);
            GetDamageListMobs(1,(int)SELECT_KIND.GROUP,0);//100%のダメージリストの設定
            GetDamageListDmy(0);//ダメージリストの設定
            mm.statusPanels.showView();
            mm.bc.attSkill.displayTarget = 0;
            mm.bc.attSkill.scope = (int)SELECT_KIND.GROUP;
            mm.bc.attSkill.display = 0;
            mm.bc.attSkill.hit = mm.attackNumber;
            mc.onGroupDamage();
            GetComponent<Canvas>().enabled = false;
        }

        public void enemyDamageAll(){
            mm.test = true;
            // Only the all-target enemy handlers call setTargetGroup before setTargetMember.
            mc.setTargetGroup();
            mc.setTargetMember(mc.selectedGroup);
            mm.statusPanels.showView();
            GetDamageListMobs(1,(int)SELECT_KIND.ALL,0);//100%のダメージリストの設定
            GetDamageListDmy(0);//ダメージリストの設定
            mm.bc.attSkill.displayTarget = 2;
            mm.bc.attSkill.scope = (int)SELECT_KIND.ALL;
            mm.bc.attSkill.display = 0;
            mm.bc.attSkill.hit = mm.attackNumber;
            mc.onGroupDamage();
            GetComponent<Canvas>().enabled = false;
        }

        public void enemyDamageAllDelay(){
            mm.test = true;
            mc.setTargetGroup();
            mc.setTargetMember(mc.selectedGroup);
            mm.statusPanels.showView();
            GetDamageListMobs(1,(int)SELECT_KIND.ALL,0);//100%のダメージリストの設定
            GetDamageListDmy(0);//ダメージリストの設定
            mm.bc.attSkill.displayTarget = 0;
            mm.bc.attSkill.scope = (int)SELECT_KIND.ALL;
            mm.bc.attSkill.display = 0;
            mm.bc.attSkill.hit = mm.attackNumber;
            mc.onGroupDamage();
            GetComponent<Canvas>().enabled = false;
        }

        /// <summary>
        /// Player handlers skip target selection, build the real list for side 0 and the dummy for
        /// side 1, and start onAllDamage, or onAllDelayDamage in the Delay variants.
        /// </summary>
        public void playerDamageOne(){
            mm.test = true;
            mm.statusPanels.showView();
            GetDamageListMobs(0,(int)SELECT_KIND.ONE,0);//100%のダメージリストの設定
            GetDamageListDmy(1);//ダメージリストの設定
            mm.bc.attSkill.displayTarget = 0;
            mm.bc.attSkill.scope = (int)SELECT_KIND.ONE;
            mm.bc.attSkill.display = 0;
            mm.bc.attSkill.hit = mm.attackNumber;
            pl.onAllDamage();
            GetComponent<Canvas>().enabled = false;
        }

        public void playerDamageGroup(){
            mm.test = true;
            mm.statusPanels.showView();
            GetDamageListMobs(0,(int)SELECT_KIND.GROUP,0);//100%のダメージリストの設定
            GetDamageListDmy(1);//ダメージリストの設定
            mm.bc.attSkill.displayTarget = 1;
            mm.bc.attSkill.scope = (int)SELECT_KIND.GROUP;
            mm.bc.attSkill.display = 0;
            mm.bc.attSkill.hit = mm.attackNumber;
            pl.onAllDamage();
            GetComponent<Canvas>().enabled = false;
        }

        public void playerDamageGroupDelay(){
            mm.test = true;
            mm.statusPanels.showView();
            GetDamageListMobs(0,(int)SELECT_KIND.GROUP,0);//100%のダメージリストの設定
            GetDamageListDmy(1);//ダメージリストの設定
            mm.bc.attSkill.displayTarget = 0;
            mm.bc.attSkill.scope = (int)SELECT_KIND.GROUP;
            mm.bc.attSkill.display = 0;
            mm.bc.attSkill.hit = mm.attackNumber;
            pl.onAllDelayDamage();
            GetComponent<Canvas>().enabled = false;
        }

        public void playerDamageAll(){
            mm.test = true;
            mm.statusPanels.showView();
            GetDamageListMobs(0,(int)SELECT_KIND.ALL,0);//100%のダメージリストの設定
            GetDamageListDmy(1);//ダメージリストの設定
            mm.bc.attSkill.displayTarget = 2;
            mm.bc.attSkill.scope = (int)SELECT_KIND.ALL;
            mm.bc.attSkill.display = 0;
            mm.bc.attSkill.hit = mm.attackNumber;
            pl.onAllDamage();
            GetComponent<Canvas>().enabled = false;
        }

        public void playerDamageAllDelay(){
            mm.test = true;
            mm.statusPanels.showView();
            GetDamageListMobs(0,(int)SELECT_KIND.ALL,0);//100%のダメージリストの設定
            GetDamageListDmy(1);//ダメージリストの設定
            mm.bc.attSkill.displayTarget = 0;
            mm.bc.attSkill.scope = (int)SELECT_KIND.ALL;
            mm.bc.attSkill.display = 0;
            mm.bc.attSkill.hit = mm.attackNumber;
            pl.onAllDelayDamage();
            GetComponent<Canvas>().enabled = false;
        }

        //召喚演出を出す
        public void callSummons(){
            // Shows only the effect; no damage lists or skill fields are set before the canvas
            // hides.
            mm.test = true;
            ec.showAllRoundEffect();
            GetComponent<Canvas>().enabled = false;
        }

        /// <summary>
        /// Builds two real lists and no dummy: side 0 gets x = 0 and side 1 gets x = 1, which
        /// become hp when they equal ResultFlg.NONE or ResultFlg.HP.
        /// </summary>
        public void PlayerHealEnemyDamage(){
            mm.test = true;
            mc.setTargetMember(mc.selectedGroup);
            mm.statusPanels.showView();
            GetDamageListMobs(0,(int)SELECT_KIND.ONE,0,0);
            GetDamageListMobs(1,(int)SELECT_KIND.ONE,0,1);
            mm.bc.attSkill.displayTarget = 0;
            mm.bc.attSkill.scope = (int)SELECT_KIND.ONE;
            mm.bc.attSkill.display = 0;
            mm.bc.attSkill.hit = mm.attackNumber;
            mc.onGroupDamage();
            GetComponent<Canvas>().enabled = false;
        }

        /// <summary>
        /// Mirror of PlayerHealEnemyDamage with sides swapped; PlayerController's onAllDamage
        /// starts the sequence.
        /// </summary>
        public void EnemyHealPlayerDamage(){
            mm.test = true;
            mc.setTargetMember(mc.selectedGroup);
            mm.statusPanels.showView();
            GetDamageListMobs(1,(int)SELECT_KIND.ONE,0,0);
            GetDamageListMobs(0,(int)SELECT_KIND.ONE,0,1);
            mm.bc.attSkill.displayTarget = 0;
            mm.bc.attSkill.scope = (int)SELECT_KIND.ONE;
            mm.bc.attSkill.display = 0;
            mm.bc.attSkill.hit = mm.attackNumber;
            pl.onAllDamage();
            GetComponent<Canvas>().enabled = false;
        }

        public void exit(){
            // Any object named battleDatas is destroyed before testMenu is loaded.
            if(GameObject.Find("battleDatas") != null){
                Destroy(GameObject.Find("battleDatas"));
            }
            Application.LoadLevel("testMenu");
        }

        public void hide(){
            GetComponent<Canvas>().enabled = false;
        }
        
        public void show(){
            GetComponent<Canvas>().enabled = true;
        }

        public void start(){
            // reset sets paused, so start clears it afterwards; the result is timer 0 and not
            // paused.
            reset();
            paused = false;
        }
        public void reset()
        {
            timer = 0f;
            paused = true;
        }

        public void stop(){
            paused = true;
        }

        public void dm(string txt){
            // generic is recreated empty in Start, so messages added earlier are dropped.
            generic.Add(txt);
        }

        void Update()
        {
            // While hidden, a left click or more than 30 seconds restores the canvas with the face
            // panel, status panel and first three mob gauges; the next frame sees it enabled and
            // zeroes hideTimer.
            if(!GetComponent<Canvas>().enabled){
                hideTimer += Time.deltaTime;
                if (Input.GetMouseButtonDown(0) || hideTimer > 30)
                {
                    GetComponent<Canvas>().enabled = true;
                    ccm2.movePanel(true);
                    mm.statusPanels.showStatus();
                    for(int i = 0;i<3;++i){
                        mobGauge[i].ShowGauge();
                    } 

                }
            }else{
                hideTimer = 0f;
            }

            // Assigned with = each frame, so the text is rebuilt rather than growing across
            // frames.
            mm.debugText.text = "\n難度Ⅰ：" + gameDatas.Instance.userData.GameData.difficulty +"　/ 難度Ⅱ：" + gameDatas.Instance.userData.GameData.difficulty2;

            if (mm.bc.cmdInputNow != null)
            {
                // When GetAttack() returns 0 the group prints as ** with attackNo only; otherwise
                // indexNo[0] gives the member, as indexNo[1] does for the target below.
                if (mm.bc.cmdInputNow.GetAttack() == 0)
                {
                    mm.debugText.text += "\n攻撃：**組" + mm.bc.cmdInputNow.attackNo + "番";
                }
                else
                {
                    mm.debugText.text += "\n攻撃：" + mm.bc.cmdInputNow.attackNo + "組" + mm.bc.cmdInputNow.indexNo[0] + "番";
                }

                if (mm.bc.cmdInputNow.GetTarget() == 0)
                {
                    mm.debugText.text += "\n目標：**組" + mm.bc.cmdInputNow.targetNo + "番";
                }
                else
                {
                    mm.debugText.text += "\n目標：" + mm.bc.cmdInputNow.targetNo + "組" + mm.bc.cmdInputNow.indexNo[1] + "番";
                }

                mm.debugText.text += "\ndeadlyFlag=" + mc.deadlyFlag + " collectDeath=" + mc.collectDeath;

                if (mm.bc.initiative != null)
                {
                    int cmdidx;
                    int t;
                    int s;
                    string color;
                    string side;
                    // Finds the current command in the player or monster command list (monsters
                    // also match indexNo[0]), then the initiative entry with that side and cmdIdx;
                    // t is -1 when none matches and no row turns red.
                    if (mm.bc.cmdInputNow.pattern == (int)COMMAND_PATTERN.PLAYER_SINGLE || mm.bc.cmdInputNow.pattern == (int)COMMAND_PATTERN.PLAYER_ALL)
                    {
                        cmdidx = mm.bc.cmdInputplayer.FindIndex(a => a.attackNo == mm.bc.cmdInputNow.attackNo);
                        t = mm.bc.initiative.dat.FindIndex(a => a.side == (int)ACTOR_CATEGORY.PLAYER && a.cmdIdx == cmdidx);
                    }
                    else
                    {
                        cmdidx = mm.bc.cmdInputmonster.FindIndex(a => a.attackNo == mm.bc.cmdInputNow.attackNo && a.indexNo[0] == mm.bc.cmdInputNow.indexNo[0]);
                        t = mm.bc.initiative.dat.FindIndex(a => a.side == (int)ACTOR_CATEGORY.MONSTER && a.cmdIdx == cmdidx);
                    }
                    // Lists each initiative entry with the current actor in red: two-digit
                    // position, P or E (each non-player side prints E), number, group number,
                    // command index and speed to three decimals.
                    for (s = 0; s < mm.bc.initiative.dat.Count; s++)
                    {
                        color = "<color=white>";
                        if (t == s)
                        {
                            color = "<color=red>";
                        }
                        side = "E";
                        if (mm.bc.initiative.dat[s].side == (int)ACTOR_CATEGORY.PLAYER)
                        {
                            side = "P";
                        }
                        mm.debugText.text += string.Format(color + "\n {0:D2}番　side:{1} No:{2,2} GNo:{3,3} cmdIdx:{4,2} Speed:{5,3:F3} </color>", s, side, mm.bc.initiative.dat[s].no, mm.bc.initiative.dat[s].gno, mm.bc.initiative.dat[s].cmdIdx, mm.bc.initiative.dat[s].val);
                    }
                }
            }
        }
    }
}
