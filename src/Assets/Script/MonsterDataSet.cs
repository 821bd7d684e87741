/*
 * Holds one monster's data and turns its base, growth and level into battle stats scaled by
 * difficulty. Create sets the level, recomputes every stat, fills HP and MP and scales the exp and
 * gold rewards. Stat recalculation runs the per-stat formulas first and then FinalStatus, which
 * adds the active rise and fall buffs and may apply a break multiplier. Passive values are summed
 * into a separate AbilityData from skill lists, and the HPmax, MPmax, POW, TEC, MND and SHE
 * getters refresh their passive field from the global skill data on every read. Difficulty
 * settings come from the global gameDatas singleton.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// モンスターデータクラス
/// </summary>
[System.SerializableAttribute]
public class MonsterDataSet {
  public int id;					// ID
  public string name;             //モンスター名
  public int identifier;          //固有コード
  public int size;                //モンスターのサイズ
  public int tribe;               //モンスターの種族ID
  public int level;               //モンスターのレベル
  public int actCount;            //1ターンの行動回数
  public int type;                //キャラクタータイプ
  public int hateBasic;           //常時ヘイト値
  public int hateWartime;         //戦時ヘイト値
  
  public AbilityData basic;       //モンスターの初期値
  public AbilityData growth;      //モンスターの成長値
  /// <summary>
  /// Filled only by the SetPassive methods; the stat formulas below do not read it.
  /// </summary>
  public AbilityData passive;     //モンスターのパッシブスキルによる増減値
  /// <summary>
  /// Working values after recalculation; HP and MP current values live here too.
  /// </summary>
  public AbilityData status;		//モンスターの能力値

  public int goldRate;            // ゴールド獲得補正
  public int expRate;             // MAA獲得補正
  /// <summary>
  /// Each entry's rating is its weight in GetItemIndex.
  /// </summary>
  public List<DropRate> itemDrops;      //お宝ドロップ

  public int personalAI;          //行動選択の優先種の種類
  public int targetSelector;      //キャラ選択傾向
  public int damageDecrease;      //攻撃を受けた際のダメージの増加割合／減少割合

  public int mgType;              // メイン武器タイプ
  public int mgRate;              // メイン武器攻撃力補正値
  public int mgDecrease;          // メイン武器攻撃命中率補正値
  public int sgType;              // サブ武器タイプ
  public int sgRate;              // サブ武器攻撃力補正値
  public int sgDecrease;          // サブ武器攻撃命中率補正値

  public ActiveM activeM;               //通常行動
  public PassiveM passiveM;             //弱点攻撃行動

  /// <summary>
  /// Read by index in CheckStatusLevel; the index must be below the list's count.
  /// </summary>
  public List<int> resist;
  public int publicKilling;       //完全封印属性のデバフ発生率UP 50以上で登場

  public List<string> image;            //モンスターの外見（通常時と状態異常時の２つある場合に対応）
  public string constitution;           //モンスターの特徴
  public string weakness;               //弱点攻撃を無効にする方法
  
  public bool unitChanged;        //化けの皮が剥がれたか

  /// <summary>
  /// Eight slots whose order matches the stats in FinalStatus: HP max, MP max, pow, def, agi, tec,
  /// mnd, she.
  /// </summary>
  public Buff rise;               //上昇状態
  public Buff fall;               //減少状態
  public Buff buff;               //バフ状態
  public Buff debuff;             //デバフ状態(味方に対する状態異常バフ)    
  

  /// <summary>
  /// 初期化
  /// </summary>
  public MonsterDataSet() {
    id = -1;
    name = string.Empty;
    identifier = 0;
    size = 0;
    tribe = 0;
    level = 0;
    actCount = 1;
    type = 0;
    hateBasic = 0;
    hateWartime = 0;
    basic = new AbilityData();
    growth = new AbilityData();
    passive = new AbilityData();
    status = new AbilityData();
    goldRate = 0;
    expRate = 0;
    itemDrops = new List<DropRate>();
    personalAI = 1;
    targetSelector = 0;
    damageDecrease = 0;
    mgType = 0;
    mgRate = 0;
    mgDecrease = 0;
    sgType = 0;
    sgRate = 0;
    sgDecrease = 0;
    activeM = new ActiveM();
    passiveM = new PassiveM();
    resist = new List<int>();
    publicKilling = 0;
    image = new List<string>();
    constitution = string.Empty;
    weakness = string.Empty;
    unitChanged = false;
    rise = new Buff(8);
    fall = new Buff(8);
    buff = new Buff();
    debuff = new Buff();
  }


  /// <summary>
  /// 初期化
  /// </summary>
  public MonsterDataSet(MonsterDataSet dat) {
    // Deep copy: nested objects and lists are rebuilt so the new monster shares no mutable state
    // with the source.
    this.id = dat.id;
    this.name = dat.name;
    this.identifier = dat.identifier;
    this.size = dat.size;
    this.tribe = dat.tribe;
    this.level = dat.level;
    this.actCount = dat.actCount;
    this.type = dat.type;
    this.hateBasic = dat.hateBasic;
    this.hateWartime = dat.hateWartime;
    this.basic = new AbilityData(dat.basic);
    this.growth = new AbilityData(dat.growth);
    this.passive = new AbilityData(dat.passive);
    this.status = new AbilityData(dat.status);
    this.goldRate = dat.goldRate;
    this.expRate = dat.expRate;
    this.itemDrops = CloneObj.CloneObject(dat.itemDrops);
    this.personalAI = dat.personalAI;
    this.targetSelector = dat.targetSelector;
    this.damageDecrease = dat.damageDecrease;
    this.mgType = dat.mgType;
    this.mgRate = dat.mgRate;
    this.mgDecrease = dat.mgDecrease;
    this.sgType = dat.sgType;
    this.sgRate = dat.sgRate;
    this.sgDecrease = dat.sgDecrease;
    this.activeM = new ActiveM(dat.activeM);
    this.passiveM = new PassiveM(dat.passiveM);
    this.resist = CloneObj.CloneObject(dat.resist);
    this.publicKilling = dat.publicKilling;
    this.image = CloneObj.CloneObject(dat.image);
    this.constitution = dat.constitution;
    this.weakness = dat.weakness;
    this.unitChanged = dat.unitChanged;
    // A null rise or fall buff is replaced with a fresh eight-slot Buff, since GetRiseFall reads
    // eight entries.
    this.rise = dat.rise != null ? CloneObj.CloneObject(dat.rise) : new Buff(8);
    this.fall = dat.fall != null ? CloneObj.CloneObject(dat.fall) : new Buff(8);
    this.buff = dat.buff != null ? CloneObj.CloneObject(dat.buff) : new Buff();
    this.debuff = dat.debuff != null ? CloneObj.CloneObject(dat.debuff) : new Buff();
  }


  /// <summary>
  /// 各データを設定
  /// </summary>
  /// <param name="dat"></param>
  public void Set(MonsterDataSet dat) {
    this.id = dat.id;
    this.name = dat.name;
    this.identifier = dat.identifier;
    this.size = dat.size;
    this.tribe = dat.tribe;
    this.level = dat.level;
    this.actCount = dat.actCount;
    this.type = dat.type;
    this.hateBasic = dat.hateBasic;
    this.hateWartime = dat.hateWartime;
    // Ability data and the action sets are copied into the existing objects, while lists and buffs
    // are replaced with clones.
    this.basic.Set(dat.basic);
    this.growth.Set(dat.growth);
    this.passive.Set(dat.passive);
    this.status.Set(dat.status);
    this.goldRate = dat.goldRate;
    this.expRate = dat.expRate;
    this.itemDrops = CloneObj.CloneObject(dat.itemDrops);
    this.personalAI = dat.personalAI;
    this.targetSelector = dat.targetSelector;
    this.damageDecrease = dat.damageDecrease;
    this.mgType = dat.mgType;
    this.mgRate = dat.mgRate;
    this.mgDecrease = dat.mgDecrease;
    this.sgType = dat.sgType;
    this.sgRate = dat.sgRate;
    this.sgDecrease = dat.sgDecrease;
    this.activeM.Set(dat.activeM);
    this.passiveM.Set(dat.passiveM);
    this.resist = CloneObj.CloneObject(dat.resist);
    this.publicKilling = dat.publicKilling;
    this.image = CloneObj.CloneObject(dat.image);
    this.constitution = dat.constitution;
    this.weakness = dat.weakness;
    this.unitChanged = dat.unitChanged;
    this.rise = CloneObj.CloneObject(dat.rise);
    this.fall = CloneObj.CloneObject(dat.fall);
    this.buff = CloneObj.CloneObject(dat.buff);
    this.debuff = CloneObj.CloneObject(dat.debuff);
  }


  /// <summary>
  /// UseRecast変更
  /// </summary>
  /// <param name="sid"></param>
  public void SetRecast(int sid) {
    // The skill is looked up by id, and its position in activeM.skills is what gets passed on.
    this.activeM.SetRecast(this.activeM.skills.FindIndex(a => a.id == sid));
  }


  /// <summary>
  /// ウォール値を配置する
  /// </summary>
  /// <param name="buffListRemain"></param>
  public void SetWall(int buffListRemain) {
    // The wall is a percentage of max HP, passed in both value slots; e.g. HPmax 400 and 25 give
    // 100. Reading HPmax also refreshes the passive HP value.
    this.buff.SetBuff("BU012", (int)((double)HPmax * (double)buffListRemain / 100.0), (int)((double)HPmax * (double)buffListRemain / 100.0));
  }


  /// <summary>
  /// ダメージ計算
  /// </summary>
  public bool SubHP(int dam) {
    // The wall buff takes the damage first, and only what SubWall returns reaches HP.
    int damage = this.buff.SubWall(dam);
    this.status.hp.Sub(damage);
    return this.status.hp.Check();
  }


  /// <summary>
  /// HP
  /// </summary>
  public double HP {
    get {
      return this.status.hp.now;
    }
  }


  /// <summary>
  /// MP
  /// </summary>
  public double MP {
    get {
      return this.status.mp.now;
    }
  }


  /// <summary>
  /// HPmax
  /// </summary>
  public double HPmax {
    get {
      // Rebuilds passive.hp.max from skills whose id equals this monster's id, then returns
      // status.hp.max; that stored max does not include the passive value.
      this.SetPassiveHpMax(gameDatas.Instance.userData.SkillData.FindAll(a => a.id == this.id));
      return this.status.hp.max;
    }
  }


  /// <summary>
  /// MPmax
  /// </summary>
  public double MPmax {
    get {
      this.SetPassiveMpMax(gameDatas.Instance.userData.SkillData.FindAll(a => a.id == this.id));
      return this.status.mp.max;
    }
  }


  /// <summary>
  /// POW
  /// </summary>
  public double POW {
    get {
      this.SetPassivePow(gameDatas.Instance.userData.SkillData.FindAll(a => a.id == this.id));
      return this.status.pow;
    }
  }


  /// <summary>
  /// TEC
  /// </summary>
  public double TEC {
    get {
      this.SetPassiveTec(gameDatas.Instance.userData.SkillData.FindAll(a => a.id == this.id));
      return this.status.tec;
    }
  }


  /// <summary>
  /// MND
  /// </summary>
  public double MND {
    get {
      this.SetPassiveMnd(gameDatas.Instance.userData.SkillData.FindAll(a => a.id == this.id));
      return this.status.mnd;
    }
  }


  /// <summary>
  /// SHE
  /// </summary>
  public double SHE {
    get {
      this.SetPassiveShe(gameDatas.Instance.userData.SkillData.FindAll(a => a.id == this.id));
      return this.status.she;
    }
  }


  /// <summary>
  /// HP / Max HP
  /// </summary>
  public double HPPer {
    get {
      // Current HP as a percent, e.g. 30 of 120 gives 25.0.
      return ((double)this.status.hp.now / (double)this.status.hp.max) * 100.0;
    }
  }


  /// <summary>
  /// 難易度情報
  /// </summary>
  private GameDataSet gamedata {
    get {
      // Shortcut to the global difficulty settings used by every formula below.
      return gameDatas.Instance.userData.GameData;
    }
  }


  /// <summary>
  /// プレイヤー情報
  /// </summary>
  private PlayerPartyDataSet ppdata {
    get {
      return gameDatas.Instance.userData.PlayerPartyData;
    }
  }


  #region パッシブ
  /// <summary>
  /// パッシブ初期化
  /// </summary>
  public void ClearPassive() {
    this.passive.Clear();
  }

  /// <summary>
  /// パッシブを全て設定する
  /// </summary>
  /// <param name="dat"></param>
  public void SetAllPassive(List<SkillDataSet> dat) {
    // Each call zeroes its own passive field before summing, so calling this again does not
    // double-count.
    this.SetPassiveHpMax(dat);
    this.SetPassiveMpMax(dat);
    this.SetPassivePow(dat);
    this.SetPassiveDef(dat);
    this.SetPassiveAgi(dat);
    this.SetPassiveTec(dat);
    this.SetPassiveMnd(dat);
    this.SetPassiveShe(dat);
  }


  /// <summary>
  /// HPMaxのパッシブを設定する
  /// </summary>
  /// <param name="dat"></param>
  public void SetPassiveHpMax(List<SkillDataSet> dat) {
    // Reset before summing, so an empty skill list leaves the value at 0.
    this.passive.hp.max = 0;
    foreach (SkillDataSet a in dat) {
      a.SetStatusPassiveHpMax(this.passive);
    }
  }


  /// <summary>
  /// MPMaxのパッシブを設定する
  /// </summary>
  /// <param name="dat"></param>
  public void SetPassiveMpMax(List<SkillDataSet> dat) {
    this.passive.mp.max = 0;
    foreach (SkillDataSet a in dat) {
      a.SetStatusPassiveMpMax(this.passive);
    }
  }

  /// <summary>
  /// 攻撃のパッシブを設定する
  /// </summary>
  /// <param name="dat"></param>
  public void SetPassivePow(List<SkillDataSet> dat) {
    this.passive.pow = 0;
    foreach (SkillDataSet a in dat) {
      a.SetStatusPassivePow(this.passive);
    }
  }


  /// <summary>
  /// 防御のパッシブを設定する
  /// </summary>
  /// <param name="dat"></param>
  public void SetPassiveDef(List<SkillDataSet> dat) {
    this.passive.def = 0;
    foreach (SkillDataSet a in dat) {
      a.SetStatusPassiveDef(this.passive);
    }
  }


  /// <summary>
  /// 素早さのパッシブを設定する
  /// </summary>
  /// <param name="dat"></param>
  public void SetPassiveAgi(List<SkillDataSet> dat) {
    this.passive.agi = 0;
    foreach (SkillDataSet a in dat) {
      a.SetStatusPassiveAgi(this.passive);
    }
  }


  /// <summary>
  /// 回復のパッシブを設定する
  /// </summary>
  /// <param name="dat"></param>
  public void SetPassiveTec(List<SkillDataSet> dat) {
    this.passive.tec = 0;
    foreach (SkillDataSet a in dat) {
      a.SetStatusPassiveTec(this.passive);
    }
  }


  /// <summary>
  /// 精神力のパッシブを設定する
  /// </summary>
  /// <param name="dat"></param>
  public void SetPassiveMnd(List<SkillDataSet> dat) {
    this.passive.mnd = 0;
    foreach (SkillDataSet a in dat) {
      a.SetStatusPassiveMnd(this.passive);
    }
  }


  /// <summary>
  /// 補助のパッシブを設定する
  /// </summary>
  /// <param name="dat"></param>
  public void SetPassiveShe(List<SkillDataSet> dat) {
    this.passive.she = 0;
    foreach (SkillDataSet a in dat) {
      a.SetStatusPassiveShe(this.passive);
    }
  }
  #endregion


  #region ステータス再計算
  /// <summary>
  /// 各ステータスを再計算する
  /// </summary>
  public void SetAllStatus(int breakCounter) {
    // The base stats must be computed before FinalStatus, because it adds to and multiplies the
    // values stored here.
    this.SetStatusHpMax();
    this.SetStatusMpMax();
    this.SetStatusPow();
    this.SetStatusDef();
    this.SetStatusAgi();
    this.SetStatusTec();
    this.SetStatusMnd();
    this.SetStatusShe();
    this.FinalStatus(breakCounter);
  }

  /// <summary>
  /// HPマックスを再計算する
  /// </summary>
  public void SetStatusHpMax() {
    this.status.hp.SetMax(CalcHPMax());
  }


  /// <summary>
  /// MPマックスを再計算する
  /// </summary>
  public void SetStatusMpMax() {
    this.status.mp.SetMax(CalcMPMax());
  }


  /// <summary>
  /// 攻撃力を再計算する
  /// </summary>
  public void SetStatusPow() {
    this.status.pow = CalcPow();
  }


  /// <summary>
  /// 防御力を再計算する
  /// </summary>
  public void SetStatusDef() {
    this.status.def = CalcDef();
  }


  /// <summary>
  /// 素早さを再計算する
  /// </summary>
  public void SetStatusAgi() {
    this.status.agi = CalcAgi();
  }


  /// <summary>
  /// 回復力を再計算する
  /// </summary>
  public void SetStatusTec() {
    this.status.tec = CalcTec();
  }


  /// <summary>
  /// 精神力を再計算する
  /// </summary>
  public void SetStatusMnd() {
    this.status.mnd = CalcMnd();
  }


  /// <summary>
  /// 補助精度を再計算する
  /// </summary>
  public void SetStatusShe() {
    this.status.she = CalcShe();
  }


  /// <summary>
  /// 最終ステータス算出
  /// </summary>
  public void FinalStatus(int breakCounter) {
    // Indices 0 to 7 are HP max, MP max, pow, def, agi, tec, mnd and she, in that order.
    List<int> stts = new List<int> { 0, 0, 0, 0, 0, 0, 0, 0 };
    GetRiseFall(ref stts);
    this.status.hp.SetMax(this.status.hp.max + stts[0]);
    this.status.mp.SetMax(this.status.mp.max + stts[1]);
    // These are +=, so calling FinalStatus again without recomputing the base stats stacks the
    // buffs.
    this.status.pow += stts[2];
    this.status.def += stts[3];
    this.status.agi += stts[4];
    this.status.tec += stts[5];
    this.status.mnd += stts[6];
    this.status.she += stts[7];
    // During a break, every stat except HP and MP is scaled by 1.25 plus the BU026 value over 100;
    // e.g. pow 200 with 20 becomes 290.
    if (breakCounter > 0) {
      float val = (float)this.buff.CheckBuff("BU026") / 100.0f;
      this.status.pow = (int)((float)this.status.pow * (1.25f + val));
      this.status.def = (int)((float)this.status.def * (1.25f + val));
      this.status.agi = (int)((float)this.status.agi * (1.25f + val));
      this.status.tec = (int)((float)this.status.tec * (1.25f + val));
      this.status.mnd = (int)((float)this.status.mnd * (1.25f + val));
      this.status.she = (int)((float)this.status.she * (1.25f + val));
    }
  }

  /// <summary>
  /// 上昇／下降を取得し上乗せする
  /// </summary>
  public void GetRiseFall(ref List<int> stt) {
    for (int cnt = 0; cnt < stt.Count; cnt++) {
      // Only slots with remaining turns count; the rise power and the fall power are summed, e.g.
      // 30 and -10 give 20.
      stt[cnt] = (this.rise.data[cnt].remain != 0) ? (int)this.rise.data[cnt].power : 0;
      stt[cnt] = (this.fall.data[cnt].remain != 0) ? stt[cnt] + (int)this.fall.data[cnt].power : stt[cnt];
    }
  }
  #endregion


  #region ステータス計算
  /// <summary>
  /// HPマックスを計算する
  /// </summary>
  public int CalcHPMax() {
    // (basic + level * growth) times (1 + (difficulty - 2 + difficulty * difficulty2) *
    // DiffFact()), with a floor of 25. E.g. basic 100, growth 10 and level 5 give 150; difficulty
    // 2 with difficulty2 0 gives a factor of 1, so the result is 150.
    int hp = (int)((this.basic.hp.max + this.level * this.growth.hp.max) * (1 + ((this.gamedata.difficulty - 2 + this.gamedata.difficulty * this.gamedata.difficulty2) * this.gamedata.DiffFact())));
    return (hp < 25) ? 25 : hp;
  }


  /// <summary>
  /// MPマックスを計算する
  /// </summary>
  public int CalcMPMax() {
    int mp = (int)((this.basic.mp.max + this.level * this.growth.mp.max) * (1 + ((this.gamedata.difficulty - 2 + this.gamedata.difficulty * this.gamedata.difficulty2) * this.gamedata.DiffFact())));
    return (mp < 25) ? 25 : mp;
  }


  /// <summary>
  /// 攻撃力を計算する
  /// </summary>
  public int CalcPow() {
    // (basic + level * growth) times (1 + ((difficulty - 2) * 0.4 + difficulty * difficulty2) *
    // 0.15), truncated, with a floor of 50. E.g. a raw 100 at difficulty 3 with difficulty2 0 gets
    // a factor of 1.06 and comes out at about 106.
    int pow = (int)((this.basic.pow + this.level * this.growth.pow) * (1.0f + (((this.gamedata.difficulty - 2) * 0.4f + this.gamedata.difficulty * this.gamedata.difficulty2) * 0.15f)));
    return (pow < 50) ? 50 : pow;
  }


  /// <summary>
  /// 防御力を計算する
  /// </summary>
  public int CalcDef() {
    // Same difficulty formula and floor of 50 as CalcPow; CalcAgi through CalcShe below follow it
    // too.
    int def = (int)((this.basic.def + this.level * this.growth.def) * (1.0f + (((this.gamedata.difficulty - 2) * 0.4f + this.gamedata.difficulty * this.gamedata.difficulty2) * 0.15f)));
    return (def < 50) ? 50 : def;
  }


  /// <summary>
  /// 素早さを計算する
  /// </summary>
  public int CalcAgi() {
    int agi = (int)((this.basic.agi + this.level * this.growth.agi) * (1.0f + (((this.gamedata.difficulty - 2) * 0.4f + this.gamedata.difficulty * this.gamedata.difficulty2) * 0.15f)));
    return (agi < 50) ? 50 : agi;
  }


  /// <summary>
  /// 回復力を計算する
  /// </summary>
  public int CalcTec() {
    int tec = (int)((this.basic.tec + this.level * this.growth.tec) * (1.0f + (((this.gamedata.difficulty - 2) * 0.4f + this.gamedata.difficulty * this.gamedata.difficulty2) * 0.15f)));
    return (tec < 50) ? 50 : tec;
  }


  /// <summary>
  /// 精神力を計算する
  /// </summary>
  public int CalcMnd() {
    int mnd = (int)((this.basic.mnd + this.level * this.growth.mnd) * (1.0f + (((this.gamedata.difficulty - 2) * 0.4f + this.gamedata.difficulty * this.gamedata.difficulty2) * 0.15f)));
    return (mnd < 50) ? 50 : mnd;
  }


  /// <summary>
  /// 補助精度を計算する
  /// </summary>
  public int CalcShe() {
    int she = (int)((this.basic.she + this.level * this.growth.she) * (1.0f + (((this.gamedata.difficulty - 2) * 0.4f + this.gamedata.difficulty * this.gamedata.difficulty2) * 0.15f)));
    return (she < 50) ? 50 : she;
  }
  #endregion


  #region 後処理設定
  /// <summary>
  /// 経験値計算
  /// </summary>
  public int CalExp() {
    // expRate times (1 + (difficulty + difficulty2 - 2) * 0.1 * DiffFact()), at least 1. Create
    // writes the result back into expRate, so each further Create scales it again.
    int ret = (int)((float)this.expRate + (float)this.expRate * (this.gamedata.difficulty + this.gamedata.difficulty2 - 2) * 0.1f * this.gamedata.DiffFact());
    return (ret < 1) ? 1 : ret;
  }


  /// <summary>
  /// ゴールド計算
  /// </summary>
  public int CalGold() {
    // Same formula as CalExp, applied to goldRate, with a minimum of 1.
    int ret = (int)((float)this.goldRate + (float)this.goldRate * (this.gamedata.difficulty + this.gamedata.difficulty2 - 2) * 0.1f * this.gamedata.DiffFact());
    return (ret < 1) ? 1 : ret;
  }


  /// <summary>
  /// お宝ドロップアイテム決定
  /// </summary>
  /// <returns></returns>
  public int GetItemIndex() {
    NTRandomSelect rnd = new NTRandomSelect();
    for (int cnt = 0; cnt < this.itemDrops.Count; cnt++) {
      // Each entry's index is added with its rating as its weight, and one index is drawn.
      rnd.Add(cnt, this.itemDrops[cnt].rating);
    }
    return rnd.Gets(1)[0];
  }
  #endregion


  /// <summary>
  /// 生成
  /// </summary>
  /// <param name="lv"></param>
  public void Create(int lv, int breakCounter) {
    // The level must be set before SetAllStatus, because every formula uses it.
    this.level = this.gamedata.CalLevel(lv);
    this.SetAllStatus(breakCounter);
    // HP and MP are filled only after their new maxima are set.
    this.status.hp.Max();
    this.status.mp.Max();
    this.expRate = this.CalExp();
    this.goldRate = this.CalGold();
  }


  /// <summary>
  /// ステータスレベル取得
  /// </summary>
  /// <returns></returns>
  public int CheckStatusLevel(int cnt) {
    int val = this.resist[cnt];
    // Maps resistance to a level from 0 to 8: 90 and up gives 0, 75 gives 1, 50 gives 2, 25 gives
    // 3, 1 to 24 gives 4, 0 gives 5, -1 to -24 gives 6, -25 to -49 gives 7, and -50 or lower gives
    // 8. E.g. 60 gives 2 and -30 gives 7.
    return (val >= 90) ? 0 : (val >= 75) ? 1 : (val >= 50) ? 2 : (val >= 25) ? 3 : (val >= 1) ? 4 : (val == 0) ? 5 : (val <= -50) ? 8 : (val <= -25) ? 7 : 6;
  }


  /// <summary>
  /// 不適切チェック
  /// </summary>
  /// <returns></returns>
  public int CheckImproper() {
    return this.debuff.CheckImproper();
  }


  /// <summary>
  /// レア率
  /// </summary>
  /// <returns></returns>
  public int CheckRate() {
    // Returns 3 if either BU013 or BU014 is present, otherwise 1.
    int rate = ((FindBuff(13) || this.FindBuff(14)) ? 3 : 1);
    return rate;
  }


  /// <summary>
  /// バフ検索
  /// </summary>
  /// <returns></returns>
  public bool FindBuff(int no) {
    // The number is zero-padded to three digits, e.g. 13 becomes "BU013".
    string id = "BU" + no.ToString("000");
    return this.buff.FindBuff(id);
  }


  /// <summary>
  /// デバフ検索
  /// </summary>
  /// <returns></returns>
  public bool FindDebuff(int no) {
    string id = "DE" + no.ToString("000");
    return this.debuff.FindBuff(id);
  }

  /// <summary>
  /// MP減らす
  /// </summary>
  public int SubMP(int val) {
    this.status.mp.Sub(val);
    return this.status.mp.now;
  }


  /// <summary>
  /// MP増やす
  /// </summary>
  public int AddMP(int val) {
    this.status.mp.Add(val);
    return this.status.mp.now;
  }


  /// <summary>
  /// ターゲットの死活状態を取得
  /// </summary>
  public int GetTargetPoint() {
    // Current HP times defense, e.g. 50 and 100 give 5000; it is 0 once HP reaches 0.
    return this.status.hp.now * this.status.def;
  }

  /// <summary>
  /// モンスター情報のクリア
  /// </summary>
  public void Clear() {
    // Only the id and name are reset; stats, buffs and lists keep their values.
    this.id = -1;
    this.name = null;
  }
}
