/*
 * Holds one character's full record: identity, level and experience, layered stats, equipment
 * slots, skill palettes and buff state, and derives the displayed stats from these. Each visible
 * stat is computed as basic + growth × level + passive + aggregate. Passive comes from the global
 * skill list entries whose id matches this id, and aggregate is the sum of the equipped items.
 * FinalStatus then adds the rise/fall modifiers and an optional limit-break multiplier. The stat
 * properties rebuild part of this chain on every read, so reading them changes status. The copy
 * constructor and Set deep-copy most lists through CloneObj. The equip methods keep this record's
 * slots in step with the hangar and count[1] fields of the shared owned-item list.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

/// <summary>
/// Marked serializable so binary serialization can include instances; every field type it reaches
/// must be serializable too.
/// </summary>
[System.Serializable]
public class CharaDataSet
{
    public int		id;				// 識別番号
    public string	name;			// ネーム
    public string	job;			// 職業
	public int		jobType;		// 職業タイプ
	public bool		changeClass;	// 変身可能
	public int		tribe;			// 所属勢力ID
	public int		gender;			// 性別
	public int 		partyProper;	// パーティ加入条件
	public int		variety;		// 生物種
	public int		level;			// レベル
	public int		exp;			// 経験値
	/// <summary>
	/// Level curve divisor: CheckLevel derives level from exp / coeff_Lv, and the next threshold is
	/// level³ × coeff_Lv.
	/// </summary>
	public int		coeff_Lv;		// 経験値計算用の係数
	public int		actCount;		// 行動回数
	public int		hateBasic;		// 基礎ヘイト値
	public int		hateWartime;	// 戦時ヘイト値
	public int		trapDecrease;	// 落とし穴による与ダメージ減少率
	public int		mgType;			// マジックガードスキルのタイプ
	public int		mgRate;			// マジックガードスキルのダメージ減少率
	public int		mgDecrease;		// マジックガードスキルの減少値（固定値）
	public int		sgType;			// スキルガードスキルのタイプ
	public int		sgRate;			// スキルガードスキルのダメージ減少率
	public int		sgDecrease;		// スキルガードスキルの減少値（固定値）
	public int		state;			// ギルドの状態
	public int		skillPoint;		// スキルポイント
	/// <summary>
	/// The constructor sets this and the next two ids to -1 when nothing is assigned.
	/// </summary>
	public int		summonID;		// 憑依対象ID
	public int		employerID;		// 憑依主ID
	public int		summonerID;		// 召喚主ID
	public int		affinity;		// 好感度
	public int		addExpRate;		// 個別経験値倍率
	public int		addGoldRate;	// 個別獲得G倍率
	public int		addItemRate;	// 個別アイテムドロップ倍率

	/// <summary>
	/// Rebuilt from scratch by SetPassiveSpMax, which clears it before skills apply; SetMStoneSpMax
	/// adds equipment SP on top afterwards.
	/// </summary>
	public SoulPoint sp;			// SP情報
	public AbilityData basic;		// 素体能力値
	public AbilityData growth;		// 成長率
	public AbilityData passive;		// パッシブ能力値
	/// <summary>
	/// Derived layer: every SetStatus* call overwrites it from basic, growth, passive and
	/// aggregate, so direct edits last only until the next recalculation.
	/// </summary>
	public AbilityData status;		// ステータスの表示能力値
	/// <summary>
	/// Each value is banded into a level 0–8 by CheckStatusLevel.
	/// </summary>
	public List<int> resist;		// 属性耐性
	public List<int> raid;			// 状態異常への耐性
    /// <summary>
    /// Both constructors create ten slots; EquipIndex names slots 0–7 and the equip methods also
    /// take raw slot numbers.
    /// </summary>
    public List<Equip> equip;       // 装備品
    /// <summary>
    /// Rebuilt by CalAggregate as the sum of every slot's own aggregate.
    /// </summary>
    public AbilityData aggregate;   // 装備品によって増減する能力値
    public RankingSet ranking;		// ランキング指標を登録する変数
	/// <summary>
	/// Both constructors create six counters.
	/// </summary>
	public List<int> killCount;    // 敵ごとのkill数

	public int paletteId;			// PaletteのID
	/// <summary>
	/// Both constructors create three palettes; the attack/buff/heal lookups and the recovery rate
	/// read only palette[0].
	/// </summary>
	public List<Palette> palette;	// Palette

	/// <summary>
	/// GetRiseFall reads data[0..7] of rise and fall in the order hp max, mp max, pow, def, agi,
	/// tec, mnd, she, so both need at least eight entries.
	/// </summary>
	public Buff rise;               // 増強状態のデータリスト
	public Buff	fall;               // 減衰状態のデータリスト
	public Buff buff;				// バフのデータリスト
	public Buff debuff;				// デバフのデータリスト

	public Reliance reliance;		// ソウルデバイスの依存情報

	public List<string> image;      // ポートレート用のイメージ

	public bool	 replacement;		// 交代可能か不可能か

	public int	guardian;			// かばう：対象者の設定
	/// <summary>
	/// SetProtection caps this at 100.
	/// </summary>
	public int	protection;			// かばう：かばう確率

	public bool unitChanged;		// 脱着部で変更したか
	public bool	stoneCold;

	/// <summary>
	/// Fresh record with no id; level 1, coeff_Lv 100 and exp 0 agree with CheckLevel, which gives
	/// (int)0^(1/3) + 1 = 1.
	/// </summary>
	public CharaDataSet ()
	{
		this.id            = -1;
		this.name          = string.Empty;
		this.job           = string.Empty;
		this.jobType       = 0;
		this.changeClass   = true;
		this.tribe         = 0;
		this.gender        = 0;
		this.partyProper   = 0;
		this.variety       = 0;
		this.level         = 1;
		this.exp           = 0;
		this.coeff_Lv      = 100;
		this.actCount      = 1;
		this.hateBasic     = 0;
		this.hateWartime   = 0;
		this.trapDecrease  = 0;
		this.mgType        = 0;
		this.mgRate        = 0;
		this.mgDecrease    = 0;
		this.sgType        = 0;
		this.sgRate        = 0;
		this.sgDecrease    = 0;
		this.state         = 0;
		this.skillPoint    = 0;
		this.summonID      = -1;
		this.employerID    = -1;
		this.summonerID    = -1;
		this.affinity      = 0;
		this.addExpRate    = 0;
		this.addGoldRate   = 0;
		this.addItemRate   = 0;

		this.sp            = new SoulPoint ();
		this.basic         = new AbilityData ();
		this.growth        = new AbilityData ();
		this.passive       = new AbilityData ();
		this.status        = new AbilityData ();
		this.resist        = new List<int> ();
		this.raid 		   = new List<int> ();
        // Ten empty slots, two more than EquipIndex names.
        this.equip         = new List<Equip> (){new Equip (), new Equip (), new Equip (), new Equip (), new Equip (), new Equip (), new Equip (), new Equip (), new Equip (), new Equip ()};
        this.aggregate     = new AbilityData ();
		this.ranking       = new RankingSet();
		this.killCount     = new List<int> (){ 0, 0, 0, 0, 0, 0 };

		this.paletteId     = 0;
		this.palette       = new List<Palette> (){new Palette (), new Palette (), new Palette ()};

		this.rise          = new Buff (8);
		this.fall          = new Buff (8);
		this.buff          = new Buff ();
		this.debuff        = new Buff ();
		this.reliance      = new Reliance ();

		this.image         = new List<string> ();

		this.replacement   = true;
		this.guardian	   = -1;
		this.protection    = 0;
		this.unitChanged   = false;
		this.stoneCold     = false;
	}

    /// <summary>
    /// Deep copy of dat. Reference-type fields get new objects, so later edits to either record do
    /// not leak into the other. aggregate starts empty and is filled only by a later CalAggregate.
    /// </summary>
    public CharaDataSet ( CharaDataSet dat )
	{
		this.id            = dat.id;
		this.name          = dat.name;
		this.job           = dat.job;
		this.jobType       = dat.jobType;
		this.changeClass   = dat.changeClass;
		this.tribe         = dat.tribe;
		this.gender        = dat.gender;
		this.partyProper   = dat.partyProper;
		this.variety       = dat.variety;
		this.level         = dat.level;
		this.exp           = dat.exp;
		this.coeff_Lv      = dat.coeff_Lv;
		this.actCount      = dat.actCount;
		this.hateBasic     = dat.hateBasic;
		this.hateWartime   = dat.hateWartime;
		this.trapDecrease  = dat.trapDecrease;
		this.mgType        = dat.mgType;
		this.mgRate        = dat.mgRate;
		this.mgDecrease    = dat.mgDecrease;
		this.sgType        = dat.sgType;
		this.sgRate        = dat.sgRate;
		this.sgDecrease    = dat.sgDecrease;
		this.state         = dat.state;
		this.skillPoint    = dat.skillPoint;
		this.summonID      = dat.summonID;
		this.employerID    = dat.employerID;
		this.summonerID    = dat.summonerID;
		this.affinity      = dat.affinity;
		this.addExpRate    = dat.addExpRate;
		this.addGoldRate   = dat.addGoldRate;
		this.addItemRate   = dat.addItemRate;

		this.sp            = new SoulPoint ( dat.sp );
		this.basic         = new AbilityData ( dat.basic );
		this.growth        = new AbilityData ( dat.growth );
		this.passive       = new AbilityData ( dat.passive );
		this.status        = new AbilityData ( dat.status );
		// Cloned through a binary serialization round trip rather than sharing dat's list.
		this.resist        = CloneObj.CloneObject<List<int>> ( dat.resist );
		this.raid          = CloneObj.CloneObject<List<int>> ( dat.raid );
        this.equip         = new List<Equip> (){new Equip (), new Equip (), new Equip (), new Equip (), new Equip (), new Equip (), new Equip (), new Equip (), new Equip (), new Equip ()};
		// Copies dat's slots into the ten new slots by index, so dat.equip may hold at most ten
		// entries or the indexer throws.
		if ( dat.equip != null && this.equip != null ) { for ( int cnt = 0; cnt < dat.equip.Count; cnt++ ) { this.equip[cnt].Set ( dat.equip[cnt] ); } }
        this.aggregate     = new AbilityData (); 
		this.ranking       = new RankingSet( dat.ranking );
		this.killCount     = new List<int> (){ 0, 0, 0, 0, 0, 0 };
		// Same fixed-size copy; a source with more than six counters throws.
		if ( dat.killCount != null && this.killCount != null ) { for ( int cnt = 0; cnt < dat.killCount.Count; cnt++ ) { this.killCount[cnt] = dat.killCount[cnt]; } }

		this.paletteId     = dat.paletteId;
		this.palette       = new List<Palette>(){new Palette (), new Palette (), new Palette ()};
		// Fixed-size copy into three palettes; more than three in dat throws.
		if ( dat.palette != null && this.palette != null ) { for ( int cnt = 0; cnt < dat.palette.Count; cnt++ ) { this.palette[cnt].Set ( dat.palette[cnt] ); } }

		// A null source buff list falls back to a fresh one with the same size the default
		// constructor uses.
		this.rise          = ( dat.rise != null )?  CloneObj.CloneObject<Buff>( dat.rise ) : new Buff (8);
		this.fall          = ( dat.fall != null )?  CloneObj.CloneObject<Buff>( dat.fall ) : new Buff (8);
		this.buff          = ( dat.buff != null )? CloneObj.CloneObject<Buff>( dat.buff ) : new Buff (); 
		this.debuff        = ( dat.debuff != null )?  CloneObj.CloneObject<Buff>( dat.debuff) : new Buff ();
		this.reliance      = new Reliance ();
		if ( dat.reliance != null ) { this.reliance.Set ( dat.reliance ); }

		this.image 		   = ( dat.image != null )?  CloneObj.CloneObject<List<string>>( dat.image ) : new List<string> ();

		this.replacement   = dat.replacement;
		this.guardian	   = dat.guardian;
		this.protection    = dat.protection;
		this.unitChanged   = dat.unitChanged;
		this.stoneCold	   = dat.stoneCold;
	}

	/// <summary>
	/// HP and MP return the current values without recalculating anything.
	/// </summary>
	public double HP	{ get { return( this.status.hp.now ); } }
	public double MP	{ get { return( this.status.mp.now ); } }
	/// <summary>
	/// Each read filters the global skill list by this id, rebuilds only this one passive
	/// component, then runs SetAllStatus. The result therefore uses the other passive components as
	/// they were last computed, and the getter mutates status.
	/// </summary>
	public double HPmax	{ get { this.SetPassiveHpMax ( gamedatas.userData.SkillData.FindAll ( delegate(SkillDataSet a){ return a.id == this.id; } ) ); this.SetAllStatus (); return ( this.status.hp.max ); } }
	public double MPmax	{ get { this.SetPassiveMpMax ( gamedatas.userData.SkillData.FindAll ( delegate(SkillDataSet a){ return a.id == this.id; } ) ); this.SetAllStatus (); return ( this.status.mp.max ); } }
	public double POW	{ get { this.SetPassivePow   ( gamedatas.userData.SkillData.FindAll ( delegate(SkillDataSet a){ return a.id == this.id; } ) ); this.SetAllStatus (); return ( this.status.pow ); } }
	public double DEF	{ get { this.SetPassiveDef   ( gamedatas.userData.SkillData.FindAll ( delegate(SkillDataSet a){ return a.id == this.id; } ) ); this.SetAllStatus (); return ( this.status.def ); } }
	public double AGI	{ get { this.SetPassiveAgi   ( gamedatas.userData.SkillData.FindAll ( delegate(SkillDataSet a){ return a.id == this.id; } ) ); this.SetAllStatus (); return ( this.status.agi ); } }
	public double TEC	{ get { this.SetPassiveTec   ( gamedatas.userData.SkillData.FindAll ( delegate(SkillDataSet a){ return a.id == this.id; } ) ); this.SetAllStatus (); return ( this.status.tec ); } }
	public double MND	{ get { this.SetPassiveMnd   ( gamedatas.userData.SkillData.FindAll ( delegate(SkillDataSet a){ return a.id == this.id; } ) ); this.SetAllStatus (); return ( this.status.mnd ); } }
	public double SHE	{ get { this.SetPassiveShe   ( gamedatas.userData.SkillData.FindAll ( delegate(SkillDataSet a){ return a.id == this.id; } ) ); this.SetAllStatus (); return ( this.status.she ); } }
	/// <summary>
	/// Rebuilds sp from skills only; unlike GetViewStatus, it does not add the equipment bonus from
	/// SetMStoneSpMax.
	/// </summary>
	public double SP	{ 
		get { 
			this.SetPassiveSpMax ( gamedatas.userData.SkillData.FindAll ( delegate(SkillDataSet a){ return a.id == this.id; } ) );
			return ( this.sp.max ); 
		} 
	}
	/// <summary>
	/// Percentage of max HP, e.g. now 30, max 120 gives 25. A max of 0 gives Infinity, or NaN when
	/// now is also 0, because the division is in double.
	/// </summary>
	public double HPPer	{ get { return( ( (double)this.status.hp.now / (double)this.status.hp.max ) * 100d ); } }
	/// <summary>
	/// Goes through CheckLevel, which also writes the recomputed level into this.level.
	/// </summary>
	public double LEVELS { get { return( this.CheckLevel ( gamedatas.userData.GameData.difficulty ) ); } }
	public double NEXTLEVEL { get { return( this.CheckNextLevel ( gamedatas.userData.GameData.difficulty ) ); } }
	public bool Death	{ get { return ( this.CheckDeath () ); } }
	public bool Guild	{ get { return ( this.CheckGuild () ); } }

	gameDatas gamedatas		{ get{ return( gameDatas.Instance ); } }
	/// <summary>
	/// Master item table; GetMstoneEffect looks up equipped ids here.
	/// </summary>
	List<ItemDataSet> itdat	{ get{ return( gameDatas.Instance.getExtData<ItemDataSet> () ); } }
	/// <summary>
	/// Player's owned items; the equip methods mark an item's hangar with the holder's id and set
	/// count[1] to 0 while equipped, and restore -1 and 1 when released.
	/// </summary>
	List<ItemDataSet> uidat { get { return( gamedatas.userData.userItem ); } }

	/// <summary>
	/// Full recalculation snapshot. Each stat's passive is rebuilt from this character's skills and
	/// then its status is recomputed. SP is rebuilt, the equipment SP is added, and FinalStatus
	/// applies modifiers. Copies are returned so the caller cannot change this record through them.
	/// SetPassiveSpMax must precede SetMStoneSpMax because it clears sp. The level is re-derived
	/// only after the stats were computed with the old level.
	/// </summary>
	public LevelStatusReturn GetViewStatus()
	{
		List<SkillDataSet> wkSkill = gamedatas.userData.SkillData.FindAll ( delegate(SkillDataSet a){ return a.id == this.id; } ); // スキルを所有してる自身のスキルの抽出
		LevelStatusReturn statLv = new LevelStatusReturn();
		this.SetPassiveHpMax ( wkSkill );
		this.SetStatusHpMax ();
		this.SetPassiveMpMax ( wkSkill );
		this.SetStatusMpMax ();
		this.SetPassivePow ( wkSkill );
		this.SetStatusPow ();
		this.SetPassiveDef ( wkSkill );
		this.SetStatusDef ();
		this.SetPassiveAgi ( wkSkill );
		this.SetStatusAgi ();
		this.SetPassiveTec ( wkSkill );
		this.SetStatusTec ();
		this.SetPassiveMnd ( wkSkill );
		this.SetStatusMnd ();
		this.SetPassiveShe ( wkSkill );
		this.SetStatusShe ();
		this.SetPassiveSpMax ( wkSkill );
		this.SetMStoneSpMax ();
		this.FinalStatus ();
		statLv.status		= new AbilityData ( status );
		statLv.sp			= new SoulPoint   ( this.sp );
		statLv.level		= this.CheckLevel ( gamedatas.userData.GameData.difficulty );
		statLv.nextLevel	= this.CheckNextLevel ( gamedatas.userData.GameData.difficulty );
		statLv.exp = this.exp;
		return ( statLv );
	}

    /// <summary>
    /// Overwrites this record in place. basic, growth, passive, status and ranking keep their
    /// existing objects and take dat's values through Set. Lists are replaced with whole clones, so
    /// slot and palette counts follow dat. Unlike the copy constructor, this also copies aggregate.
    /// </summary>
    public void Set(CharaDataSet dat)
	{
		this.id = dat.id;
		this.name = dat.name;
		this.job = dat.job;
		this.jobType = dat.jobType;
		this.changeClass = dat.changeClass;
		this.tribe = dat.tribe;
		this.gender = dat.gender;
		this.partyProper = dat.partyProper;
		this.variety = dat.variety;
		this.level = dat.level;
		this.exp = dat.exp;
		this.coeff_Lv = dat.coeff_Lv;
		this.actCount = dat.actCount;
		this.hateBasic = dat.hateBasic;
		this.hateWartime = dat.hateWartime;
		this.trapDecrease = dat.trapDecrease;
		this.mgType = dat.mgType;
		this.mgRate = dat.mgRate;
		this.mgDecrease = dat.mgDecrease;
		this.sgType = dat.sgType;
		this.sgRate = dat.sgRate;
		this.sgDecrease = dat.sgDecrease;
		this.state = dat.state;
		this.skillPoint = dat.skillPoint;
		this.summonID = dat.summonID;
		this.employerID = dat.employerID;
		this.summonerID = dat.summonerID;
		this.affinity = dat.affinity;
		this.addExpRate = dat.addExpRate;
		this.addGoldRate = dat.addGoldRate;
		this.addItemRate = dat.addItemRate;
		this.sp = new SoulPoint ();
		this.sp.Set ( dat.sp );
		this.basic.Set ( dat.basic );
		this.growth.Set ( dat.growth );
		this.passive.Set ( dat.passive );
		this.status.Set ( dat.status );
		this.resist = CloneObj.CloneObject<List<int>> ( dat.resist );
		this.raid = CloneObj.CloneObject<List<int>> ( dat.raid );
		this.equip = CloneObj.CloneObject<List<Equip>> ( dat.equip );
		this.ranking.Set( dat.ranking );
		this.aggregate = CloneObj.CloneObject<AbilityData> ( dat.aggregate );
		this.killCount = CloneObj.CloneObject<List<int>> ( dat.killCount );
		this.paletteId = dat.paletteId;
		this.palette = CloneObj.CloneObject<List<Palette>> ( dat.palette );
		this.rise = CloneObj.CloneObject<Buff> ( dat.rise );
		this.fall = CloneObj.CloneObject<Buff> ( dat.fall );
		this.buff = CloneObj.CloneObject<Buff> ( dat.buff );
		this.debuff = CloneObj.CloneObject<Buff> ( dat.debuff );

		this.image = CloneObj.CloneObject<List<string>> ( dat.image );
		this.replacement = dat.replacement;
		this.guardian = dat.guardian;
		this.protection = dat.protection;
		this.unitChanged = dat.unitChanged;
		this.stoneCold = dat.stoneCold;
	}

	public void SetNowHPMP()
	{
		this.status.hp.CompNowMax ();
		this.status.mp.CompNowMax ();
	}

	/// <summary>
	/// Walks the palettes in order and starts the recast on the first slot holding skill sid; later
	/// palettes are not touched, and nothing happens if no palette has it.
	/// </summary>
	public void SetRecast ( int sid )
	{
		int idx = -1;
		for ( int cnt = 0; cnt < this.palette.Count; cnt++ ) {
			if( (idx = this.palette [cnt].skills.FindIndex ( delegate(SkillList skl) {return skl.id == sid;} )) > -1 ){
				this.palette [cnt].SetRecast ( idx );
				break;
			}
		}
	}

	// BU016（歯車装置）BU017（わざ復活）による復活処理
	public bool CheckResurrection()
	{
		bool flg = false;
		// BU016 is checked first, so when both buffs are present only BU016 is consumed.
		if( this.buff.FindBuff ( "BU016" ) ){ // 歯車装置１
			this.status.hp.SetNow ( 1 );
			this.buff.DelBuff ( "BU016" );
			flg = true;
		}else if( this.buff.FindBuff ( "BU017" ) ){ // わざ復活
			// BU017 revives only while at least one SP remains and costs one SP; HP becomes the
			// buff's power value. The buff is removed whether or not the revival happened.
			if( this.sp.now > 0 ) {
				this.status.hp.SetNow ( this.buff.data.Find ( delegate(BuffData a) {return a.id == "BU017";} ).power );
				this.sp.Sub ( 1 );
				flg = true;
			}
			this.buff.DelBuff ( "BU017" );
		}
		return( flg );
	}

	// BU012(バリア)	最大HPの割合のシールド
	public void SetWall ( BuffData bd )
	{
		// Shield size is a percentage of max HP taken from bd.remain, e.g. HPmax 500 and remain 20
		// give 100. Reading HPmax runs a full status recalculation.
		this.buff.SetBuff ( "BU012", (int)(this.HPmax * bd.remain / 100d), (int)(this.HPmax * bd.remain / 100d) );
	}

	public bool SubHP ( int dam ) // HPを減少させる。減らしたHPが0以下ならtrue
	{
		// Damage first goes to the barrier; HP loses only the amount SubWall returns.
		int wall = this.buff.SubWall ( dam );
		this.status.hp.Sub ( wall );
		return ( this.status.hp.Check () );
	}
	/// <summary>
	/// Returns the slot index in the first of the three palettes containing skid, or -1, without
	/// saying which palette matched. It needs at least three palettes.
	/// </summary>
	public int CheckPalette( int skid )
	{
		 int idx = -1;
		 for( int cnt = 0; cnt < 3; cnt++ )
		{ if( ( idx = this.palette[cnt].skills.FindIndex ( delegate(SkillList sk) {return sk.id == skid;} ) ) > -1 ) { break; } }
		 return ( idx );
	}

	public int CheckImproper ()
	{
		return ( this.debuff.CheckImproper () );
	}
	// バフによる回復スキルの効果倍率
	public int CheckRate()
	{
		// Buff 13 or buff 14 triples the heal effect; otherwise the multiplier is 1.
		int rate = ( this.FindBuff ( 13 ) || this.FindBuff ( 14 ) )? 3 : 1;
		return( rate );
	}
	public bool FindBuff ( int no )
	{
		// Pads to three digits, e.g. 13 becomes "BU013".
		string type = ("BU" + no.ToString("000"));
		return ( this.buff.FindBuff ( type ) );
	}
	public bool FindDebuff ( int no )
	{
		string type = ("DE" + no.ToString("000"));
		return ( this.debuff.FindBuff ( type ) );
	}

    /// <summary>
    // パレッドにある攻撃スキルスキルのパレットスロット位置を格納
    /// </summary>
	public List<int> GetAttackSkill ()
	{
		return( this.palette [0].GetTypeIndex ( 0 ) );
	}

    /// <summary>
    // パレッドにあるバフスキルのパレットスロット位置を格納
    /// </summary>
	public List<int> GetBuffSkill ()
	{
		return( this.palette [0].GetTypeIndex ( 1 ) );
	}

    /// <summary>
    // パレッドにある回復スキルのパレットスロット位置を格納
    /// </summary>
	public List<int> GetHealSkill ()
	{
		return( this.palette [0].GetTypeIndex ( 2 ) );
	}
    /// <summary>
    // 該当パレッドの回復スキルの合計から回復倍率を返す
    // 0:0% 1:30% 2:50% 3以上:80%
    /// </summary>
    public int GetRecoveryRate()
	{
		int rate = 0;
		// A count of -1 is treated like 0.
		switch ( this.palette [0].GetTypeCount ( 2 ) ) {
		case -1:
		case 0:
			rate = 0;
			break;
		case 1:
			rate = 30;
			break;
		case 2:
			rate = 50;
			break;
		default:
			rate = 80;
			break;
		}
		return ( rate );
	}

    /// <summary>
    // 該当パレッドの戦闘タイプを数値で返す
    /// </summary>
    public int GetType()
	{
		return( this.palette [0].GetActType () );
	}


	///
	/// 攻撃先決定用
	/// 
	// HP * 防御力
	public int GetTargetPoint ()
	{
		// Integer product, e.g. HP 200 and DEF 50 give 10000; very large values wrap in an
		// unchecked context.
		return ( this.status.hp.now * this.status.def );
	}

	/// <summary>
	/// Returns the MP left after the change.
	/// </summary>
	public int SubMP ( int val )
	{
		this.status.mp.Sub ( val );
		return( this.status.mp.now );
	}

	public int AddMP ( int val )
	{
		this.status.mp.Add ( val );
		return( this.status.mp.now );
	}
	public void SetProtection ( int val )
	{
		// Only the upper bound is enforced; negative values pass through.
		this.protection = val > 100? 100 : val;
	}

	// 装備品からの効果取得

	public float GetMstoneEffect ( int msid )
	{
		float effect = 0f;
        float effect2 = 0f;
        foreach (Equip all in this.equip )
		{
        	Equip wk = all;
			ItemDataSet wkitem = this.itdat.Find ( delegate(ItemDataSet itd) {return itd.id == wk.id;} );
            if ( wkitem != null ) {
				effect += wkitem.GetMstoneEffect ( msid );
				effect2 += (msid != 61)?  wkitem.GetMstoneEffect ( 61 ) : 0f;
				List<Efficacy> eflist = wkitem.efficacy.FindAll ( delegate( Efficacy a )	{ return a.id == msid; } );;
				effect += (float)wkitem.CalMStonePower ( msid, eflist.Count );
				if ( msid != 61 )
				{
					eflist = wkitem.efficacy.FindAll ( delegate( Efficacy a )	{ return a.id == 61; } );
					effect2 += (float)wkitem.CalMStonePower ( 61, eflist.Count );
				}
			}
		}
		float final = effect * ( effect2 + 1f );
        return ( final );
	}

	public void SetMStoneSpMax ()
	{
		// Adds the truncated equipment effect 59 to the SP max; it must run after SetPassiveSpMax,
		// which would otherwise discard it.
		this.sp.AddMax ( (int)this.GetMstoneEffect ( 59 ) );
	}

	///
	/// マスリソその他の修正で使う処理
	/// 
    public void ClearPassive()
    {
        // Only resets the SP max and the passive layer; status keeps its old values until
        // SetAllStatus runs.
        this.sp.ClearMax ();
        this.passive.Clear ();
    }

	/// <summary>
	/// Rebuilds every passive component from dat but leaves status as it is.
	/// </summary>
	public void SetAllPassive( List<SkillDataSet> dat )
	{
		this.SetPassiveHpMax ( dat );
		this.SetPassiveMpMax ( dat );
		this.SetPassiveSpMax ( dat );
		this.SetPassivePow ( dat );
		this.SetPassiveDef ( dat );
		this.SetPassiveAgi ( dat );
		this.SetPassiveTec ( dat );
		this.SetPassiveMnd ( dat );
		this.SetPassiveShe ( dat );
	}

	public void SetPassiveHpMax( List<SkillDataSet> dat )
    {
        // Zeroed first so that repeated calls start from a clean value; each skill then applies
        // its contribution to passive. An empty list leaves 0.
        this.passive.hp.max = 0;
        foreach( SkillDataSet skill in dat )
		{
			skill.SetStatusPassiveHpMax ( this.passive );
		}
    }

    public void SetPassiveMpMax( List<SkillDataSet> dat )
    {
        this.passive.mp.max = 0;
        foreach( SkillDataSet skill in dat )
		{
			skill.SetStatusPassiveMpMax ( this.passive );
		}

    }

	public void SetPassiveSpMax( List<SkillDataSet> dat )
	{
		// Clears all of sp before skills apply, so any equipment SP added earlier is lost until
		// SetMStoneSpMax runs again.
		this.sp.Clear ();
		foreach( SkillDataSet skill in dat )
		{
			skill.SetStatusPassiveSpMax ( this.sp );
		}
	}

    public void SetPassivePow( List<SkillDataSet> dat )
    {
        this.passive.pow = 0;
		foreach( SkillDataSet skill in dat )
		{
			skill.SetStatusPassivePow ( this.passive );
		}
    }

    public void SetPassiveDef( List<SkillDataSet> dat )
    {
        this.passive.def = 0;
        foreach( SkillDataSet skill in dat )
		{
			skill.SetStatusPassiveDef ( this.passive );
		}
    }

    public void SetPassiveAgi( List<SkillDataSet> dat )
    {
        this.passive.agi = 0;
        foreach( SkillDataSet skill in dat )
		{
			skill.SetStatusPassiveAgi ( this.passive );
		}
    }

    public void SetPassiveTec( List<SkillDataSet> dat )
    {
        this.passive.tec = 0;
        foreach( SkillDataSet skill in dat )
		{
			skill.SetStatusPassiveTec ( this.passive );
		}
    }

    public void SetPassiveMnd( List<SkillDataSet> dat )
    {
        this.passive.mnd = 0;
		foreach( SkillDataSet skill in dat )
		{
			skill.SetStatusPassiveMnd ( this.passive );
		}
    }

    public void SetPassiveShe( List<SkillDataSet> dat )
    {
        this.passive.she = 0;
		foreach( SkillDataSet skill in dat )
		{
			skill.SetStatusPassiveShe ( this.passive );
		}
    }

	public void CalAggregate()
	{
		// Cleared first, then every slot, empty or not, is added in.
		this.aggregate.Clear ();
		foreach( Equip item in this.equip )
		{
			this.aggregate.AddAll ( item.aggregate );
		}
	}

	///	装備部位
	///
	public enum EquipIndex : int
	{
		主装 = 0,
		副装 = 1,
		頭部 = 2,
		胴部 = 3,
		腕部 = 4,
		脚部 = 5,
		装飾 = 6,
		料理 = 7
	}

	public string GetEquipString ( int idx )
	{
		// GetNames lists names in value order, so index 2 gives "頭部"; 8 or higher gives null, and
		// a negative index throws.
		string[] equipIdx = Enum.GetNames(typeof(EquipIndex));
		return ( (idx < equipIdx.Length)? equipIdx[idx] : null );
	}
	
	public bool CheckSubEquip ( ItemDataSet it )
	{
		bool result = false;
		int hangarCnt = 0;
		// Counts owned items that are not equipped, i.e. count[1] > 0. The result is true when
		// that count plus one stays below the game's item limit, e.g. 8 and 10 give 9 < 10, so
		// true.
		foreach ( ItemDataSet item in this.uidat )
		{
			if ( item.count[1] > 0 ) { hangarCnt++; }
		}
		if ( hangarCnt + 1 < gamedatas.userData.GameData.item ) { result = true; }
		return ( result );
	}

	/// <summary>
	/// Returns 0 when equipping is allowed, 10–19 for a slot mismatch, or 1–3 for job, gender or
	/// level limits. An ei of -1 skips the slot check. An equipment string not listed here passes
	/// the slot check, and "未装" always fails it.
	/// </summary>
	public int CheckAddEquip ( int ei, ItemDataSet it ) // 装備可否のチェック
	{
		if ( ei != -1 ) {
            Debug.Log ( it.equipment + ":" + ei );
            switch ( it.equipment ) {
			case ( "未装" ):
				return ( 10 );
			case ( "主装" ):
				if ( ei == (int)EquipIndex.主装 ) { break; }
				return ( 11 );
			case ( "副装" ):
				if ( ei == (int)EquipIndex.副装 ) { break; }
				return ( 12 );
			case ( "両装" ):
				if ( ei == (int)EquipIndex.主装 || ei == (int)EquipIndex.副装 ) { break; }
				return ( 13 );
			case ( "頭部" ):
				if ( ei == (int)EquipIndex.頭部 ) { break; }
				return ( 14 );
			case ( "胴部" ):
				if ( ei == (int)EquipIndex.胴部 ) { break; }
				return ( 15 );
			case ( "腕部" ):
				if ( ei == (int)EquipIndex.腕部 ) { break; }
				return ( 16 );
			case ( "脚部" ):
				if ( ei == (int)EquipIndex.脚部 ) { break; }
				return ( 17 );
			case ( "装飾" ):
				if ( ei == (int)EquipIndex.装飾 ) { break; }
				return ( 18 );
			case ( "料理" ):
				if ( ei == (int)EquipIndex.料理 ) { break; }
				return ( 19 );
			}
		}
		// Job bit is 2^(8 − jobType), e.g. jobType 3 gives 32, which must be set in exclusive.
		// jobType above 8 yields a fraction that truncates to 0 and is treated as bit 1.
		int bitJob = (int)Mathf.Pow ( 2, 8 - this.jobType );
		if ( bitJob == 0 ) { bitJob = 1; }
		if( (bitJob & it.equipLimit.exclusive) == 0 ) { return ( 1 ); } // 職業不可
		// A limit of -1 allows any gender, and a level limit of 0 means no minimum.
		if( this.gender != it.equipLimit.gender && it.equipLimit.gender != -1 ) { return ( 2 ); } // 性別制限
		if( this.level < it.equipLimit.level && it.equipLimit.level != 0 ) { return ( 3 ); } // レベル制限
		return ( 0 );
	}

	public void AddEquipstatus( EquipIndex ei, ItemDataSet it )
	{
		// Every exception is swallowed, leaving whatever steps had already run.
		try {
			ItemDataSet eitem;
			// Releases the item currently in slot ei back to the free pool before the new one goes
			// in.
			if ( (eitem = this.uidat.Find ( (ItemDataSet a) => { return a.id == this.equip[(int)ei].id; } ) ) != null ) // 装備データから該当items要素を探して装備状態を解除する
			{
				eitem.hangar = -1;
				eitem.count[1] = 1;
			}
			// Items whose equipment string is an EquipIndex name go to that slot; others, such as
			// "両装", go to ei.
			EquipIndex wei = Enum.IsDefined(typeof(EquipIndex), it.equipment )? (EquipIndex)(Enum.Parse(typeof(EquipIndex), it.equipment )) : ei;
			this.equip [(int)wei].SetEquip ( it );
			it.hangar = this.id;
			it.count [1] = 0;
			this.CalAggregate ();
		} catch {
		}
	}

	/// <summary>
	/// Same swap as AddEquipstatus but with a raw slot index and no name parsing; an out-of-range
	/// setidx throws.
	/// </summary>
	public void AddEquipstatus2( int setidx, ItemDataSet it )
	{
			ItemDataSet eitem;
			if ( (eitem = this.uidat.Find ( (ItemDataSet a) => { return a.id == this.equip[setidx].id; } ) ) != null ) // 装備データから該当items要素を探して装備状態を解除する
			{
				eitem.hangar = -1;
				eitem.count[1] = 1;
			}
			this.equip [setidx].SetEquip ( it );
			it.hangar = this.id;
			it.count [1] = 0;
			this.CalAggregate ();
	}

	public void SubEquipstatus( int setidx )
	{
		// Indexes past the end are ignored, and a negative index throws. The slot is emptied only
		// when its item is found among the owned items.
		if ( setidx < this.equip.Count )
		{
			ItemDataSet eitem;
			if ( (eitem = this.uidat.Find ( (ItemDataSet a) => { return a.id == this.equip[setidx].id; } ) ) != null ) // 装備データから該当items要素を探して装備状態を解除する
			{
				eitem.hangar = -1;
				eitem.count[1] = 1;
				this.equip [setidx].Clear ();
			}
			this.CalAggregate ();
		}
	}

    /// <summary>
    /// Uses the passive and aggregate layers as they stand without rebuilding them. FinalStatus
    /// must come last because it adds to the values the preceding calls just overwrote; running it
    /// again without them would apply the modifiers twice.
    /// </summary>
    public void SetAllStatus()
    {
        this.SetStatusHpMax ();
        this.SetStatusMpMax ();
        this.SetStatusPow ();
        this.SetStatusDef ();
        this.SetStatusAgi ();
        this.SetStatusTec ();
        this.SetStatusMnd ();
        this.SetStatusShe ();
        this.FinalStatus ();
    }

    public void SetStatusHpMax()
    {
        // E.g. basic 100, growth 12, level 5, passive 20, aggregate 30 give a max HP of 210.
        this.status.hp.SetMax ( this.basic.hp.max + this.growth.hp.max * this.level + this.passive.hp.max + this.aggregate.hp.max );
    }

    public void SetStatusMpMax()
    {
        this.status.mp.SetMax ( this.basic.mp.max + this.growth.mp.max * this.level + this.passive.mp.max + this.aggregate.mp.max );
	}

    public void SetStatusPow()
    {
        this.status.pow = this.basic.pow + this.growth.pow * this.level + this.passive.pow + this.aggregate.pow;
    }

    public void SetStatusDef()
    {
        this.status.def = this.basic.def + this.growth.def * this.level + this.passive.def + this.aggregate.def;
    }

    public void SetStatusAgi()
    {
        this.status.agi = this.basic.agi + this.growth.agi * this.level + this.passive.agi + this.aggregate.agi;
    }

    public void SetStatusTec()
    {
        this.status.tec = this.basic.tec + this.growth.tec * this.level + this.passive.tec + this.aggregate.tec;
    }

    public void SetStatusMnd()
    {
        this.status.mnd = this.basic.mnd + this.growth.mnd * this.level + this.passive.mnd + this.aggregate.mnd;
    }

    public void SetStatusShe()
    {
        this.status.she = this.basic.she + this.growth.she * this.level + this.passive.she + this.aggregate.she;
    }

    public int CheckLevel( int playLv )
	{
		// Integer division first, then a truncated cube root plus one, e.g. exp 1000 with coeff
		// 100 gives 10^(1/3) ≈ 2.15, so level 3. The level is capped at 80 + 20 × playLv and
		// written into this.level. A coeff_Lv of 0 throws DivideByZeroException.
		int levelTemp = (int)Mathf.Pow( (float)(this.exp / this.coeff_Lv), 0.33333333f ) + 1;
		int levelMax  = 80 + ( playLv * 20 );
		return ( this.level = ( levelTemp < levelMax ) ? levelTemp : levelMax );
	}

	public int CheckNextLevel( int playLv )
	{
		// Exp still needed to reach level³ × coeff_Lv, e.g. level 3, coeff 100, exp 1000 give 2700
		// − 1000 = 1700; 0 once the threshold is reached.
		return ( (int)Mathf.Pow ( (float)this.level, 3f ) * this.coeff_Lv > this.exp ) ? (int)Mathf.Pow ( (float)this.level, 3f ) * this.coeff_Lv - this.exp : 0;
	}

	public int LevelUp()
	{
		// Unconditional increment; callers check CheckLevelUp first.
		return(this.level += 1 );
	}

	public bool CheckLevelUp( int playLv )
	{
		// True only below the difficulty cap and once exp has reached level³ × coeff_Lv.
		return( this.level < ( 80 + playLv * 20 ) ? this.exp >= (int)Mathf.Pow ( (float)this.level, 3f ) * this.coeff_Lv : false );
	}

    public int CheckStatusLevel ( int cnt )
    {
        // The argument is an index into resist. Values map to bands: ≥90 gives 0, 75–89 gives 1,
        // 50–74 gives 2, 25–49 gives 3, 1–24 gives 4, 0 gives 5, −1 to −24 gives 6, −25 to −49
        // gives 7, and ≤−50 gives 8.
        int wk = this.resist[cnt];
        return ( wk >= 90 ? 0 : wk >= 75 ? 1 : wk >= 50 ? 2 : wk >= 25 ? 3 : wk >= 1 ? 4 :
                 wk == 0  ? 5 :
                 wk <= -50 ? 8 : wk <= -25 ? 7 : 6 );
    }
    public int ResistLevel ( int no )
    {
        // Returns -1 for an index past the end of resist.
        return ( no < this.resist.Count? this.CheckStatusLevel( no ) : -1 );
	}
    public int RaidLevel ( int no )
    {
        // Returns -1 when no is past the end of raid; otherwise the raid value is handed to
        // CheckStatusLevel.
        return( no < this.raid.Count? this.CheckStatusLevel ( this.raid[no] ) : -1 );
    }

    public void FinalStatus()
    {
        // Eight slots matching the rise/fall order; GetRiseFall fills them.
        List<int> stt = new List<int>(){0,0,0,0,0,0,0,0};
        this.GetRiseFall ( ref stt );
        this.status.hp.SetMax ( this.status.hp.max + stt[0] );
        this.status.mp.SetMax ( this.status.mp.max + stt[1] );
        this.status.pow += stt[2];
        this.status.def += stt[3];
        this.status.agi += stt[4];
        this.status.tec += stt[5];
        this.status.mnd += stt[6];
        this.status.she += stt[7];
		// While the party's limit-break counter is positive, the six stats other than HP and MP
		// are multiplied by 1.25 plus BU026's value / 100 and truncated, e.g. pow 200 with 10
		// gives 270.
		if ( gameDatas.Instance.userData.PlayerPartyData.limitBreak.breakCounter > 0 )
		{
			float rate = this.buff.CheckBuff ( "BU026" ) / 100f;
			this.status.pow = (int)(this.status.pow * ( 1.25f + rate ) );
			this.status.def = (int)(this.status.def * ( 1.25f + rate ) );
			this.status.agi = (int)(this.status.agi * ( 1.25f + rate ) );
			this.status.tec = (int)(this.status.tec * ( 1.25f + rate ) );
			this.status.mnd = (int)(this.status.mnd * ( 1.25f + rate ) );
			this.status.she = (int)(this.status.she * ( 1.25f + rate ) );
		}
    }

    public void GetRiseFall( ref List<int> stt)
    {
        for ( int cnt = 0; cnt < stt.Count; cnt++ )
        {
            // Each slot takes rise's power when that entry is active (remain ≠ 0), then adds
            // fall's power when fall's entry is active.
            stt[cnt] = ( this.rise.data[cnt].remain != 0 ) ? this.rise.data[cnt].power : 0;
            stt[cnt] = ( this.fall.data[cnt].remain != 0 )? ( stt[cnt] + this.fall.data[cnt].power ) : stt[cnt];
        }
    }
    public bool CheckDeath()
    {
		return( this.status.hp.now <= 0? true : false );
    }
    /// <summary>
    /// Subtracts directly from HP, skipping the barrier that SubHP applies.
    /// </summary>
    public bool CalDamage( int dm )
	{
		this.status.hp.Sub ( dm );
		return( this.CheckDeath () );
	}
	public bool CheckGuild()
	{
		return ( this.state == 1 || this.state == 2? true : false );
	}
	/// <summary>
	/// Resets only id and name; every other field keeps its value.
	/// </summary>
	public void Clear()
	{
		this.id = -1;
		this.name = string.Empty;
	}

	/// <summary>
	/// Snapshot returned by GetViewStatus; level, nextLevel and exp hold integer results widened to
	/// double.
	/// </summary>
	public class LevelStatusReturn
	{
		public AbilityData status;
		public double level;
		public double nextLevel;
		public double exp;
		public SoulPoint sp;

		public LevelStatusReturn()
		{
			this.status    = new AbilityData ();
			this.level     = 1;
			this.nextLevel = 0;
			this.exp       = 0;
			this.sp        = new SoulPoint ();
		}
	}
}
