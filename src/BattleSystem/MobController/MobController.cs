/*
 * Runs the monster side of a battle scene. Start links to BattleCalc and the scene's MainMenu and
 * PlayerController, averages the monster levels, lays out groups G0 to G2 and starts showGroups.
 * onAllDamage resets the per-action state and sets m_show. showGroups then waits for the player
 * effect or a click skip and has each group with hits play them. Update then waits for every hit
 * slot of the current damageList2 entry to report onEnd before moving mm.attackCount on, and ends
 * onDMview past the last entry.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace BattleSystem
{
//====================================================================================================
//	MobController
//	モンスター側（PlayerController の対）：敵パーティーと G0～G2 のグループ表示、敵グループの選択、
//	モンスターが受けたダメージ(damageList2)を各グループへ渡す
//====================================================================================================
public class MobController : MonoBehaviour
{
	public GameObject				bcm;				//	BattleCalc の大元
	public MonsterPartyDataSet		monsterParty;
	public List<MonsterDataSet>		MonsterData;		//	モンスターのマスター
	public DamageList				damageList2;
	public List<GameObject>			billboards;			//	0,1:HP 2,3:MP（ダメージ・回復） 4:パネル
	public float					avgLv;
	public int						selectedGroup;
	public int						addMonsterGroup = -1;
	public List<int>				annihilation = new List<int>(){ 0, -1, -1 };	//	DelMonster の結果, 組, 番

	//	演出の状態
	public bool						motionEnd;
	public bool						deadlyFlag;
	public bool						delayAttack;
	public bool						allAttack;
	public bool						onDMview;
	public bool						increment;
	public bool						collectDeath;
	public List<bool>				collectFlags = new List<bool>();
	public bool						renewalNow;
	public bool						spawnFlag;
	public bool						spawnSound;
	public bool						banSkip;
	public bool						endMoveSkip;
	public List<bool>				moveGroup = new List<bool>(){ false, false, false };
	public List<bool>				onEnd = new List<bool>();
	public List<int>				limitHitCount = new List<int>();
	public int						limitHitCounter;

	BattleCalc						bc;
	mainmenu						mm;
	PlayerController				pc;
	List<GroupSelecter>				m_groups = new List<GroupSelecter>();
	bool							m_show;				//	行動者の演出の後にグループへ渡す
	/// <summary>
	/// Chosen in onAllDamage; it makes showGroups call onGroupDelayHit instead of onGroupHit.
	/// </summary>
	bool							m_delay;

	void Start()
	{
		bc = bcm.GetComponent<BattleCalc>();
		mm = GameObject.Find( "MainMenu" ).GetComponent<mainmenu>();
		pc = GameObject.Find( "PlayerController" ).GetComponent<PlayerController>();
		damageList2 = bc.damageList2;
		MonsterData = gameDatas.Instance.getExtData<MonsterDataSet>();
		// 15 slots in three groups of five: Update maps slot n to group n / 5, member n % 5.
		for( int i = 0; i < 15; i++ ){
			onEnd.Add( false );
			limitHitCount.Add( 0 );
		}
		for( int i = 0; i < 3 && GameObject.Find( "G" + i ) != null; i++ ){
			m_groups.Add( GameObject.Find( "G" + i ).GetComponent<GroupSelecter>() );
		}
		//	敵を並べる
		monsterParty = bc.monsterParty;
		float lv = 0;
		int cnt = 0;
		foreach( Members mb in monsterParty.member ){
			foreach( MonsterDataSet md in mb.monsterData ){
				lv += md.level;
				cnt++;
			}
		}
		// Average over every monster, or 0 for an empty party; levels 10, 12 and 14 give 12.
		avgLv = cnt > 0 ? lv / cnt : 0;
		renewal( monsterParty, -1, false );
		StartCoroutine( showGroups() );
	}

	void Update()
	{
		//	全員の表示が終わったら次の攻撃へ
		if( onDMview ){
			bool chk = true;
			for( int n = 0; n < 15 && mm.attackCount < damageList2.member.Count; n++ ){
				if( damageList2.member[mm.attackCount].damageGroup[n / 5].hitSwitch[n % 5] > -1 && !onEnd[n] ){
					chk = false;
				}
			}
			increment = chk;
			if( chk ){
				// With two entries, attackCount moves from 0 to 1 to 2 as each one finishes, and
				// the frame after it reaches 2 clears onDMview.
				if( mm.attackCount < damageList2.member.Count ){
					mm.attackCount++;
				} else {
					onDMview = false;
				}
				for( int n = 0; n < 15; n++ ){
					onEnd[n] = false;
				}
			}
		}
	}

	public void onDamage()
	{
		onAllDamage();
	}

	public void onGroupDamage()
	{
		onAllDamage();
	}

	//	ダメージを受けたグループに表示させる：行動者の窓・カットイン・モーション・全画面演出（PlayerController と同じもの）の後。
	//	デバッグ窓の Delay（各体のエフェクトでグループ・全体）は一体ずつ（onGroupDelayHit、最後はクリック待ち）。グループが終わると bc.endDispFlg
	public void onAllDamage()
	{
		if( bc.cmdInputNow.GetAttack() == 0 ){
			// A type 0 action with an item reserved for that player uses the item; the reservation
			// is cleared either way.
			if( bc.cmdInputNow.category.type == 0 && mm.itemReserve[bc.cmdInputNow.attackNo] != -1 ){
				mm.onItemReserve( mm.itemReserve[bc.cmdInputNow.attackNo] );
			}
			mm.itemReserve[bc.cmdInputNow.attackNo] = -1;
		}
		mm.attackCount = 0;
		mm.clickSkip = false;
		mm.onlySound = false;
		limitHitCounter = 0;
		allAttack = false;
		delayAttack = false;
		pc.StartCoroutine( "onPlayerAttackMiniPanel" );
		// Delay mode needs mm.test on, displayTarget 0 and a group or all scope.
		m_delay = mm.test && bc.attSkill.displayTarget == 0 && bc.attSkill.scope != (int)SELECT_KIND.ONE;
		m_show = true;
	}

	//	グループの表示より先に回る（Start で開始）
	IEnumerator showGroups()
	{
		while( true ){
			// Loops every frame but acts once per onAllDamage, after PlayerController's effectEnd
			// or a click skip.
			if( m_show && ( pc.effectEnd || mm.clickSkip ) ){
				m_show = false;
				onDMview = true;
				bool hit = false;
				for( int g = 0; g < m_groups.Count; g++ ){
					if( damageList2.member.Exists( a => a.damageGroup[g].hitSwitch.Exists( b => b > -1 ) ) ){
						if( m_delay ){
							m_groups[g].onGroupDelayHit();
						} else {
							m_groups[g].onGroupHit();
						}
						hit = true;
					}
				}
				// With no hit anywhere, the display ends at once and BattleCalc's endDispFlg is
				// set.
				if( !hit ){
					onDMview = false;
					bc.endDispFlg = true;
				}
			}
			yield return 0;
		}
	}

	//	敵グループの選択（GroupSelecter.OnMouseUp）
	public void selectTarget( int no )
	{
		selectedGroup = no;
		mm.onTarget( no );
	}

	//	デバッグ用：最初にいるグループ
	public void setTargetGroup()
	{
		// If neither group 0 nor group 1 passes CheckGroup, the loop stops at 2 without checking
		// it.
		for( selectedGroup = 0; selectedGroup < 2 && !monsterParty.CheckGroup( selectedGroup ); selectedGroup++ ){
		}
	}

	//	デバッグ用：先頭のプレイヤーがグループ no を攻撃する
	public void setTargetMember( int no )
	{
		bc.cmdInputNow = new CommandInput();
		bc.cmdInputNow.Set( 0, no, 0, monsterParty.GetTargetNo( no, 0 ), 0, bc.attSkillId, 0 );
	}

	//	グループの並びを敵パーティーに合わせる（倒れた分を詰めて移動、新しく出たものは登場）
	public void renewal( MonsterPartyDataSet mp, int no, bool add )
	{
		renewalNow = true;
		spawnSound = false;
		for( int g = 0; g < m_groups.Count; g++ ){
			List<Vector3> pos = new List<Vector3>();
			for( int m = 0; m < 5; m++ ){
				unitController uc = m_groups[g].transform.Find( string.Format( "M{0:D2}", m ) ).GetComponent<unitController>();
				// Slot m shows when group g has more than m monsters; mp.member needs an entry for
				// each group object.
				bool on = m < mp.member[g].monsterData.Count;
				uc.GetComponent<SpriteRenderer>().enabled = on;
				// A newly shown slot loads its sprite and spawns; spawnFlag and spawnSound record
				// that at least one did.
				if( on && !uc.existence ){
					uc.GetComponent<SpriteRenderer>().sprite = binaryLoad.loadPng2Sprite( "btlMob/" + mp.member[g].monsterData[m].image[0], 0.5f, 0f, binaryLoad.LoadType.Auto );
					spawnFlag = true;
					uc.onSpawn();
					spawnSound = true;
				} else if( on && moveGroup[g] && !m_groups[g].oldPosition[m].Equals( uc.vec ) ){
					uc.move( m_groups[g].oldPosition[m] );
				}
				// A hidden slot loses existence, so the next renewal that shows it spawns it
				// again.
				uc.existence = on && uc.existence;
				pos.Add( uc.vec );
			}
			// Until a group has five stored positions, as on the first call, its move flag is
			// cleared.
			if( m_groups[g].oldPosition.Count < 5 ){
				moveGroup[g] = false;
			}
			m_groups[g].oldPosition = pos;
		}
		renewalNow = false;
	}
}
}
