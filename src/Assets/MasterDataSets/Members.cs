/*
 * Holds one enemy group, made of a master-data id and a count, plus the monsters generated from
 * it. Per-monster battle state is kept in parallel lists that share one slot number, gno. Generate
 * and GenerateOne clone the master entry at index id and append the monster, then append a
 * matching HP value, skill cursor and HPPerFlg; battle MP is filled separately through
 * SetBattleMP. During combat, GetBattleSkillOrder walks each monster's skill list and spends
 * battle MP, while the Sub/Add methods adjust HP and MP with clamping. DelMonster removes one slot
 * from every list.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// グループ
/// </summary>
[Serializable]
public class Members {
  //ID
  public int id = -1;
  //グループ名
  public string name;
  //総数
  public int count = 0;
  //配下のモンスター数
  public int subRatio = 0;
  //増援用
  public int reinforce = 0;
  //固有のグループ
  public int unique = 0;

  //生成したモンスターのデータ
  public List<MonsterDataSet> monsterData = new List<MonsterDataSet>();
  //戦闘中のHPのみ格納情報
  private List<int> battleHP = new List<int>();
  //戦闘中のMPのみ格納情報
  private List<int> battleMP = new List<int>();
  //戦闘中の使用スキル格納
  private List<int> battleSkill = new List<int>();
  //スキル１回づつ判定用
  List<HPPerFlg> hpPerFlg = new List<HPPerFlg>();
  /// <summary>
  /// Constructor
  /// </summary>
  public Members() {
    id = -1;
    name = string.Empty;
    count = 0;
    subRatio = 0;
    reinforce = 0;
    unique = 0;
    monsterData = new List<MonsterDataSet>();
    battleHP = new List<int>();
    battleMP = new List<int>();
    battleSkill = new List<int>();
    hpPerFlg = new List<HPPerFlg>();
  }
  /// <summary>
  /// Constructor
  /// </summary>
  public Members(Members dat) {
    id = dat.id;
    name = dat.name;
    count = dat.count;
    subRatio = dat.subRatio;
    reinforce = dat.reinforce;
    unique = dat.unique;
    monsterData = dat.monsterData != null ? CloneObj.CloneObject<List<MonsterDataSet>>(dat.monsterData) : new List<MonsterDataSet>();
    battleHP = dat.battleHP != null ? CloneObj.CloneObject<List<int>>(dat.battleHP) : new List<int>();
    battleMP = dat.battleMP != null ? CloneObj.CloneObject<List<int>>(dat.battleMP) : new List<int>();
    battleSkill = dat.battleSkill != null ? CloneObj.CloneObject<List<int>>(dat.battleSkill) : new List<int>();
    // hpPerFlg is not copied from dat; it is rebuilt with one empty HPPerFlg per cloned monster,
    // so per-skill usage flags start fresh.
    hpPerFlg = new List<HPPerFlg>();
    SetHpPerFlg();
  }
  /// <summary>
  /// Works like the copy constructor, but overwrites this instance in place.
  /// </summary>
  public void Set( Members dat ){
    id           = dat.id;
    name         = dat.name;
    count        = dat.count;
    subRatio     = dat.subRatio;
    reinforce    = dat.reinforce;
    unique       = dat.unique;
    monsterData  = dat.monsterData != null ? CloneObj.CloneObject<List<MonsterDataSet>>( dat.monsterData ) : new List<MonsterDataSet>();
    battleHP     = dat.battleHP    != null ? CloneObj.CloneObject<List<int>>( dat.battleHP ) : new List<int>();
    battleMP     = dat.battleMP    != null ? CloneObj.CloneObject<List<int>>( dat.battleMP ) : new List<int>();
    battleSkill  = dat.battleSkill != null ? CloneObj.CloneObject<List<int>>( dat.battleSkill ) : new List<int>();
    hpPerFlg     = new List<HPPerFlg>();
    SetHpPerFlg();
  }
  public void SetHpPerFlg() {
    // Appends one entry per monster without clearing first, so callers assign an empty list
    // beforehand, as the copy constructor and Set do.
    if ( monsterData != null ) {
      for ( int i = 0; i < monsterData.Count; i ++ ) {
        hpPerFlg.Add( new HPPerFlg() );
      }
    }
  }
  public void AddUseSkill(int gno, int sid) {
    // This and the following HPPerFlg accessors do no range check, so gno must be a valid slot or
    // the list indexer throws.
    hpPerFlg[gno].AddUseSkill( sid );
  }
  public List<int> GetUseSkill(int gno) {
    return hpPerFlg[gno].GetUseSkill();
  }
  public void RemoveAtUseSkill(int gno, int idx) {
    hpPerFlg[gno].RemoveAtUseSkill( idx );
  }
  public void RemoveIDUseSkill(int gno, int sid) {
    hpPerFlg[gno].RemoveIDUseSkill( sid );
  }
  public void ClearUseSkill(int gno) {
    hpPerFlg[gno].ClearUseSkill();
  }
  public int SetUsePattern(int gno, int typ) {
    return hpPerFlg[gno].SetUsePattern( typ );
  }
  public int GetUsePattern(int gno) {
    return hpPerFlg[gno].GetUsePattern();
  }
  public void ClearUsePattern(int gno) {
    hpPerFlg[gno].ClearUsePattern();
  }
  public List<bool> GetChkFlg(int gno) {
    return hpPerFlg[gno].GetChkFlg();
  }
  public bool CheckHPPer(int gno) {
    Debug.Log( "HP now = " + monsterData[gno].status.hp.now + "    max = " + monsterData[gno].status.hp.max + "    HPPer = " + (int)monsterData[gno].HPPer );
    // HPPer is truncated to int before the threshold check, so 49.8 becomes 49.
    return hpPerFlg[gno].CheckHPPer( (int)monsterData[gno].HPPer );
  }
  public void GenerateOne(int lvl, List<MonsterDataSet> msterdat, int breakCounter) {
    MonsterDataSet mdat = new MonsterDataSet();
    // msterdat is indexed by this group's id, so id must be a valid index into the master list.
    mdat = CloneObj.CloneObject<MonsterDataSet>(msterdat[ id ]);
    mdat.Create( lvl, breakCounter );
    mdat.activeM.SetSkillAll();
    Debug.Log( "Add Monster    ID="+ mdat.id + "    lvl="+ lvl + "    hp.now=" + mdat.HP + "    hp.max=" + mdat.status.hp.max + "    mp.now=" + mdat.MP + "    mp.max=" + mdat.status.mp.max );
    monsterData.Add( mdat );
    // Appends the new monster's current HP when battleHP has no slot at that index yet; if a slot
    // already exists, it is overwritten instead.
    SetBattleHP( monsterData.Count - 1 );
    battleSkill.Add( 0 );
    hpPerFlg.Add( new HPPerFlg() );
  }
  /// <summary>
  /// リストを生成
  /// </summary>
  public void Generate(int lvl, List<MonsterDataSet> msterdat, int breakCounter) {
    // Only these three lists are emptied; battleHP and battleMP keep their earlier entries, and
    // SetBattleHP then overwrites them slot by slot.
    monsterData.Clear();
    battleSkill.Clear();
    hpPerFlg.Clear();
    // An id of -1, the default and cleared state, generates nothing, and a count of 0 also leaves
    // the group empty.
    if ( id > -1 ) {
      //Create monster
      for ( int i = 0; i < count; i ++ ) {
        GenerateOne( lvl, msterdat, breakCounter );
      }
    }
  }
  /// <summary>
  /// check monster
  /// </summary>
  public bool CheckMonster() {
    return monsterData.Count > 0 ? true : false;
  }
  /// <summary>
  /// Add monster
  /// </summary>
  public bool AddMonster( int lvl, List<MonsterDataSet> msterdat, int breakCounter ){
    // The cap depends on the master size: below 2 allows 5 monsters, exactly 2 allows 3, and
    // larger allows 1. With size 3 and one monster already present, this returns false.
    int cnt = msterdat[id].size < 2 ? 5 : msterdat[id].size == 2 ? 3 : 1;
    if ( monsterData.Count < cnt ) {
      GenerateOne( lvl, msterdat, breakCounter );
      return true;
    }
    return false;
  }
  /// <summary>
  /// 1体のみ削除
  /// </summary>
  public bool DelMonster( int no ){
    //削除すべき要素が存在するか
    if (no < monsterData.Count) {
      // Each list is checked on its own because the lists can differ in length, such as battleMP
      // before SetBattleMP has run.
      monsterData.RemoveAt(no);
    }
    if (no < battleHP.Count) {
      battleHP.RemoveAt(no);
    }
    if (no < battleMP.Count) {
      battleMP.RemoveAt(no);
    }
    if ( no < battleSkill.Count ){
      battleSkill.RemoveAt( no );
    }
    if ( no < hpPerFlg.Count ){
      hpPerFlg.RemoveAt( no );
    }
    // True means the group has no monsters left.
    return monsterData.Count == 0 ? true : false;
  }
  public void SetBattleSkillAll() {
    // Puts the skill cursors back to index 0, the first skill.
    battleSkill.Clear();
    //Monsterの使用スキルを最初にセット
    for ( int i = 0; i <= monsterData.Count; i ++ ) {
      battleSkill.Add( 0 );
    }
  }
  public int GetBattleSkillOrder(int gno) {
    //戦闘開始時に使用スキルをセットしているので、すでにスキルIDがわかっているはず
    //ただし、MPが足りない場合は、次のスキルをチェックする
    //スキルをすべて使えない場合は、何も返さない

    //今のスキルから始めてもう一周したらおわり
    int gnum;
    // Stays -1 when gno is out of range or no skill is affordable.
    int order = -1;
    if ( gno < monsterData.Count ){
      // The cursor is advanced before the first try, and gnum records where the walk started.
      gnum = IncBattleSkill( gno );
      // Buff 13 or 14 triples the MP cost of every skill tried in this selection.
      int rate = (monsterData[gno].FindBuff(13) || monsterData[gno].FindBuff(14))
        ? 3 //精神破綻か狂化の場合は３倍
        : 1;
      while ( true ){
        if ( GetBattleSkill( gno, rate ) ){
          // On success the cursor stays on the chosen skill, and the skill's id, not its list
          // index, is returned.
          order = monsterData[gno].activeM.skills[battleSkill[gno]].skillData.id;
          break;
        }
        // Each skill is tried once. With 3 skills and cursor 1, the walk tries 2, 0, 1 and stops
        // when the cursor comes back to 2.
        if ( IncBattleSkill( gno ) == gnum ){
          break;
        }
      }
    }
    return order;
  }
  /// <summary>
  /// 指定されたスキルの消費MPを戦闘中のMPから減らす
  /// </summary>
  /// <returns><c>true</c>, if battle skill was gotten, <c>false</c> otherwise.</returns>
  public bool GetBattleSkill(int gno, int rate) {
    bool get = false;
    //指定されたスキルから消費MPをチェック、戦闘中のMPから減らせたら成立
    if ( monsterData[gno].activeM.skills[battleSkill[gno]].skillData.useMP * rate <=  GetBattleMP(gno) ) {
      SubBattleMP( gno, monsterData[gno].activeM.skills[battleSkill[gno]].skillData.useMP * rate );
      get = true;
    }
    return get;
  }
  /// <summary>
  /// 
  /// </summary>
  /// <returns>The battle skill.</returns>
  public int IncBattleSkill(int gno) {
    // 最後までスキルを使い切るとまた最初から使い始める
    int rt = battleSkill[gno] + 1 < monsterData[gno].activeM.skills.Count ? battleSkill[gno] + 1 : 0;
    battleSkill[gno] = rt;
    return rt;
  }
  public void ClearBattleHP() {
    battleHP.Clear();
  }
  public int CountBattleHP(){
    return battleHP.Count;
  }
  public int GetBattleMP(int gno){
    return gno < battleMP.Count ? battleMP[gno] : 0;
  }
  /// <summary>
  /// チームHP残値取得
  /// </summary>
  public int GetBattleHP(int gno){
    return gno < battleHP.Count ? battleHP[gno] : 0;
  }
  /// <summary>
  /// チームHP残値取得
  /// </summary>
  public float GetBattleHPPer(int gno, int bcnt){
    // Status is recomputed with buffs for bcnt before hp.max is read, so the ratio uses the buffed
    // maximum; 30 of 120 gives 0.25. gno must be valid for monsterData even when battleHP is
    // shorter.
    monsterData[gno].SetAllStatus( bcnt ); // バフ効果の反映
    return gno < battleHP.Count ? (float)battleHP[gno] / (float)monsterData[gno].status.hp.max : 0f;
  }
  /// <summary>
  /// setting team hp.
  /// </summary>
  public bool SetBattleHP(int gno){
    bool set = false;
    if ( gno < monsterData.Count) {
      // When gno is past the end, every missing slot up to gno is filled from its own monster's
      // current HP; with 1 entry and gno 3, slots 1, 2 and 3 are added.
      if ( gno >= battleHP.Count){ // locate overflow
        for (int i = battleHP.Count; i <= gno; i++){
          battleHP.Add( monsterData[i].status.hp.now );
        }
      }
      else{
        battleHP[gno] = monsterData[gno].status.hp.now;
      }
      set = true;
    }
    return set;
  }
  /// <summary>
  /// sub HP
  /// </summary>
  public int SubBattleHP(int gno, int val){
    int lft = -1;
    // Returns -1 when there is no slot; otherwise returns the remainder, floored at 0, so 20 HP
    // minus 35 leaves 0.
    if ( gno < battleHP.Count ) { // 戦闘中HP登録リスト内
      battleHP[gno] = battleHP[gno] - val;
      battleHP[gno] = battleHP[gno] < 0 ? 0 : battleHP[gno];
      lft = battleHP[gno];
    }
    return lft;
  }
  public bool SetBattleMP(int gno){
    bool set = false;
    if ( gno < monsterData.Count) {
      // Uses the same gap-filling as SetBattleHP, but with current MP.
      if ( gno >= battleMP.Count){ // locate overflow
        for (int i = battleMP.Count; i <= gno; i++){
          battleMP.Add( monsterData[i].status.mp.now );
        }
      }
      else{
        battleMP[gno] = monsterData[gno].status.mp.now;
      }
      set = true;
    }
    return set;
  }
  public int SubBattleMP(int gno, int val){
    int lft = -1;
    if ( gno < battleMP.Count ) {
      battleMP[gno] = battleMP[gno] - val;
      battleMP[gno] = battleMP[gno] < 0 ? 0 : battleMP[gno];
      lft = battleMP[gno];
    }
    return lft;
  }
  public int AddBattleMP(int gno, int val){
    int lft = -1;
    if ( gno < battleMP.Count ) {
      battleMP[gno] = battleMP[gno] + val;
      // Capped at the monster's mp.max, so 40 of max 50 plus 25 gives 50.
      battleMP[gno] = battleMP[gno] <= monsterData[gno].status.mp.max ? battleMP[gno] : monsterData[gno].status.mp.max;
      lft = battleMP[gno];
    }
    return lft;
  }
  public int SubMP(int gno, int val){
    int lft = -1;
    if ( gno < monsterData.Count ) {
      // Acts on the monster's own MP, not on the battleMP copy used for skill costs.
      lft = monsterData[gno].SubMP( val );
    }
    return lft;
  }
  public int AddMP(int gno, int val){
    int lft = -1;
    if ( gno < monsterData.Count ) {
      lft = monsterData[gno].AddMP( val );
    }
    return lft;
  }
  public void Clear(){
    // Returns the group to the same state as the parameterless constructor.
    id  = -1;
    name = string.Empty;
    count = 0;
    subRatio = 0;
    reinforce = 0;
    unique = 0;
    monsterData = new List<MonsterDataSet>();
    battleHP = new List<int>();
    battleMP = new List<int>();
    battleSkill = new List<int>();
    hpPerFlg = new List<HPPerFlg>();
  }
  /// <summary>
  /// add the monster.
  /// </summary>
  /// <param name="val">value</param>
  public int Add(int d, int val, int lvl, List<MonsterDataSet> msterdat){
    // Uses the same size-based cap as AddMonster.
    int cnt = msterdat[id].size < 2 ? 5 : msterdat[id].size == 2 ? 3 : 1;
    int i;
    int res = -1;
    // Adds only when d matches this group's id and room remains; otherwise returns -1.
    if ( id == d && monsterData.Count < cnt ){
      i = monsterData.Count;
      res = val;
      // Adds up to val monsters without passing the cap and returns how many were not placed. With
      // cap 5, 3 present and val 4, it creates 2 and returns 2.
      while ( i < cnt && res > 0 ){
        // breakCounter is fixed at 0 for monsters added this way.
        GenerateOne( lvl, msterdat, 0 );
        i ++;
        res --;
      }
    }
    return res;
  }
  public void SetIdentifier(int idno, int cnt){
    // An out-of-range idno is ignored.
    if (idno < monsterData.Count){
      monsterData[idno].identifier = cnt;
    }
  }
}
