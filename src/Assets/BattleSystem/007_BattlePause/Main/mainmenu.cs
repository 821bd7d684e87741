/*
 * Takes the players' commands for one battle turn and hands them back to BattleCalc. Update polls
 * bc.cmdInputPlayerSwitch, and at 1 StartInput rebuilds the six commands, sets the switch to 2 and
 * moves m_inputNo to the first living member. The button handlers then fill IP for that slot. A
 * command whose skill has type 0 waits for an enemy group through onTarget, and any other waits
 * for a member card through onMember; each of these then steps to the next living member. Passing
 * slot 5, escaping or a won round calls EndInput, which spends the reserved limit points and
 * writes the end code back to the switch.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace BattleSystem
{
//====================================================================================================
//	mainmenu
//	戦闘のメインメニュー：プレイヤー側の指令入力（メンバーごとにパレットのスキル・所持品・
//	リミットブレイク・逃走を選び、敵グループは MobController.selectTarget で選ぶ）と表示設定
//====================================================================================================
public class mainmenu : MonoBehaviour
{
	public GameObject			bcm;					//	BattleCalc の大元
	public BattleCalc			bc;
	public List<CommandInput>	IP = new List<CommandInput>();	//	並び位置ごとの指令
	public PlayerPartyDataSet	pl;
	public List<CharaDataSet>	pp;
	/// <summary>
	/// Index of the item each slot took from the bag, or -1 for none.
	/// </summary>
	public List<int>			itemReserve = new List<int>(){ -1, -1, -1, -1, -1, -1 };	//	予約した所持品
	public int					limitBreakReserve;		//	予約したリミットブレイク
	public List<int>			trustExp = new List<int>();
	public ResultData			resultData = new ResultData();
	public StatusObject			statusPanels;
	public Text					debugText;

	public bool					battling;				//	指令の実行中
	public bool					mobSelectMode;			//	敵グループの選択待ち
	public bool					click;					//	クリック待ち
	public bool					clickSkip;
	public float				wait = 1f;				//	表示の待ち時間
	public float				effectSkipTime = 0.25f;	//	これ以下の待ち時間ではエフェクトを出さない
	public bool					createListBox;
	public bool					onlySound;
	public bool					lastAttack;
	public bool					lastAttack2;
	public bool					test;
	public int					attackCount;
	public int					attackNumber = 1;
	public float				deadWait;

	/// <summary>
	/// 6 means no slot is taking input, and every handler checks that it is below 6.
	/// </summary>
	int							m_inputNo = 6;			//	入力中の並び位置

	void Awake()
	{
		bc = bcm.GetComponent<BattleCalc>();
	}

	void Start()
	{
		click = gameDatas.Instance.optoinData.battleOption.clickWait;
		statusPanels = new StatusObject();
	}

	void Update()
	{
		// StartInput sets the switch to 2 at once, so it runs once per request.
		if( bc.cmdInputPlayerSwitch == 1 ){
			StartInput();
		}
	}

	//	入力開始：生きているメンバーの順に入力
	void StartInput()
	{
		pl = bc.playerPartyData;
		pp = bc.charaData;
		while( trustExp.Count < pp.Count ){
			trustExp.Add( 0 );
		}
		IP = new List<CommandInput>();
		for( int i = 0; i < 6; i++ ){
			IP.Add( new CommandInput() );
		}
		limitBreakReserve = 0;
		battling = false;
		bc.cmdInputPlayerSwitch = 2;
		if( bc.monsterParty.victoryMiddle > 0 && bc.monsterParty.CheckRoundResult() > 0 ){
			EndInput( 5 );		//	耐戦の勝利
			return;
		}
		// Set to -1 so that the first increment in NextMember lands on slot 0.
		m_inputNo = -1;
		NextMember();
	}

	void NextMember()
	{
		// Skips empty and dead slots, so with slot 1 dead, input goes from 0 to 2. Past slot 5,
		// the turn's input ends with code 3.
		do {
			m_inputNo++;
		} while( m_inputNo < 6 && ( pl.GetChara( m_inputNo ) == null || pl.GetChara( m_inputNo ).Death ) );
		if( m_inputNo >= 6 ){
			EndInput( 3 );
		}
	}

	void EndInput( int sw )
	{
		// Reserved points move from limitPoint to breakCounter: a limitPoint of 3 and a reserve of
		// 2 give 1, and breakCounter grows by 2. Zeroing the reserve keeps a second call from
		// spending them again.
		pl.limitBreak.limitPoint -= limitBreakReserve;
		pl.limitBreak.breakCounter += limitBreakReserve;
		limitBreakReserve = 0;
		m_inputNo = 6;
		mobSelectMode = false;
		battling = true;
		bc.endDispWaitFlg = true;
		bc.cmdInputPlayerSwitch = sw;
	}

	//	パレットのスキル（ボタン）
	public void onSkill( int slot )
	{
		if( m_inputNo >= 6 ){
			return;
		}
		CharaDataSet cd = pl.GetChara( m_inputNo );
		SkillList sl = cd.palette[0].skills[slot];
		// The MP cost is scaled by CheckRate, so useMP 10 at a rate of 0.5 needs at least 5 MP.
		if( sl.Check() && sl.skillData.CheckUse() && sl.skillData.useMP * cd.CheckRate() <= cd.status.mp.now ){
			SetCommand( 0, sl.id, sl.skillData );
		}
	}

	//	所持品を予約して使う（ボタン）
	public void onItem( int index )
	{
		ItemDataSet it = gameDatas.Instance.userData.userItem.Find( a => a.index == index );
		if( m_inputNo < 6 && it != null && it.type == 1 && it.CheckCount( 1 ) && it.GetSkill() != null ){
			// The item leaves the bag at once, and onItemReserve puts one back.
			it.SubCount( 1, 1 );
			itemReserve[m_inputNo] = index;
			SetCommand( 1, index, it.GetSkill() );
		}
	}

	//	予約した所持品を戻す
	public void onItemReserve( int index )
	{
		gameDatas.Instance.userData.userItem.Find( a => a.index == index ).AddCount( 1, 1 );
	}

	//	リミットブレイクの予約（入力終了で発動）
	public void onLimitBreak()
	{
		// Each press reserves one more point, but never more than limitPoint: with 2 points, a
		// third press does nothing.
		if( m_inputNo < 6 && pl.limitBreak.limitPoint - limitBreakReserve > 0 ){
			limitBreakReserve++;
		}
	}

	//	逃走
	public void onEscape()
	{
		if( m_inputNo < 6 ){
			for( int i = 0; i < 6; i++ ){
				IP[i] = new CommandInput();
			}
			limitBreakReserve = 0;
			EndInput( 4 );
		}
	}

	//	攻撃は敵グループ、それ以外は味方の選択待ち
	void SetCommand( int typ, int id, SkillDataSet sd )
	{
		// The last argument is 0 for skill type 0 and 10 otherwise; these are the patterns that
		// onTarget and onMember each accept.
		IP[m_inputNo].Set( m_inputNo, -1, m_inputNo, -1, typ, id, sd.CheckSkillType() == 0 ? 0 : 10 );
		mobSelectMode = sd.CheckSkillType() == 0;
	}

	//	敵グループの選択（MobController.selectTarget から）
	public void onTarget( int no )
	{
		if( m_inputNo < 6 && IP[m_inputNo].pattern == 0 && IP[m_inputNo].attackNo > -1 && bc.monsterParty.CheckGroup( no ) ){
			IP[m_inputNo].Change( no, bc.monsterParty.GetTargetNo( no, 0 ), 0 );
			mobSelectMode = false;
			NextMember();
		}
	}

	//	味方の選択（メンバーのカード）
	public void onMember( int no )
	{
		if( m_inputNo < 6 && IP[m_inputNo].pattern == 10 && pl.GetChara( no ) != null ){
			IP[m_inputNo].Change( no, -1, 10 );
			NextMember();
		}
	}

	//	ダメージ後の値（dm 正:ダメージ 負:回復）
	public int CalcHP( int now, int max, int dm )
	{
		// Clamps the result to 0..max: with now 50 and max 100, dm 70 gives 0 and dm -80 gives
		// 100.
		return System.Math.Min( System.Math.Max( now - dm, 0 ), max );
	}

	//	撃破の記録
	public void subjugationAdd( int id, int G, int M )
	{
		CharaDataSet cd = pp.Find( a => a.id == id );
		if( cd != null ){
			cd.killCount[G]++;
			cd.ranking.kill++;
		}
	}

	//	表示時間の倍率
	public float waitTimePar()
	{
		return wait;
	}

	//	デバッグ用ダメージリスト（いるものだけ）　s:0 プレイヤー 1:モンスター　r:0 単体 1:グループ 2:全体　d:目標　hp:1 ダメージ 0 回復 -1 ミス
	public DamageList createDamageList( int s, int num, int r, int d, int hp, int hit, bool crit, bool resi, bool bloc, bool dmy = false )
	{
		DamageList dl = new DamageList();
		for( int n = 0; n < num; n++ ){
			DamageListData dd = new DamageListData();
			for( int g = 0; g < 3 && !dmy; g++ ){
				for( int m = 0; m < ( s == 0 ? 6 : bc.monsterParty.member[g].monsterData.Count ); m++ ){
					// Players use group 0 and occupied slots only. Monsters use every group when r
					// is 2, and only group d otherwise. When r is 0, one member is hit: slot d for
					// players, member 0 for monsters.
					if( ( s == 0 ? g == 0 && bc.playerPartyData.GetChara( m ) != null : r == 2 || g == d ) && ( r != 0 || m == ( s == 0 ? d : 0 ) ) ){
						// A miss (hp below 0) writes 0, a heal writes -10 and a hit writes 10.
						dd.damageGroup[g].SetDamage( m, hp < 0 ? 0 : hp == 0 ? -10 : 10, crit, resi, bloc );
						dd.damageGroup[g].hitSwitch[m] |= hit;
					}
				}
			}
			dl.member.Add( dd );
		}
		return dl;
	}
}
}
