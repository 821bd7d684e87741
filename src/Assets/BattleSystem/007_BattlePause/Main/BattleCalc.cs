/*
 * Holds one battle's turn state and does its calculations. Awake takes the game, party, character
 * and skill data from the user data and builds the encountered monster party. Init fills battle
 * HP, advances the round and marks the data as set. CheckAssault records a chain that
 * CalcInitiative hands to AssaultSort, so CheckAssault has to run first. For each action,
 * SearchSkill and SearchChara load the skill and the actor's and target's abilities and buffs into
 * private fields, which CalCorrect, CheckHitProc, CalcDamage and CheckGrantAbnormal then read in
 * that order.
 */
using UnityEngine;
using System.Collections.Generic;

namespace BattleSystem
{
//====================================================================================================
//	BattleCalc
//	戦闘の状態（BattleMain の battleProc と各フラグ）と計算
//====================================================================================================
public class BattleCalc : MonoBehaviour
{
	public int					battleProc;				//	BattleMain の状態
	public int					cmdInputDataSetSwitch;	//	1:戦闘データ設定済み
	public bool					dataSetEndFlg;			//	表示側の準備済み
	public int					cmdInputPlayerSwitch;	//	1:入力開始 2:入力中 3:入力終了 4:逃走 5:勝利
	public int					cmdInputMonsteSwitch;	//	1:入力開始 2:入力中 3:入力終了 4:逃走
	public bool					cmdInputmonstarFlg;		//	false:先制攻撃（最初のターンは敵が動かない）
	public int					cmdInputPlayerMode;		//	0:mm.IP 1:cmdInputplayer2

	public List<CommandInput>	cmdInputplayer = new List<CommandInput>();
	public List<CommandInput>	cmdInputplayer2 = new List<CommandInput>();
	public List<CommandInput>	cmdInputmonster = new List<CommandInput>();
	public List<CommandInput>	cmdInputRun = new List<CommandInput>();
	public CommandInput			cmdInputNow;

	public InitiativeList		initiative = new InitiativeList();
	public int					initiativeCount;

	public bool					endCheckCmnInputFlg;
	public bool					endAssaultChainFlg;
	public bool					endInitiativeFlg;
	public bool					endDispWaitFlg;			//	入力画面が閉じた
	public bool					endDispFlg;				//	今回の行動の表示が終わった
	public int					escCheckSwitch;			//	10:逃走成功 11:失敗
	public bool					ashBU014Flg;

	public GameDataSet			gameData;
	public PlayerPartyDataSet	playerPartyData;
	public MonsterPartyDataSet	monsterParty;
	public List<CharaDataSet>	charaData;
	public List<SkillDataSet>	skillData;

	public DamageList			damageList = new DamageList();		//	プレイヤー側
	public DamageList			damageList2 = new DamageList();		//	モンスター側

	public SkillDataSet			attSkill = new SkillDataSet();
	public int					attSkillId = -1;
	public int					attid = -1;
	public int					defid = -1;
	public int					lastDamage;
	public bool					skillBoostFlg;
	public bool					targetNonFlg;
	public int					valCR;
	public int					valResist;
	public int					valGuard;
	public Buff					damDebuff = new Buff();

	/// <summary>
	/// Set by CheckAssault and read by CalcInitiative; it stays empty until CheckAssault runs.
	/// </summary>
	AssaultChainData			m_assault = new AssaultChainData();
	AbilityData					m_att, m_def;				//	行動者・目標者の能力
	Buff						m_attBuff, m_defBuff;
	List<int>					m_defResist;
	/// <summary>
	/// Only a monster target sets this; a player target leaves it at 0.
	/// </summary>
	int							m_defDecrease;
	int							m_atk, m_grd;
	/// <summary>
	/// Result of the last CheckHitProc; CheckGrantAbnormal adds nothing unless it is above 0.
	/// </summary>
	int							m_hit;

	//	遭遇したパーティーを難易度とレベルで生成（シーンの表示より先に）
	void Awake()
	{
		userDataSet ud = gameDatas.Instance.userData;
		gameData = ud.GameData;
		playerPartyData = ud.PlayerPartyData;
		charaData = ud.CharaData;
		skillData = ud.SkillData;
		monsterParty = new MonsterPartyDataSet( gameDatas.Instance.getExtData<MonsterPartyDataSet>().Find( a => a.id == gameData.battleInfo.battlePartyNo ) );
		monsterParty.Init( gameDatas.Instance.getExtData<MonsterDataSet>() );
	}

	//	戦闘データの設定
	public void Init()
	{
		playerPartyData.SetBattleHPAll();
		monsterParty.SetBattleHPAll();
		gameData.battleInfo.IncRound();
		// Only battleType 1 clears the flag; every other type sets it.
		cmdInputmonstarFlg = gameData.battleInfo.battleType != 1;
		cmdInputDataSetSwitch = 1;
	}

	//	行動できない状態の並び位置（プレイヤー側）
	public List<int> CheckCmdInput( int side )
	{
		List<int> ret = new List<int>();
		for( int i = 0; i < cmdInputplayer.Count; i++ ){
			CharaDataSet cd = playerPartyData.GetChara( cmdInputplayer[i].attackNo );
			// One entry per cmdInputplayer row, in row order; a row with no matching character
			// gives 0.
			ret.Add( cd != null ? cd.CheckImproper() : 0 );
		}
		return ret;
	}

	//	行動不能(1)と呪詛(5)は行動なし、2～4 は行動時に決める
	public void ChangeCmdInputOne( CommandInput ci, int kind )
	{
		if( kind == 1 || kind == 5 ){
			ci.Cancel();
		}
	}

	//	同じ敵グループを攻撃するプレイヤーは続けて行動する
	public void CheckAssault()
	{
		m_assault = new AssaultChainData();
		foreach( CommandInput ci in cmdInputplayer ){
			SkillDataSet sd = ci.GetSkill();
			if( ci.attackNo > -1 && ci.pattern == 0 && sd != null && sd.CheckSkillType() == 0 ){
				// member[0] holds the first joiner's attackNo and is used as the cmdInputplayer
				// row whose targetNo later joiners must match.
				if( m_assault.member.Count == 0 || cmdInputplayer[m_assault.member[0]].targetNo == ci.targetNo ){
					m_assault.member.Add( ci.attackNo );
				}
			}
		}
		// With attackNo equal to the row, players 0 and 2 on group 1 and player 1 on group 0 give
		// member 0, 2 and flg true; a single joiner leaves flg false.
		m_assault.flg = m_assault.member.Count > 1;
		endAssaultChainFlg = true;
	}

	//	行動順：素早さの高い順
	public void CalcInitiative()
	{
		initiative.Clear();
		for( int i = 0; i < cmdInputplayer.Count; i++ ){
			CharaDataSet cd = playerPartyData.GetChara( cmdInputplayer[i].attackNo );
			if( cd != null ){
				cd.SetAllStatus();
				// Adding a random fraction to agi puts actors with equal agility in random order.
				initiative.Add( 0, cmdInputplayer[i].attackNo, -1, cd.status.agi + Random.Range( 0f, 1f ), i, 0 );
			}
		}
		for( int i = 0; i < cmdInputmonster.Count; i++ ){
			CommandInput ci = cmdInputmonster[i];
			if( ci.attackNo > -1 && monsterParty.CheckNoGno( ci.attackNo, ci.indexNo[0] ) ){
				MonsterDataSet md = monsterParty.member[ci.attackNo].monsterData[ci.indexNo[0]];
				md.SetAllStatus( monsterParty.limitBreak.breakCounter );
				initiative.Add( 1, ci.attackNo, ci.indexNo[0], md.status.agi + Random.Range( 0f, 1f ), i, 0 );
			}
		}
		initiative.dat.Sort( ( a, b ) => b.val.CompareTo( a.val ) );
		initiative.AssaultSort( m_assault );
		endInitiativeFlg = true;
	}

	//	逃走：逃げられる相手なら素早さの比で判定
	public bool CheckEsc()
	{
		// Both sums start at 1, so the roll range is never 0; party agility 30 against 20 gives
		// Range(0, 52) < 31, about a 60% chance.
		int pa = 1, ma = 1;
		for( int i = 0; i < 6; i++ ){
			CharaDataSet cd = playerPartyData.GetChara( i );
			if( cd != null && !cd.Death ){
				cd.SetAllStatus();
				pa += cd.status.agi;
			}
		}
		foreach( Members mb in monsterParty.member ){
			foreach( MonsterDataSet md in mb.monsterData ){
				ma += md.status.agi;
			}
		}
		// With escape false the roll is skipped and escape always fails.
		return monsterParty.escape && Random.Range( 0, pa + ma ) < pa;
	}

	//	再行動：今の行動（目標補正後）をもう一度
	public void DupCmdInput( int no )
	{
		// no counts from 1: 1 reads initiative.dat[0], whose side picks the list and whose cmdIdx
		// picks the row to overwrite.
		InitiativeListData ild = initiative.dat[no - 1];
		( ild.side == 0 ? cmdInputplayer : cmdInputmonster )[ild.cmdIdx] = new CommandInput( cmdInputNow );
	}

	public void SearchSkill( CommandInput ci )
	{
		attSkill = ci.GetSkill();
		attSkillId = ci.category.id;
	}

	//	行動者と目標者
	public bool SearchChara( CommandInput ci )
	{
		attid = SetActor( ci.GetAttack(), ci.attackNo, ci.indexNo[0], true );
		defid = SetActor( ci.GetTarget(), ci.targetNo, ci.indexNo[1], false );
		// Both the attacker and the target must be found; each call still overwrites its fields,
		// with nulls when nothing is found.
		return attid > -1 && defid > -1;
	}

	int SetActor( int side, int no, int gno, bool att )
	{
		AbilityData st = null;
		Buff bf = null;
		List<int> rs = null;
		int dec = 0, id = -1;
		// Side 0 reads a party character; any other side reads a monster, and only when both
		// numbers are set and CheckNoGno accepts them.
		if( side == 0 ){
			CharaDataSet cd = playerPartyData.GetChara( no );
			if( cd != null ){
				cd.SetAllStatus();
				st = cd.status;	bf = cd.buff;	rs = cd.resist;	id = cd.id;
			}
		} else if( no > -1 && gno > -1 && monsterParty.CheckNoGno( no, gno ) ){
			MonsterDataSet md = monsterParty.member[no].monsterData[gno];
			md.SetAllStatus( monsterParty.limitBreak.breakCounter );
			st = md.status;	bf = md.buff;	rs = md.resist;	id = md.id;	dec = md.damageDecrease;
		}
		if( att ){
			m_att = st;	m_attBuff = bf;
		} else {
			m_def = st;	m_defBuff = bf;	m_defResist = rs;	m_defDecrease = dec;
		}
		return id;
	}

	//	補正：物理は攻撃力と防御力、魔法は精神力と補助精度（BU019/BU020 で％増）
	public void CalCorrect()
	{
		// Odd skill types are magic: type 1 uses mnd against she, type 2 uses pow against def.
		bool mag = attSkill.type % 2 == 1;
		// Integer math: pow 80 with a BU019 value of 25 gives 80 * 125 / 100 = 100.
		m_atk = ( mag ? m_att.mnd : m_att.pow ) * ( 100 + m_attBuff.CheckBuff( "BU019" ) ) / 100;
		m_grd = ( mag ? m_def.she : m_def.def ) * ( 100 + m_defBuff.CheckBuff( "BU020" ) ) / 100;
		valCR = valResist = valGuard = 0;
	}

	//	命中：支援・回復は必中、攻撃は技量と素早さの比
	public int CheckHitProc()
	{
		// Integer division: tec 30 against agi 60 gives 75, and tec equal to agi gives 100, a sure
		// hit; agi is floored at 1.
		int rate = 50 + 50 * m_att.tec / System.Math.Max( m_def.agi, 1 );
		m_hit = ( attSkill.CheckSkillType() != 0 || Random.Range( 0, 100 ) < rate ) ? 1 : 0;
		return m_hit;
	}

	//	ダメージ：威力(AT001)×攻撃／(攻撃＋防御)×2、会心・属性耐性・被ダメージ増減・壁(BU012)
	public void CalcDamage()
	{
		// Power 100, attack 100 and guard 50 give 100 * 2 * 100 / 150 = 133; the divisor is
		// floored at 1.
		int dm = attSkill.GetEffectPower( "AT001" ) * 2 * m_atk / System.Math.Max( m_atk + m_grd, 1 );
		// A 5% critical chance turns 133 into 133 * 3 / 2 = 199.
		if( Random.Range( 0, 100 ) < 5 ){
			valCR = 1;
			dm = dm * 3 / 2;
		}
		// An attribute past the end of the target's resist list counts as 0.
		int rs = attSkill.attribute < m_defResist.Count ? m_defResist[attSkill.attribute] : 0;
		if( rs > 0 ){
			valResist = 1;
		}
		// Resist 20 and decrease 10 turn 133 into 106, then 116; the result is at least 1.
		dm = System.Math.Max( dm * ( 100 - rs ) / 100 * ( 100 + m_defDecrease ) / 100, 1 );
		if( m_defBuff.FindBuff( "BU012" ) ){
			valGuard = 1;
			// SubWall's return value replaces the damage and is not floored again.
			dm = m_defBuff.SubWall( dm );
		}
		lastDamage = dm;
	}

	//	回復量：回復効果の合計＋精神力の半分
	public void CalcPowRepair()
	{
		// Integer half: mnd 45 adds 22.
		lastDamage = attSkill.CalPowRepair() + m_att.mnd / 2;
	}

	//	支援の効果
	public void CheckSupport()
	{
		damDebuff = attSkill.GetBuffDatas();
	}

	//	支援は会心・耐性・防御の表示なし
	public void SetBuff()
	{
		valCR = valResist = valGuard = 0;
	}

	//	状態異常(DE)の付与：効果値が確率、継続は補助精度から
	public void CheckGrantAbnormal()
	{
		damDebuff = new Buff();
		foreach( SkillEffect se in attSkill.effect ){
			// Only effects whose id starts with DE roll; power 30 succeeds on rolls 0 to 29, and
			// the duration comes from the attacker's she.
			if( m_hit > 0 && se.id.StartsWith( "DE" ) && Random.Range( 0, 100 ) < se.GetPower( attSkill.level ) ){
				damDebuff.SetBuff( se.id, se.GetPower( attSkill.level ), se.GetRemain( m_att.she ) );
			}
		}
	}

	//	リミットブレイク中はスキルブースト
	public void CheckSkillBoost()
	{
		skillBoostFlg = playerPartyData.limitBreak.CheckLimitBreak();
	}

	//	リミットゲージ：当てた側(0:プレイヤー 1:モンスター)に連続ヒット数を加算
	public void CalcLG( int side, int cnt )
	{
		LimitBreak lb = side == 0 ? playerPartyData.limitBreak : monsterParty.limitBreak;
		// The gauge only grows while that side is not in limit break.
		if( !lb.CheckLimitBreak() ){
			lb.AddLimitGauge( cnt );
		}
	}
}
}
