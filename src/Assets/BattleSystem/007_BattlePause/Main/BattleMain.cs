/*
 * Runs a turn-based battle as a coroutine state machine keyed on bc.battleProc, where bc is a
 * BattleCalc on the same GameObject that holds the parties, command lists, initiative order,
 * damage lists and the handshake flags. Each frame MainLoop either performs one step or waits for
 * a BattleCalc flag, moving through data setup, command input, status-based command correction,
 * assault check, initiative, one action per initiative entry, turn end, and a final idle state
 * 900. For each action, SetCmdInputThis picks and corrects the command, and HitDamageProc turns
 * the skill's scope bits into a target range. HitDamage then repeats ProcDamageHeal or ProcBuff
 * once per hit; these write bc.damageList (player side) and bc.damageList2 (monster side) through
 * SetDamage and queue deaths in dlDat, which RemoveDeath applies afterwards. DispEffect starts the
 * damage animation on the player or mob controller, and the loop waits for bc.endDispFlg before
 * checking whether the battle has ended.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace BattleSystem
{
/// <summary>
/// Needs BattleCalc and BattleMonster on its own GameObject, and playCtrl, mobCtrl and mainMenu
/// assigned before Awake, because Awake fetches components from all of them with no null checks.
/// </summary>
public class BattleMain : MonoBehaviour
{
	public GameObject			btlData;
	/// <summary>
	/// Shared state for every step here: MainLoop reads and writes battleProc and the flags on it,
	/// and all damage, target and list work goes through it.
	/// </summary>
	public BattleCalc			bc;

	public BattleMonster		bm;

	public GameObject			playCtrl;
	/// <summary>
	/// Receives onDamage, onGroupDamage and onAllDamage from DispEffect when the target is on the
	/// player side.
	/// </summary>
	public PlayerController		pc;

	public GameObject			mobCtrl;
	/// <summary>
	/// Receives the same three animation calls as pc when the target is on the monster side.
	/// </summary>
	public MobController		mc;

	public GameObject			mainMenu;
	/// <summary>
	/// Its IP list becomes bc.cmdInputplayer in state 11 whenever the player input mode is 0 or an
	/// escape attempt fails.
	/// </summary>
	public mainmenu				mm;

	userDataSet					userData;

	/// <summary>
	/// Position in bc.initiative.dat of the action being resolved. State 33 resets it to 0,
	/// SetCmdInputThis moves it forward to the next usable entry, and state 41 adds one after each
	/// action. RemoveDeathAdd and CheckBU014SkillHit also read it.
	/// </summary>
	int							ciThis;
	/// <summary>
	/// Makes the damage-list logging in state 41 run once per action while that state polls for
	/// endDispFlg. It is cleared when the action finishes.
	/// </summary>
	bool						debugFlg;
	/// <summary>
	/// Collects deaths during a single HitDamage call. HitDamage clears it first and RemoveDeath
	/// applies it last, so the initiative and command lists are not changed while hits are still
	/// being resolved.
	/// </summary>
	DelList						dlDat = new DelList();

	//====================================================================================================
	//	Awake()
	//
	//	处理名		Awake
	//	概要		初始化组件
	//	引数		なし
	//	戻り値		なし
	//
	//	【処理】
	// - bc 属性为自身的 BattleCalc 类实例。
	// - pc 属性为 playCtrl 的 PlayerController 类实例。
	// - mc 属性为 mobCtrl 的 MobController 类实例。
	// - mm 属性为 mainMenu 的 mainmenu 类实例。
	// - bm 属性为自身的 BattleMonster 类实例。
	// - 开始协程 MainLoop 启动主循环。
	// - 即,初始化所需组件并开始主循环
	//	【附記】F
	//	【要検証項目】
	//====================================================================================================
	public void Awake( ){

		// BattleCalc must sit on this GameObject; otherwise bc is null and the first battleProc
		// read in MainLoop throws.
		bc = GetComponent<BattleCalc>();
		pc = playCtrl.GetComponent<PlayerController>();
		mc = mobCtrl.GetComponent<MobController>();
		mm = mainMenu.GetComponent<mainmenu>();
		bm = GetComponent<BattleMonster>();

		// Started by name, so StopCoroutine("MainLoop") can stop it. The loop itself never exits
		// and stays in state 900 once the battle ends.
		StartCoroutine( "MainLoop" );
	}

	//====================================================================================================
	//	MainLoop()
	//
	//	处理名		主循环协程
	//	概要		主循环协程，根据bc.battleProc进行流程控制
	//	引数		なし
	//	戻り値		なし
	//
	//	【処理】
	// - 0 : 等待战斗数据初始化完成
	// - 1 : 开始战斗数据初始化（SetDataSet）
	// - 2 : 等待指令输入切换
	// - 10 : 清空指令输入并设置为指令输入模式
	// - 11 : 检查指令输入是否完成（逃跑、胜利的判定）
	// - 20 : 检查指令输入（CheckCmdInput）
	// - 21 : 等待指令检查完成
	// - 30 : 调试显示和辅助判定
	// - 31 : 等待辅助判定链完成
	// - 32 : 计算先攻（Initiative）
	// - 33 : 等待先攻计算完成
	// - 40 : 执行每一轮攻击（按先攻顺序处理）
	//    - 设置当前指令输入（SetCmdInputThis）
	//    - 处理伤害/回复（HitDamageProc）
	//    - 显示特效（DispEffect）
	// - 41 : 等待本轮攻击处理完成
	//    - 检查战斗是否结束（CheckBattleEnd）
	//    - 检查并触发技能命中后续效果（CheckBU014SkillHit）
	//    - 进入下一次攻击
	// - 100 : 所有攻击结束后的处理（回合切换、重置等）
	//    - 检查战斗结束
	//    - 回合切换（TurnUp）
	//    - 重置指令输入模式
	//    - 回到指令输入阶段
	// - 900 : 战斗结束
	//	【附記】F
	//	【要検証項目】
	//====================================================================================================
	IEnumerator MainLoop(){

		// Each pass handles the current state once and then yields a frame at the bottom. Waiting
		// states therefore poll their flag once per frame.
		while( true ){
			switch( bc.battleProc ) {
			case 0:
				Debug.Log( "**********  bc.battleProc = " + bc.battleProc + "    bc.cmdInputDataSetSwitch = " + bc.cmdInputDataSetSwitch );
				// Stays in state 0 until BattleCalc reports that its data set is ready.
				if( bc.dataSetEndFlg ){
					bc.battleProc = 1;
				}
				break;

			case 1:
				Debug.Log( "**********  bc.battleProc = " + bc.battleProc + "    bc.cmdInputDataSetSwitch = " + bc.cmdInputDataSetSwitch );

				// bc.Init runs exactly once per battle, on the single pass through state 1.
				SetDataSet();
				bc.battleProc = 2;
				break;

			case 2:

				// Waits for the command-input switch to reach 1 before the first turn opens.
				if( bc.cmdInputDataSetSwitch == 1 ){
					bc.battleProc = 10;
				}
				break;

			case 10:
				Debug.Log( "**********  bc.battleProc = " + bc.battleProc + "    bc.cmdInputDataSetSwitch = " + bc.cmdInputDataSetSwitch );

				// cmdInputRun collects the actions resolved this turn and is read by ProcRecast at
				// turn end. It is emptied here because state 100 returns to this state at the
				// start of every turn.
				bc.cmdInputRun.Clear();
				// Value 1 on both switches opens input for both sides. State 11 then polls for the
				// end values 3, 4 and 5 on these switches.
				bc.cmdInputPlayerSwitch = 1;
				bc.cmdInputMonsteSwitch = 1;

				bc.battleProc = 11;
				break;

			case 11:
				// Recognised pairs are: both 3 for normal completion, player 4 for an escape
				// attempt, monster 4 for a monster escape, and player 5 for a player win. Any
				// other pair keeps the loop waiting in state 11.
				if( ( bc.cmdInputPlayerSwitch == 3 )&&( bc.cmdInputMonsteSwitch == 3 ) ){
					Debug.Log( "**********  bc.battleProc = " + bc.battleProc + "    bc.cmdInputDataSetSwitch = " + bc.cmdInputDataSetSwitch );

					bc.cmdInputPlayerSwitch = 0;
					bc.cmdInputMonsteSwitch = 0;

					Debug.Log("デバッグ　コマンドインプット表示　１");
					DebugDisp();

					// Mode 0 takes the menu's list mm.IP; any other mode takes cmdInputplayer2 and
					// later skips CheckCmdInput in state 20. State 100 sets the mode back to 0
					// every turn.
					if( bc.cmdInputPlayerMode == 0 ){
						Debug.Log("1 bc.cmdInputPlayerMode = " + bc.cmdInputPlayerMode );
						bc.cmdInputplayer = mm.IP ;
						bc.battleProc = 20;

					} else {
						Debug.Log("2 bc.cmdInputPlayerMode = " + bc.cmdInputPlayerMode );
						bc.cmdInputplayer = bc.cmdInputplayer2 ;
						bc.battleProc = 20;
					}

				} else if( ( bc.cmdInputPlayerSwitch == 4 )&&( bc.cmdInputMonsteSwitch == 3 ) ){
					//====================================================================================================
					//	Check Escape
					//	逃走可否の判定
					if( CheckBattleEnd(1) ){
						//====================================================================================================
						//	Escape Check OK
						bc.battleProc = 900;
					} else {
						//====================================================================================================
						//	Escape Check NG
						//	キャラクターの指令入力により、戦闘続行
						bc.cmdInputPlayerSwitch = 0;
						// On a failed escape CheckBattleEnd(1) has already set escCheckSwitch to
						// 11. Resolution continues in state 20 with the menu's command list, as if
						// input had completed normally.
						bc.cmdInputMonsteSwitch = 0;
						bc.cmdInputplayer = mm.IP ;
						bc.battleProc = 20;
					}

				} else if( ( bc.cmdInputPlayerSwitch == 3 )&&( bc.cmdInputMonsteSwitch == 4 ) ){
					//====================================================================================================
					//	Monster Escape

					CheckBattleEnd(2);
					// The return value is not needed here: type 2 always records a Win and returns
					// true.
					bc.battleProc = 900;

				} else if( ( bc.cmdInputPlayerSwitch == 5 )&&( bc.cmdInputMonsteSwitch == 3 ) ){
					//====================================================================================================
					//	Player Win

					CheckBattleEnd(3);
					// Type 3 also always records a Win, so the battle goes straight to the exit
					// state.
					bc.battleProc = 900;

				}
				break;

			case 20:
				Debug.Log("**********  bc.battleProc = " + bc.battleProc + "    bc.cmdInputDataSetSwitch = " + bc.cmdInputDataSetSwitch );

				// CheckCmdInput sets endCheckCmnInputFlg before it returns, so state 21 passes on
				// the next frame. Non-zero modes skip the correction and go directly to state 30.
				if( bc.cmdInputPlayerMode == 0 ){
					CheckCmdInput();
					bc.battleProc = 21;
				} else {
					bc.battleProc = 30;
				}
				break;

			case 21:
				if( bc.endCheckCmnInputFlg ){
					bc.battleProc = 30;
				}
				break;

			case 30:
				Debug.Log("**********  bc.battleProc = " + bc.battleProc + "    bc.cmdInputDataSetSwitch = " + bc.cmdInputDataSetSwitch );


				Debug.Log("デバッグ　コマンドインプット表示　２");
				DebugDisp();

				// Starts the assault check. State 31 then waits for endAssaultChainFlg.
				bc.CheckAssault();
				bc.battleProc = 31;
				break;

			case 31:
				if( bc.endAssaultChainFlg ){
					bc.battleProc = 32;
					// Clearing the flag after reading it is what makes state 31 wait again on the
					// next turn.
					bc.endAssaultChainFlg = false;
				}
				break;

			case 32:
				// Only calls bc.CalcInitiative. State 33 waits on endInitiativeFlg before the
				// first action runs.
				Initiative();
				bc.battleProc = 33;
				break;

			case 33:
				if( bc.endInitiativeFlg ){
					bc.battleProc = 40;
					// Resolution always starts from the head of the initiative list each turn.
					ciThis = 0;
				}
				break;

			case 40:
				// Gated on endDispWaitFlg. TurnUp clears this flag, so every new turn waits here
				// until it becomes true again.
				if( bc.endDispWaitFlg ){
					Debug.Log("**********  bc.battleProc = " + bc.battleProc + "    bc.cmdInputDataSetSwitch = " + bc.cmdInputDataSetSwitch );
					Debug.Log("ciThis = " + ciThis + "    bc.initiative.dat.Count = " + bc.initiative.dat.Count );
					// Scans forward from ciThis and moves ciThis onto the first entry with a
					// usable command. A false result means no actor is left this turn, and control
					// goes to turn-end processing in state 100.
					if( SetCmdInputThis( ciThis ) ){
						bc.battleProc = 41;

						DebugDisp();

						// An action runs only with a command, a real actor and a target that the
						// target checks did not reject. Otherwise endDispFlg is set true, so state
						// 41 moves on without any animation.
						if( ( bc.cmdInputNow != null )&&( bc.cmdInputNow.attackNo > -1 ) && !bc.targetNonFlg ){
							HitDamageProc( ciThis );
							// Yields inside the case, so one frame passes between the damage
							// calculation and recording the action and starting its animation. The
							// loop then yields again at the bottom.
							yield return 0;

							// Add cmdInputNow
							bc.cmdInputRun.Add( bc.cmdInputNow );

							DispEffect( );
							// Set false after the effect starts, so state 41 holds until
							// endDispFlg becomes true again.
							bc.endDispFlg = false;
						} else {
							bc.endDispFlg = true;
						}
					} else {
						bc.battleProc = 100;
					}
				
				}
				break;

			case 41:
				if( !debugFlg ){
					debugFlg = true;
				
					Debug.Log("////////////////////  BattleMain 41  ////////////////////");

					// Player Damage Check
					Debug.Log("****  bc.damageList.member.Count = " + bc.damageList.member.Count );
					// Player entries are read only from damageGroup[0], because SetDamage and
					// ProcBuff put every player-side value in group 0 keyed by party slot. Monster
					// entries use the group index.
					for( int i = 0; i < bc.damageList.member.Count; i++ ){
						for( int k = 0 ; k < bc.damageList.member[i].damageGroup[0].damage.Count; k++ ){
							Debug.Log("****  bc.damageList.member[" + i + "].damageGroup[0].damage[" + k + "] = " + bc.damageList.member[i].damageGroup[0].damage[k] );
						}
					}

					// Monster Damage Check
					Debug.Log("****  bc.damageList2.member.Count = " + bc.damageList2.member.Count );
					for( int i = 0; i < bc.damageList2.member.Count; i++ ){
						for( int j = 0 ; j < bc.damageList2.member[i].damageGroup.Count; j++ ){
							for( int k = 0 ; k < bc.damageList2.member[i].damageGroup[j].damage.Count; k++ ){
								Debug.Log("****  bc.damageList2.member[" + i + "].damageGroup[" + j + "].damage[" + k + "] = " + bc.damageList2.member[i].damageGroup[j].damage[k] );
							}
						}
					}

				}

				if( bc.endDispFlg ){

					// The battle-end check runs after every single action, not only at turn end.
					if( CheckBattleEnd(0) ){
						bc.battleProc = 900;
					} else {
						// When false, a buff-14 actor gets a duplicated initiative entry at
						// ciThis+1. The flag is then set if the next entry equals the current one,
						// so the repeated action skips the check and clears the flag. For example,
						// with a buff at ciThis 3, entry 3 is copied to 4 and the flag is set. The
						// action at 4 clears the flag, and the action at 5 is checked again, so
						// one action triggers at most one repeat.
						if( !bc.ashBU014Flg ){
							CheckBU014SkillHit();
							bc.ashBU014Flg = ( ciThis+1 < bc.initiative.dat.Count )&&( bc.initiative.dat[ciThis+1] == bc.initiative.dat[ciThis] );
						} else {
							bc.ashBU014Flg = false;
						}
						// The next pass through state 40 scans onward from this index.
						ciThis++;
						bc.battleProc = 40;
					}
					debugFlg = false;

				}
				break;

			case 100:
				Debug.Log("**********  bc.battleProc = " + bc.battleProc + "    bc.cmdInputDataSetSwitch = " + bc.cmdInputDataSetSwitch );

				// If the battle has not ended, TurnUp ticks effects, recasts and the round
				// counter, the input mode returns to menu input, and a new turn begins at state
				// 10.
				if( CheckBattleEnd(0) ){
					bc.battleProc = 900;
				} else {
					TurnUp();
					bc.cmdInputPlayerMode = 0;

					bc.battleProc = 10;
				}
				break;


			//====================================================================================================
			//	Battle Exit
			case 900 :
				// Terminal state. It only logs, and the coroutine keeps yielding here every frame.
				Debug.Log("**********  bc.battleProc = " + bc.battleProc + "    bc.cmdInputDataSetSwitch = " + bc.cmdInputDataSetSwitch );
				//	battle end
				break;
			}
			yield return 0;
		}
	}

	//====================================================================================================
	//	TurnUp()
	//
	//	处理名		回合轮转和状态更新
	//	概要		在每一回合开始时对双方角色做效果更新，包括状态增减、Buff／Debuff更新、技能冷却。
	//	引数		なし
	//	戻り値		なし
	//
	//	【処理】
	// - 遍历队伍成员，更新角色状态（rise, fall, buff, debuff）的回合数。
	// - 减少双方的极限突破值。
	// - 更新技能冷却（ProcRecast）。
	// - 回合推进，并重置显示等待和逃跑判定标志。
	//	【附記】F
	//	【要検証項目】
	//====================================================================================================
	void TurnUp( )
	{
		//====================================================================================================
		//	Player
		for(int i = 0; i < bc.playerPartyData.member.Count; i++ ){
			// Member entries hold character ids, with -1 marking an empty slot. Characters are
			// looked up by id in bc.charaData, and ids with no match are skipped.
			int cid;
			if( ( cid = bc.playerPartyData.member[i] ) > -1 ){
				CharaDataSet wkchara;
				if( ( wkchara = bc.charaData.Find( a => a.id == cid ) ) != null ){
					// Rise and fall entries are ticked with false, buff and debuff entries with
					// true. The monster loop below uses the same split.
					wkchara.rise.TurnUpBuff( false );
					wkchara.fall.TurnUpBuff( false );
					wkchara.buff.TurnUpBuff( true );
					wkchara.debuff.TurnUpBuff( true );
				}
			}
		}

		//====================================================================================================
		//	Monster
		for(int i = 0; i < bc.monsterParty.member.Count; i++){
			// Every monster in every group is ticked, with no alive check.
			for(int j = 0; j < bc.monsterParty.member[i].monsterData.Count; j++ ){
				bc.monsterParty.member[i].monsterData[j].rise.TurnUpBuff( false );
				bc.monsterParty.member[i].monsterData[j].fall.TurnUpBuff( false );
				bc.monsterParty.member[i].monsterData[j].buff.TurnUpBuff( true );
				bc.monsterParty.member[i].monsterData[j].debuff.TurnUpBuff( true );
			}
		}

		// Both sides' limit-break values go down once per turn.
		bc.playerPartyData.limitBreak.DecLimitBreak();
		bc.monsterParty.limitBreak.DecLimitBreak();

		// リキャスト
		ProcRecast();

		bc.gameData.battleInfo.IncRound();	//	ラウンド更新
		bc.gameData.turn.Inc();

		// Clearing endDispWaitFlg makes the next turn's state 40 wait. The escape state is also
		// reset to 0 for the new turn.
		bc.endDispWaitFlg = false;
		bc.escCheckSwitch = 0;
	}

	//====================================================================================================
	//	ProcRecast()
	//
	//	处理名		ProcRecast（リキャスト更新処理）
	//	概要		リキャストを減らし、今回使用したスキルにリキャストを設定する。
	//	引数		なし
	//	戻り値		void
	//
	//	【処理】
	// - bc.playerPartyData と bc.monsterParty の DecRecast() を呼び出し、リキャストを減らす。
	// - bc.cmdInputRun 内の各攻撃に対し、attackNo > -1 かどうかを確認。
	// - プレイヤー側は savePP.GetChara で対象キャラ取得後、SetRecast(カテゴリID) を呼び出す。
	// - モンスター側は indexNo を使って MonsterDataSet 取得後、SetRecast(カテゴリID) 実行。
	//	【附記】F
	//	【要検証項目】
	//====================================================================================================
	void ProcRecast( ){

		PlayerPartyDataSet	savePP = bc.playerPartyData;
		MonsterPartyDataSet	saveMP = bc.monsterParty;

		CharaDataSet		ch;
		MonsterDataSet		md;

		List<CommandInput>	cr = bc.cmdInputRun;

		// Existing recasts go down before new ones are set below, so a recast set for a skill used
		// this turn is not reduced in the same turn.
		savePP.DecRecast( );
		saveMP.DecRecast( );

		//================================================================================
		//	DEBUG
		Debug.Log("＊＊＊＊＊＊＊＊＊＊　　bc.cmdInputRun表示　　＊＊＊＊＊＊＊＊＊＊");
		for( int i = 0; i < cr.Count; i++ ){
			// GetAttack() 0 means a player-side actor; any other value is treated as a monster
			// actor.
			if( cr[i].GetAttack( ) == 0 ){
				Debug.Log("プレイヤー");

			} else {
				Debug.Log("モンスター");
			}
			Debug.Log("cr[" + i + "]    attackNo=" + cr[i].attackNo + "    indexNo[0]=" + cr[i].indexNo[0] );
		}

		Debug.Log("cmdInputRun SetRecast");

		// 今回の攻撃に対して、リキャストを設定する
		for( int i = 0; i < cr.Count; i++ ){
			// Entries whose actor was cleared to -1 get no recast.
			if( cr[i].attackNo > -1 ){
				if( cr[i].GetAttack() == 0 ){
					if( ( ch = savePP.GetChara( cr[i].attackNo ) ) != null ){
						// Only category type 0 sets a recast, keyed by category.id. Other category
						// types are skipped.
						if( cr[i].category.type == 0 ){
							Debug.Log(i + "    プレイヤー側　　attackNo=" + cr[i].attackNo );
							ch.SetRecast( cr[i].category.id );
						}
					}
				} else {
					// For monsters, attackNo is the group and indexNo[0] the position in it. The
					// bounds check skips positions beyond the group's current monsterData count.
					if( cr[i].indexNo[0] < saveMP.member[cr[i].attackNo].monsterData.Count ){
						md = saveMP.member[cr[i].attackNo].monsterData[cr[i].indexNo[0]];
						if( cr[i].category.type == 0 ){
							Debug.Log(i +"    モンスター側　　attackNo=" + cr[i].attackNo + "    indexNo[0]=" + cr[i].indexNo[0] );
							md.SetRecast( cr[i].category.id );
						}
					}
				}
			}
		}

	}

	//====================================================================================================
	//	DebugDisp()
	//
	//	处理名		DebugDisp（デバッグ用全体状態表示）
	//	概要		プレイヤー・モンスターの命令リストや Initiative 結果をログに出力
	//	引数		なし
	//	戻り値		void
	//
	//	【処理】
	// - プレイヤーの命令指令リスト（cmdInputplayer）を Debug.Log によって表示
	// - モンスターの命令指令リスト（cmdInputmonster）を同様に表示
	// - 現在のカウント（initiativeCount）を表示
	// - Initiative の戦闘順データ（initiative.dat）を表示
	//	【附記】F
	//	【要検証項目】
	//====================================================================================================
	void DebugDisp( )
	{
		// Logging only, with no state changes. Each listed CommandInput is read at indexNo[0] and
		// indexNo[1], so both indices must exist.
		List<CommandInput>	cim = bc.cmdInputmonster;
		List<CommandInput>	cip = bc.cmdInputplayer;
		InitiativeList		itl = bc.initiative;

		Debug.Log("＊＊＊＊＊＊　　DebugDisp()　　＊＊＊＊＊＊");
		Debug.Log( string.Empty );
		Debug.Log("bc.cmdInputplayer    Count = " + cip.Count );
		for(int i = 0; i < cip.Count; i++ ){
			Debug.Log("cip[" + i + "]    attackNo=" + cip[i].attackNo + "    indexNo[0]=" + cip[i].indexNo[0] + 
					  "    targetNo=" + cip[i].targetNo + "    indexNo[1]=" + cip[i].indexNo[1]+ "    skillID=" + cip[i].category.id  );
		}

		Debug.Log( string.Empty );
		Debug.Log("bc.cmdInputmonster    Count = " + cim.Count );
		for(int i = 0; i < cim.Count; i++ ){
			Debug.Log("cim[" + i + "]    attackNo=" + cim[i].attackNo + "    indexNo[0]=" + cim[i].indexNo[0] + 
					  "    targetNo=" + cim[i].targetNo + "    indexNo[1]=" + cim[i].indexNo[1] + "    skillID=" + cim[i].category.id  );
		}

		Debug.Log( string.Empty );
		Debug.Log("bc.initiativeCount = " + bc.initiativeCount );

		Debug.Log( string.Empty );
		Debug.Log("bc.initiative    Count = " + itl.dat.Count );
		for(int i = 0; i < itl.dat.Count; i++ ){
			Debug.Log("itl.dat[" + i + "]    side=" + itl.dat[i].side + "    no=" + itl.dat[i].no + "    gno=" + itl.dat[i].gno + 
					  "    val=" + itl.dat[i].val + "    cmdIdx=" + itl.dat[i].cmdIdx + "    switchSort=" + itl.dat[i].switchSort );
		}
		Debug.Log("＊＊＊＊＊＊　　DebugDisp()　END　＊＊＊＊＊＊");
	}

	public void SetDataSet( ){
		// Public, and called once from state 1.
		bc.Init();
	}

	//====================================================================================================
	//	CheckBattleEnd()
	//
	//	処理名		CheckBattleEnd（ 戦闘終了の確認・判定）
	//	引数		int typ：0 は通常、1 は逃げ可否、2/3 は勝利終了
	//	戻り値		bool：終了するかどうか
	//
	//	【処理】
	// - typ 0 通常判定：プレイヤー・モンスター両陣営の戦闘不能判定を行い、片方壊滅したら終了
	// - typ 1 逃げ可否チェック：逃走可能かで分岐
	// - typ 2 モンスター逃走時：勝利として終了
	// - typ 3 プレイヤー勝利時：勝利として終了
	//	【附記】F
	//	【要検証項目】
	//====================================================================================================
	bool CheckBattleEnd( int typ ){
		// Type 0 builds val from two bits: 2 when the players are not all dead, plus 1 when the
		// monsters are not all dead.
		bool	retflg = false;
		int		val = 0;

		Debug.Log("CheckBattleEnd    typ = " + typ );

		switch( typ ){
		case 0 :
			Debug.Log("bc.playerPartyData.CheckDeath() = " + bc.playerPartyData.CheckDeath() );
			if( bc.playerPartyData.CheckDeath() == false ){
				val = val + 2;
			}
			Debug.Log("bc.monsterParty.CheckDeath() = " + bc.monsterParty.CheckDeath() );
			if( bc.monsterParty.CheckDeath() == false ){
				val++;
			}
			Debug.Log("retval = " + val );
			// val 3 means both sides still stand and the battle continues. val 2 (only players
			// standing) records Win. val 1 or 0, which includes a mutual wipe, records Lose.
			if( val < 3 ){
				bc.gameData.battleResult = ( val == 2 ) ? bc.gameData.battleInfo.SetBattleResult("Win") : bc.gameData.battleInfo.SetBattleResult("Lose");
				retflg = true;
			}
			break;

		case 1 :
			// escCheckSwitch is 10 after a successful escape and 11 after a failed one. Only
			// success ends the battle.
			if( bc.CheckEsc() ){
				bc.gameData.battleResult = bc.gameData.battleInfo.SetBattleResult("Esc");
				bc.escCheckSwitch = 10;
				retflg = true;
			} else {
				bc.escCheckSwitch = 11;
			}
			break;

		case 2 :
			bc.gameData.battleResult = bc.gameData.battleInfo.SetBattleResult("Win");
			retflg = true;
			break;

		case 3 :
			bc.gameData.battleResult = bc.gameData.battleInfo.SetBattleResult("Win");
			retflg = true;
			break;
		}

		Debug.Log("==============  CheckBattleEnd");
		Debug.Log("bc.gameData.battleResult = " + bc.gameData.battleResult );
		Debug.Log("bc.gameData.battleInfo.battleResult = " + bc.gameData.battleInfo.battleResult );

		// Always false for type 0 when both sides stand, for a failed escape, and for any typ
		// outside 0 to 3.
		return retflg;
	}

	//====================================================================================================
	//	CheckCmdInput()
	//
	//	処理名		CheckCmdInput（異常状態キャラのコマンド変更）
	//	引数		なし
	//	戻り値		なし
	//
	//	【処理】
	// - bc.CheckCmdInput(0) でプレイヤー側のコマンドの異常状態を順次チェック
	// - 該当キャラが存在し異常状態なら ChangeCmdInputOne でコマンドを変更
	// - 終了フラグ（endCheckCmnInputFlg）を true にする
	//	【附記】F
	//	【要検証項目】
	//====================================================================================================
	void CheckCmdInput( ){
		// Returns one code per player slot. Index i is used for playerPartyData.member and
		// cmdInputplayer alike, so those lists need at least as many entries as the returned list.
		// A code above 0 on an occupied slot replaces that slot's command.
		List<int>	wkCkCmdInp = bc.CheckCmdInput(0);

		for(int i = 0; i < wkCkCmdInp.Count; i++ ){
			if( ( bc.playerPartyData.member[i] > -1 )&&( wkCkCmdInp[i] > 0 ) ){
				Debug.Log("！！！！！！　　キャラが存在し、何らかの異常状態　　！！！！！！");
				bc.ChangeCmdInputOne( bc.cmdInputplayer[i], wkCkCmdInp[i] );
			}
		}

		// Set true unconditionally, which releases state 21.
		bc.endCheckCmnInputFlg = true;
	}

	//====================================================================================================
	//	Initiative()
	//
	//	処理名		Initiative（攻撃順（イニシアチブ）の決定）
	//	概要		戦闘の攻撃順を計算する
	//	引数		なし
	//	戻り値		なし
	//
	//	【処理】
	// - bc.CalcInitiative() を呼び出して攻撃順を計算
	//	【附記】F
	//	【要検証項目】
	//====================================================================================================
	void Initiative( ){
		// Only forwards to BattleCalc. Completion is signalled through bc.endInitiativeFlg, which
		// state 33 polls.
		bc.CalcInitiative( );
	}

	//====================================================================================================
	//	SetCmdInputThis()
	//
	//	处理名		SetCmdInputThis（現在の攻撃順のデータ設定）
	//	概要		指定 Index のイニシアチブから、有効なデータを探して現在データを設定
	//	引数		int cnt：検査開始する Index
	//	戻り値		bool：検出に成功したかどうか
	//
	//	【処理】
	// - bc.initiative.dat[cnt] から順番にチェック、attackNo > -1 の CommandInput を wkci に格納
	// - 見つかったら flag=true、ciThis=現在位置で終了
	// - 見つからなかったら cmdInputNow = null
	// - 見つかった場合、状態異常に応じて DE004（混乱）/ DE005（ぼう然自失）/ DE011（操作不能）を適用
	// - 通常時は CheckTargetMonster / CheckTargetPlayer でターゲットを補正
	//	【附記】F
	//	【要検証項目】
	//====================================================================================================
	bool SetCmdInputThis( int cnt ){
		InitiativeListData		ild = null;
		CommandInput			wkci = null;
		CharaDataSet			pw;
		MonsterDataSet			mw;

		PlayerPartyDataSet		pp = bc.playerPartyData;
		MonsterPartyDataSet		mp = bc.monsterParty;
		bool					flag = false;

		// データ検査して一致したところまで検査増分する
		for(int i = cnt; i < bc.initiative.dat.Count; i++ ){
			if( ( ild = bc.initiative.dat[i] ).no > -1 ){
				if( ild.side == 0 ){
					wkci = ( ild.cmdIdx < bc.cmdInputplayer.Count ) ? new CommandInput( bc.cmdInputplayer[ild.cmdIdx] ) : null;
				} else {
					wkci = ( ild.cmdIdx < bc.cmdInputmonster.Count ) ? new CommandInput( bc.cmdInputmonster[ild.cmdIdx] ) : null;
				}

				// The first entry whose command has a real actor stops the scan, and ciThis jumps
				// to it.
				if( ( wkci != null ) && ( wkci.attackNo > -1 ) ){
					flag = true;
					ciThis = i;
					break;
				}
			}
		}
		// When nothing qualifies, wkci holds whatever the last examined entry produced and ciThis
		// is unchanged. State 40 relies on the returned flag rather than on this field.
		bc.cmdInputNow = wkci;
		bc.initiativeCount = ciThis;

		if( ( flag ) && ( wkci != null ) && ( wkci.attackNo > -1 ) ){
			//====================================================================================================
			//	行動者陣営の行動決定
			if( ild.side == 0 ){
				pw = bc.playerPartyData.GetChara( wkci.attackNo );
				// Improper-state codes 2, 3 and 4 hand the command to the party's DE004, DE005 and
				// DE011 handlers; DE011 also receives the opposing party. Any other code keeps the
				// command and only validates its target.
				switch( pw.CheckImproper() ){
					case 2:	//	混乱状態
						pp.SetBattleDE004( wkci );
						break;
					case 3:	//	ぼう然自失
						pp.SetBattleDE005( wkci );
						break;
					case 4:	//	操作不能
						pp.SetBattleDE011( wkci, mp );
						break;

					default:
						// From SetDamage's routing, pattern 0 is a player acting on monsters, 1 a
						// monster acting on players, 10 players on both ends, and 11 monsters on
						// both ends. Pattern 0 is therefore checked against the monster side here,
						// and every other pattern against the player side.
						if( wkci.pattern == 0 ){
							CheckTargetMonster( wkci );
						} else {
							CheckTargetPlayer( wkci );
						}
						break;
				}

			} else {
				// A monster position beyond its group's count gets no status or target correction,
				// yet the method still returns true.
				if( wkci.indexNo[0] < bc.monsterParty.member[ wkci.attackNo ].monsterData.Count ){
					Debug.Log("wkci.attackNo = " + wkci.attackNo + "    wkci.indexNo[0] = " + wkci.indexNo[0] ); 
					Debug.Log("bc.monsterParty.member.Count = " + bc.monsterParty.member + "    bc.monsterParty.member[wkci.attackNo].monsterData.Count = " + bc.monsterParty.member[wkci.attackNo].monsterData.Count );
					mw = bc.monsterParty.member[wkci.attackNo].monsterData[wkci.indexNo[0]];

					switch( mw.CheckImproper() ){
						case 2:	//	混乱状態
							mp.SetBattleDE004( wkci );
							break;
						case 3:	//	ぼう然自失
							mp.SetBattleDE005( wkci );
							break;
						case 4:	//	操作不能
							mp.SetBattleDE011( wkci, pp );
							break;

						default:
							// Mirror of the player branch: only pattern 1 is checked against the
							// player side, and every other pattern against the monster groups.
							if( wkci.pattern == 1 ){
								CheckTargetPlayer( wkci );
							} else {
								CheckTargetMonster( wkci );
							}
							break;
					}
				}
			}
		}

		return flag;
	}

	//====================================================================================================
	//	CheckTargetMonster()
	//
	//	处理名		CheckTargetMonster（モンスターのターゲット決定・補正）
	//	概要		ターゲットの Index が範囲外なら、ターゲットを補正する
	//	引数		CommandInput wkci：攻撃指令（targetNo, indexNo を参照・設定）
	//	戻り値		なし
	//
	//	【処理】
	// - indexNo[1] が対象グループのモンスター数以上なら補正
	// - GetTargetNo(targetNo, 0) で同じグループから候補取得 → あれば indexNo[1] に設定
	// - 見つからない場合 → 他のグループを走査し HP が最も少ないモンスターを狙う
	// - それでも見つからない場合 → targetNonFlg = true
	//	【附記】F
	//	【要検証項目】
	//====================================================================================================
	void CheckTargetMonster( CommandInput wkci  ){
		// Correction happens only when indexNo[1] lies past the end of the target group. An
		// in-range index is kept unchanged, and targetNonFlg is still reset to false below.
		int				targetmem = wkci.targetNo;
		int				targetidx = wkci.indexNo[1];
		int				newtargetmem = -1;
		int				newtargetidx = -1;
		int				cursty = int.MaxValue;
		bool			targetNon = false;
		MonsterPartyDataSet	mp = bc.monsterParty;

		//	ターゲットの番号が越えているかどうか
		if( targetidx >= mp.member[targetmem].monsterData.Count ){
			//	とりあえず目標と同じパーティーから再検索
			if( ( targetidx = mp.GetTargetNo( targetmem, 0 ) ) > -1 ){
				wkci.indexNo[1] = targetidx;
			} else {
				//	選択したパーティーにいなかったら他のパーティーから検索して体力が低いモンスターをターゲットにする
				for(int i = 0; i < 3; i++ ){
					if( i == targetmem )	continue;

					if( mp.member[i].monsterData.Count > 0 ){
						targetidx = mp.GetTargetNo( i, 0 );
						if( ( targetidx > -1 ) && ( cursty > mp.member[i].monsterData[targetidx].status.hp.now ) ){
							cursty = mp.member[i].monsterData[targetidx].status.hp.now;
							newtargetmem = i;
							newtargetidx = targetidx;
						}
					}
				}

				// With no candidate both fields become -1, and targetNonFlg later stops
				// HitDamageProc and DispEffect for this action.
				wkci.targetNo = newtargetmem;
				wkci.indexNo[1] = newtargetidx;
		
				if( newtargetmem == -1 ){
					targetNon = true;
				}
			}
		}

		bc.targetNonFlg = targetNon;
	}

	//====================================================================================================
	//	CheckTargetPlayer()
	//
	//	処理名		CheckTargetPlayer（プレイヤー用ターゲット補正）
	//	概要		指定されたターゲットが不在または死亡している場合、スキル範囲に応じて再ターゲットを探す
	//	引数		CommandInput wkci：攻撃指令（targetNo を参照）
	//	戻り値		なし
	//
	//	【処理】
	// - pp.member[targetNo] が -1 または GetChara().Death 時に再ターゲット検索
	// - スキルの CheckSkillType で判定
	// - type=1（単体）なら GetAITarget(…, 2, 0)、そうでなければ (…, 3, 0)
	// - 見つかった場合 → targetNo 更新、targetNonFlg = false
	// - 見つからなければ targetNonFlg = true
	//	【附記】F
	//	【要検証項目】
	//====================================================================================================
	void CheckTargetPlayer( CommandInput wkci ){
		// Here targetNo is a player party slot, and -1 in pp.member marks an empty slot.
		int						targetmem = wkci.targetNo;
		int						newtargetmem = -1;
		PlayerPartyDataSet		pp = bc.playerPartyData;
		SkillDataSet			sd = wkci.GetSkill();

		Debug.Log("CheckTargetPlayer    pp.member[" + targetmem + "] = " + pp.member[ targetmem ] + "    Death = " + ( ( pp.GetChara(targetmem) != null )&&( pp.GetChara(targetmem).Death ) ) );
		// Retargets when the slot is empty or its character is dead. A living character is kept as
		// chosen.
		if( ( pp.member[ targetmem ] == -1 ) || ( ( pp.member[ targetmem ] > -1 )&&( pp.GetChara( targetmem ).Death ) ) ){
			Debug.Log("キャラ " + targetmem + " から再選出");
			// Without a skill no new target is searched, so newtargetmem stays -1 and the action
			// is flagged as having no target.
			if( sd != null ){
				// Skill type 1 asks GetAITarget with mode 2; every other type uses mode 3.
				if( sd.CheckSkillType() == 1 ){
					newtargetmem = pp.GetAITarget(wkci, 2, 0 );	//	単体
				} else {
					newtargetmem = pp.GetAITarget(wkci, 3, 0 );	//	複数人
				}
			}
			Debug.Log("キャラ " + targetmem + " から " + newtargetmem + " に再選出");

		} else {
			Debug.Log("キャラ " + targetmem + " をそのまま使用");
			newtargetmem = targetmem;
		}

		// Writes the chosen slot, or -1, back into the command and sets targetNonFlg from that
		// same value.
		if( ( wkci.targetNo = newtargetmem ) > -1 ){
			bc.targetNonFlg = false;
		} else {
			bc.targetNonFlg = true;
		}
	}

	//====================================================================================================
	//	CheckScope()
	//
	//	处理名		CheckScope（スキル範囲の判定）
	//	概要		スキルの「範囲(scope)」から対象範囲の種別を返す
	//	引数		CommandInput wkci：攻撃指令（scope、pattern を参照）
	//	戻り値		int：0, 1, 2 の範囲種別
	//
	//	【処理】
	// - scope が 0,4,5 → pattern が 1/10 なら 1
	// - scope が 1,6 → 0
	// - scope が 2,7 → 1
	// - scope が 3,8,9,10,11 → 2
	//	【附記】F
	//	【要検証項目】
	//====================================================================================================
	int CheckScope( CommandInput wkci  ){
		// Reads skill.scope with no null check, so the command must carry a skill. Scope values
		// outside 0 to 11 fall through and return 0. For example, scope 5 gives 1 with pattern 10
		// and 0 with pattern 0.
		SkillDataSet	skill = wkci.GetSkill();
		int				retscope = 0;

		switch( skill.scope ){
		case 0:
			if( ( wkci.pattern == 1 )||( wkci.pattern == 10 )){
				retscope = 1;
			}
			break;

		case 1:
			break;

		case 2:
			retscope = 1;
			break;

		case 3:
			retscope = 2;
			break;

		//	Ex
		case 4:
		case 5:
			if( ( wkci.pattern == 1 )||( wkci.pattern == 10 )){
				retscope = 1;
			}
			break;

		case 6:
			break;

		case 7:
			retscope = 1;
			break;

		case 8:
		case 9:
		case 10:
		case 11:
			retscope = 2;
			break;
		}

		return retscope;
	}

	//====================================================================================================
	//	AntiSelectTargetPlayer()
	//
	//	処理名		AntiSelectTargetPlayer（プレイヤー側対象が存在しないときの対象変更）
	//	引数		CommandInput wkci：攻撃行動情報
	//				int per：未使用
	//	戻り値		bool：有効なターゲットが見つかれば true、見つからなければ false
	//
	//	【処理】
	// - スキルの種類（攻撃 or その他）によって処理変更
	// - 物理・魔法攻撃 → GetAITarget でプレイヤー側から選択、pattern = 10
	// - それ以外 → GetTargetGroupHP でモンスター側から選択、pattern = 0
	//	【附記】F
	//	【要検証項目】
	//====================================================================================================
	bool AntiSelectTargetPlayer( CommandInput wkci, int per ){
		bool	targetflg = false;

		PlayerPartyDataSet	pp = bc.playerPartyData;
		MonsterPartyDataSet	mp = bc.monsterParty;


		SkillDataSet	skill = wkci.GetSkill();
		// Attack types retarget to the player side with pattern 10, which SetDamage treats as a
		// player acting on players. The result is true even when GetAITarget returns -1. All other
		// types search the monster groups by HP with pattern 0, and the result comes from that
		// search.
		switch( skill.type ){
			case 0:	//	物理攻撃
			case 1:	//	魔法攻撃
				wkci.targetNo = pp.GetAITarget(wkci, 3, 0 );
				wkci.pattern = 10;
				targetflg = true;
				break;
			case 2:	//	物理支援
			case 3:	//	魔法支援
				targetflg = mp.GetTargetGroupHP( wkci, 100, 0 );
				wkci.pattern = 0;
				break;
			default:
				targetflg = mp.GetTargetGroupHP( wkci, 100, 0 );
				wkci.pattern = 0;
				break;
		}

		return targetflg;
	}

	//====================================================================================================
	//	AntiSelectTargetMonster()
	//
	//	処理名		AntiSelectTargetMonster（モンスター側対象が存在しないときの対象変更）
	//	引数		CommandInput wkci：攻撃行動情報
	//				int per：未使用
	//	戻り値		bool：有効なターゲットが見つかれば true
	//
	//	【処理】
	// - スキルの種類（攻撃 or その他）によって処理変更
	// - 物理・魔法攻撃 → GetTargetGroupHP でモンスター側から選択、pattern = 11
	// - それ以外 → GetAITarget でプレイヤー側から選択、pattern = 1
	//	【附記】F
	//	【要検証項目】
	//====================================================================================================
	bool AntiSelectTargetMonster( CommandInput wkci, int per ){
		bool	targetflg = false;

		PlayerPartyDataSet	pp = bc.playerPartyData;
		MonsterPartyDataSet	mp = bc.monsterParty;


		SkillDataSet	skill = wkci.GetSkill();
		// Mirror of AntiSelectTargetPlayer. Attacks search the monster groups with pattern 11
		// (monster on monster), and every other type targets players with pattern 1, always
		// returning true.
		switch( skill.type ){
			case 0:	//	物理攻撃
			case 1:	//	魔法攻撃
				targetflg = mp.GetTargetGroupHP( wkci, 100, 0 );
				wkci.pattern = 11;
				break;
			case 2:	//	物理支援
			case 3:	//	魔法支援
				wkci.targetNo = pp.GetAITarget(wkci, 3, 0 );
				targetflg = true;
				wkci.pattern = 1;
				break;
			default:
				wkci.targetNo = pp.GetAITarget(wkci, 3, 0 );
				targetflg = true;
				wkci.pattern = 1;

				break;
		}

		return targetflg;
	}

	//====================================================================================================
	//	RemoveCmdInput( sid, no, gno )
	//
	//	处理名		RemoveCmdInput（死亡した対象の行動・指令を除外）
	//	概要		sid=0 はプレイヤー、それ以外はモンスター側の対象死亡行動を除外
	//	引数		int sid：0 または 1（プレイヤー側／モンスター側）
	//				int no：対象の Index
	//				int gno：対象のグループ内 Index（モンスター側のみ）
	//	戻り値		なし
	//
	//	【処理】
	// - プレイヤー側では attackNo == no を検索 → 見つかったら attackNo = -1
	// - モンスター側では attackNo == no かつ indexNo[0] == gno で検索 → 見つかったら attackNo = -1
	// - 複数該当する場合は解消するまでループ
	//	【附記】F
	//	【要検証項目】
	//====================================================================================================
	void RemoveCmdInput( int sid, int no, int gno ){
		// Matching commands are marked with attackNo -1 rather than removed, so the cmdIdx values
		// stored in initiative entries still point at the right positions. SetCmdInputThis and
		// ProcRecast skip marked entries.
		Debug.Log("RemoveCmdInput(" + sid + ", " + no + ", " + gno + ")");
		int						no_t;
		List<CommandInput>		wkci;
		if( sid == 0 ){
			Debug.Log("//////////  Player Remove  //////////");

			wkci = bc.cmdInputplayer;
			// The player side matches on party slot alone. Each match is marked at once, so
			// FindIndex moves on to the next one.
			while( ( no_t = wkci.FindIndex( a => a.attackNo == no ) ) > -1 ){
				Debug.Log("            wkci[" + no_t + "].attackNo = " + wkci[no_t].attackNo );
				wkci[no_t].attackNo = -1;
			}
		} else {
			Debug.Log("//////////  Monster Remove  //////////");

			wkci = bc.cmdInputmonster;
			// The monster side must match both the group (attackNo) and the position in the group
			// (indexNo[0]).
			while( ( no_t = wkci.FindIndex( a => ( ( a.attackNo == no  )&&( a.indexNo[0] == gno ) ) ) ) > -1 ){
				Debug.Log("            wkci[" + no_t + "].attackNo = " + wkci[no_t].attackNo );
				wkci[no_t].attackNo = -1;
			}
		}
	}

	//====================================================================================================
	//	RemoveDeath()
	//
	//	処理名		RemoveDeath（死亡者の行動の削除）
	//	概要		DelList に溜まった対象をイニシアチブとコマンドリストから削除
	//	引数		なし
	//	戻り値		なし
	//
	//	【処理】
	// - DelList.DeleteList を実行
	//	【附記】F
	//	【要検証項目】
	//====================================================================================================
	void RemoveDeath( ){

		// Applies every death queued since HitDamage cleared dlDat to the initiative list, both
		// input lists and cmdInputRun.
		dlDat.DeleteList( bc.initiative, bc.cmdInputplayer, bc.cmdInputmonster, bc.cmdInputRun );
	}

	//====================================================================================================
	//	RemoveDeathAdd()
	//
	//	処理名		RemoveDeathAdd（死亡者追加と行動除外）
	//	概要		死亡者を削除対象に登録し、コマンド入力から行動を除外
	//	引数		int cino：イニシアチブ上の Index
	//				int sid：0 はプレイヤー、1 はモンスター
	//				int no：対象 Index
	//				int gno：対象グループ内 Index（モンスターのみ必要）
	//	戻り値		なし
	//
	//	【処理】
	// - DelList に cino・sid・no・gno を登録
	// - その後 RemoveCmdInput を呼び出し
	//	【附記】F
	//	【要検証項目】
	//====================================================================================================
	void RemoveDeathAdd( int cino, int sid, int no, int gno ){

		// The list removal is deferred to RemoveDeath, but the dead unit's commands are marked
		// inactive immediately.
		dlDat.Add( cino, sid, no, gno );
		RemoveCmdInput( sid, no, gno );
	}

	//====================================================================================================
	//	HitDamageProc()
	//
	//	処理名		HitDamageProc（今回の行動のダメージ処理）
	//	概要		スキルの範囲に応じて対象範囲を決め、HitDamage を呼び出す
	//	引数		int cithis：イニシアチブ上のインデックス
	//	戻り値		なし
	//
	//	【処理】
	// - bc.damageList, damageList2 をクリア
	// - ターゲットが存在するならスキル検索、スキルブースト判定、範囲取得
	// - 範囲表示から単体／グループのモードを決定
	// - HP の記録後、範囲に応じて HitDamage を呼び出す
	//	【附記】F
	//	【要検証項目】
	//====================================================================================================
	void HitDamageProc( int cithis ){
		int						cnt, scpdisp;
		int						modenum = 0;

		Debug.Log("HitDamageProc()    cithis = " + cithis );

		// Both damage lists start empty for each action. State 41 logs what this action added to
		// them.
		bc.damageList.member.Clear();
		bc.damageList2.member.Clear();

		//	目標者が存在するか
		if( !bc.targetNonFlg ){

			// 0 means the target is on the player side; DispEffect uses the same test to choose
			// between pc and mc.
			cnt = bc.cmdInputNow.GetTarget();	//	目標者がどちら側にいるか

			// bc.attSkill is read right after this call by CheckSkillBoost and ChangeScopeDisp, so
			// the search must come first.
			bc.SearchSkill( bc.cmdInputNow );

			CheckSkillBoost( bc.cmdInputNow.GetAttack() );
			scpdisp = bc.attSkill.ChangeScopeDisp();

			// Single-target mode (0) applies when scope bit 0x01 or 0x80 is set, or when 0x100 is
			// set and the skill hits at least twice; otherwise group mode (1). For example,
			// 0x000104 with hit 3 gives 0, and with hit 1 gives 1.
			modenum = ( ( scpdisp & 0x000081 ) > 0 ) ? 0
					: ( ( ( scpdisp & 0x000100 ) > 0 ) && ( bc.attSkill.hit >= 2 ) ) ? 0
					: 1;

			Debug.Log("++++++++++    scp=" + scpdisp.ToString("X6") + "    mod=" + modenum + "    hit=" + bc.attSkill.hit );

			//	HPの記録
			bc.playerPartyData.SetBattleHPAll( );
			bc.monsterParty.SetBattleHPAll( );

			//	必要な攻撃種類の判別
			if( ( scpdisp & 0x000001 ) > 0 ){	//	位置指定（特定1グループ）

				if( cnt == 0 ){
					HitDamage( bc.cmdInputNow, 0, 0, 0, modenum );
					
				} else {
					HitDamage( bc.cmdInputNow, 1, bc.cmdInputNow.targetNo, bc.cmdInputNow.targetNo, modenum );
				}
			} else if( ( scpdisp & 0x000002 ) > 0 ){	//	位置指定（３グループからの1グループ）

				if( cnt == 0 ){
					HitDamage( bc.cmdInputNow, 0, bc.cmdInputNow.targetNo*3, bc.cmdInputNow.targetNo*3+2, modenum );
				} else {
					HitDamage( bc.cmdInputNow, 1, bc.cmdInputNow.targetNo, bc.cmdInputNow.targetNo, modenum );
				}
			} else if( ( ( scpdisp & 0x000010 ) > 0 )&&( ( scpdisp & 0x000020 ) > 0 ) ){	//	両陣営

				if( ( scpdisp & 0x000004 ) > 0 ){
					HitDamage( bc.cmdInputNow, 0, 0, 5, modenum );
					HitDamage( bc.cmdInputNow, 1, 0, 2, modenum );

				} else if( ( ( scpdisp & 0x000008 ) > 0 )&&( ( scpdisp & 0x000040 ) > 0 ) ){
					HitDamage( bc.cmdInputNow, 0, 0, 13, modenum );
					HitDamage( bc.cmdInputNow, 1, 0, 5, modenum );
					
					// In the 0x08 with 0x40 case, the actor's own entries are removed from the
					// damage lists after both sides are hit.
					HitDamageAttackRemove();

				} else {
					HitDamage( bc.cmdInputNow, 0, 0, 5, modenum );
					HitDamage( bc.cmdInputNow, 1, 0, 2, modenum );
				}
			} else if( ( scpdisp & 0x000004 ) > 0 ){

				// Bit 0x04 alone limits the hit to player slots 0 to 5 or monster groups 0 to 2,
				// on the target's side only.
				if( cnt == 0 ){
					HitDamage( bc.cmdInputNow, 0, 0, 5, modenum );
				} else {
					HitDamage( bc.cmdInputNow, 1, 0, 2, modenum );
				}
			} else {
				// With no range bit set, the widest range is used: player slots 0 to 13 or monster
				// groups 0 to 5.
				if( cnt == 0 ){
					HitDamage( bc.cmdInputNow, 0, 0, 13, modenum );
				} else {
					HitDamage( bc.cmdInputNow, 1, 0, 5, modenum );
				}
			}
		}
	}

	//====================================================================================================
	//	HitDamageAttackRemove()
	//
	//	処理名		HitDamageAttackRemove（行動者自身へのダメージ取り消し）
	//	概要		行動者自身に設定されたダメージ・バフを取り消し、HPを戻す
	//	引数		なし
	//	戻り値		なし
	//
	//	【処理】
	// - プレイヤー側攻撃か否かで分岐
	// - プレイヤー側は bc.damageList の各 member の damageGroup[0] から行動者分をクリア
	// - モンスター側は bc.damageList2 の各 member の damageGroup[attackNo] から行動者分をクリア
	// - 行動者の HP を記録し直す
	//	【附記】F
	//	【要検証項目】
	//====================================================================================================
	void HitDamageAttackRemove(){
		int		cnt;

		// Player actor values live in group 0 at the actor's party slot. Monster actor values live
		// in group attackNo at position indexNo[0]. The actor's recorded HP is refreshed
		// afterwards.
		if( bc.cmdInputNow.GetAttack() == 0 ){
			for( cnt = 0; cnt < bc.damageList.member.Count; cnt++ ){
				bc.damageList.member[cnt].damageGroup[0].ClearDamageBuff( bc.cmdInputNow.attackNo );
			}
			bc.playerPartyData.SetBattleHP( bc.cmdInputNow.attackNo );
		} else {
			for( cnt = 0; cnt < bc.damageList2.member.Count; cnt++ ){
				bc.damageList2.member[cnt].damageGroup[bc.cmdInputNow.attackNo].ClearDamageBuff( bc.cmdInputNow.indexNo[0] );
			}
			bc.monsterParty.SetBattleHP( bc.cmdInputNow.attackNo, bc.cmdInputNow.indexNo[0] );
		}
	}

	//====================================================================================================
	//	HitDamageOne()
	//
	//	处理名		HitDamageOne（単一ターゲットのダメージ計算）
	//	概要		指定 CommandInput を元に行動者・対象を検索 → 補正 → ダメージ計算を呼び出す
	//	引数		CommandInput cinow：対象まで含まれる行動指令
	//				LimitData limit：設定された上限（ダメージ制限用）
	//	戻り値		BtlDmgList：計算済みダメージ詳細
	//
	//	【処理】
	// - SearchChara(cinow) → 行動者・対象データ取得
	// - CalCorrect() → 補正
	// - CalDamage() で命中判定とダメージ計算を行い返却
	//	【附記】F
	//	【要検証項目】
	//====================================================================================================
	BtlDmgList HitDamageOne( CommandInput cinow, LimitData limit ){
		BtlDmgList	retDl = null;

		// Returns null when SearchChara fails, and SetDamage ignores a null result. CheckHit runs
		// as an argument, so the hit roll happens after CalCorrect and before CalDamage.
		if( bc.SearchChara( cinow ) ){
			bc.CalCorrect( );

			retDl = CalDamage( cinow, CheckHit( ), limit );
		}

		return retDl;
	}

	//====================================================================================================
	//	ProcDamageHeal()
	//	ProcBuff()
	//
	//	处理名		ProcDamageHeal
	//				ProcBuff
	//	概要		指定範囲のターゲットに対してダメージ・回復・バフ処理を実施し、死亡者の除外処理も行う
	//	引数		CommandInput cinow：攻撃指令
	//				int sid：0 はプレイヤー群、1 はモンスター群
	//				int st, ed：対象 Index の開始/終了
	//				int mod：0 は単体、それ以外は範囲
	//				（ProcDamageHeal) LimitData limit：ダメージ上限
	//				（ProcBuff) SkillDataSet sd：スキル情報
	//	戻り値		bool：ProcDamageHeal は処理継続可能なら true、ProcBuff は付与対象があれば true
	//
	//	【ProcDamageHeal】
	//	【処理】
	// - ダメージリストの作成、スキルに応じてランダム選出（プレイヤー側／モンスター側）
	// - mod==0 → 単一ターゲット、HitDamageOne 後に SetDamage、死亡時は RemoveDeathAdd と再ターゲット
	// - mod!=0 → グループ内の生存者それぞれに HitDamageOne と SetDamage、死亡時は RemoveDeathAdd
	//
	//	【ProcBuff】
	//	【処理】
	// - mod==0 → 単体、mod!=0 → グループ全体
	// - 対象に対し SetBuff でバフ効果を設定
	// - 生存している対象が存在していれば true
	//	【附記】F
	//	【要検証項目】
	//====================================================================================================
	bool ProcDamageHeal( CommandInput cinow, int sid, int st, int ed, int mod, LimitData limit ){

		// Becomes false only when a single-target kill leaves no new target. HitDamage then stops
		// the remaining hits.
		bool					retflg = true;
		DamageListData			ud, ud2;
		int						cnt;						//	カウント
		int						j;

		BtlDmgList				bdl;
		PlayerPartyDataSet		pp = bc.playerPartyData;
		MonsterPartyDataSet		mp = bc.monsterParty;

		SkillDataSet			sd = cinow.GetSkill();

		// ud collects player-side values and ud2 monster-side values. Every recorded hit adds one
		// entry to both damage lists, so the two lists stay the same length.
		ud = new DamageListData( );
		ud2 = new DamageListData( );

		ud.SetCategory( cinow.category );
		ud2.SetCategory( cinow.category );

		// The boost flag was set for this action by CheckSkillBoost in HitDamageProc.
		if( bc.skillBoostFlg ){
			ud.OnBoost();
		}



		int	udscp = sd.ChangeScopeDisp( );
		Debug.Log("ProcDamageHeal()    sid=" + sid + "    st=" + st + "    ed=" + ed + "    mod=" + mod + "    skill=" + sd.id + "    scope=" + sd.scope + "    display=" + sd.display
				+ "    overKill=" + sd.CheckOverKill() + "    scpdisp=" + udscp.ToString("X6"));

		//	ランダム選出を先に実施
		//	毎回ランダムに選出
		if( ( udscp & 0x010000 ) > 0 ){

			//	behaviour player or monster
			if( cinow.GetTarget() == 0 ){
				if( ( udscp & 0x001000 ) > 0 ){
					cinow.targetNo = pp.GetAIRnd2( udscp );

				} else {
					cinow.targetNo = pp.GetAIRnd( udscp );
				}
			} else {
				mp.GetTargetRandomAllAlive( cinow );
			}
		}
		//	単体指定
		if( mod == 0 ){
			bdl = HitDamageOne( cinow, limit );				//	asssult!!
			// Both actor and defender ids from SearchChara must be valid. Otherwise this hit
			// records nothing, yet the hit loop continues.
			if( bc.attid > -1 && bc.defid > -1 ){

				if( sid == 0 ){
					SetDamage( cinow.pattern, cinow.attackNo, cinow.indexNo[0], cinow.targetNo, cinow.indexNo[1], ud, ud2, bdl );
					bc.damageList.member.Add( ud );
					bc.damageList2.member.Add( ud2 );

					// The alive check comes first, so a target that was already down is not killed
					// twice. A false SubBattle result is handled as this hit's kill.
					if ( pp.CheckBattleAlive(cinow.targetNo) && !pp.SubBattle( cinow.targetNo, bdl ) ){
						Debug.Log("今回の攻撃で死亡　プレイヤー = " + cinow.targetNo );
						RemoveDeathAdd( ciThis, 0, cinow.targetNo, -1 );

						//	加害者と被害者が違い、オーバーキルしないスキルなら再ターゲット
						if( ( cinow.attackNo != cinow.targetNo )&&( !sd.CheckOverKill() ) ){
							Debug.Log("オーバーキルなし" );

							if( !pp.GetTarget( cinow, 1 ) ){
								Debug.Log("ターゲットが見つからない");
								retflg = false;
							}
						}
					}
				} else {
					SetDamage( cinow.pattern, cinow.attackNo, cinow.indexNo[0], cinow.targetNo, cinow.indexNo[1], ud, ud2, bdl );
					bc.damageList.member.Add( ud );
					bc.damageList2.member.Add( ud2 );
					
					Debug.Log("bc.damageList2.member[" + ( bc.damageList2.member.Count -1 ) + "].damageGroup[" + cinow.targetNo + "].damage[" + cinow.indexNo[1] + "]=" +  bc.damageList2.member[bc.damageList2.member.Count -1].damageGroup[cinow.targetNo].damage[cinow.indexNo[1]] );

					if ( mp.CheckBattleAlive(cinow.targetNo,cinow.indexNo[1]) && !mp.SubBattle( cinow.targetNo, cinow.indexNo[1], bdl ) ){
						RemoveDeathAdd( ciThis, 1, cinow.targetNo, cinow.indexNo[1] );
						// For monster targets, the actor counts as different when the group
						// differs, or when the group is the same and the position differs. The
						// fallback searches the same group by HP first, then across groups.
						if( ( cinow.attackNo != cinow.targetNo )||( ( cinow.attackNo == cinow.targetNo )&&( cinow.indexNo[0] != cinow.indexNo[1] ) ) ){	//	加害者と被害者が違う場合
							if( !sd.CheckOverKill() ){
								Debug.Log("今回の攻撃で死亡　モンスター = " + cinow.targetNo + "-"+ cinow.indexNo[1] );
								if( !mp.GetTargetHP( cinow, 100, 1, false ) ){
									Debug.Log("現在の同グループでターゲットが見つからない");
									if( !mp.GetTargetGroupHP( cinow, 100, 1 ) ){
										Debug.Log("前衛グループからターゲットが見つからない");
										retflg = false;
									}			
								}
								Debug.Log("cinow.targetNo = " + cinow.targetNo + "    cinow.indexNo[1] = " + cinow.indexNo[1] );
							}
						}
					}
				}
			}

		//	グループ指定
		} else {
			Debug.Log("グループ攻撃");

			//	player or monster
			if( sid == 0 ){
				Debug.Log("ターゲットはプレイヤー側");
				Debug.Log("st=" + st + "    ed=" + ed + "    pp.member.Count=" + pp.member.Count );
				// Each living, occupied slot in st to ed gets its own hit roll, and all of them go
				// into the same ud/ud2 pair. One list entry therefore covers the whole group for
				// this hit, and cinow.targetNo ends on the last slot hit.
				for( cnt = st; cnt <= ed; cnt++ ){
					if( ( cnt < pp.member.Count )&&( pp.member[cnt] > -1 ) ){
						if( pp.CheckBattleAlive( cnt ) ){
						Debug.Log("生存中" );
							cinow.targetNo = cnt;
							bdl = HitDamageOne( cinow, limit );		//	asssult!!				
							// Player targets pass -1 as the in-group index, because player values
							// are keyed only by party slot.
							SetDamage( cinow.pattern, cinow.attackNo, cinow.indexNo[0], cnt, -1, ud, ud2, bdl );

							if ( pp.CheckBattleAlive(cnt) && !pp.SubBattle( cnt, bdl ) ){
								Debug.Log("今回の攻撃で死亡　プレイヤー = " + cinow.targetNo );
								RemoveDeathAdd( ciThis, 0, cnt, -1 );
							}				
						}
					}
				}

				bc.damageList.member.Add( ud );
				bc.damageList2.member.Add( ud2 );

			} else {
				// Every living monster in groups st to ed is hit. targetNo and indexNo[1] on the
				// command are overwritten for each one.
				for( cnt = st; cnt <= ed; cnt++ ){
					if( cnt < mp.member.Count ){
						for( j = 0; j < mp.member[cnt].monsterData.Count; j++ ){
							if( mp.CheckBattleAlive( cnt, j ) ){
								cinow.targetNo = cnt;
								cinow.indexNo[1] = j;
								bdl = HitDamageOne( cinow, limit );//	asssult!!				
								SetDamage( cinow.pattern, cinow.attackNo, cinow.indexNo[0], cnt, j, ud, ud2, bdl );

								if ( mp.CheckBattleAlive(cinow.targetNo,cinow.indexNo[1]) && !mp.SubBattle( cnt, j, bdl ) ){
									Debug.Log("今回の攻撃で死亡　モンスター = " + cinow.targetNo + "-"+ cinow.indexNo[1] );
									RemoveDeathAdd( ciThis, 1, cnt, j );
								}
							}
						}
					}
				}

				bc.damageList.member.Add( ud );
				bc.damageList2.member.Add( ud2 );
			}
		}

		return retflg;
	}

	bool ProcBuff( CommandInput cinow, int sid, int st, int ed, int mod, SkillDataSet sd ){
		PlayerPartyDataSet		pp = bc.playerPartyData;
		MonsterPartyDataSet		mp = bc.monsterParty;
		int						cnt, j;
		bool					retflg = false;

		Buff					bf = new Buff();
		BuffData				ud;
		// One entry collects all buffs of this call. It is added only to the list for the target
		// side, unlike ProcDamageHeal, which always adds to both.
		DamageListData			wkud = new DamageListData();

		if( bc.skillBoostFlg ){
			wkud.OnBoost();
		}
		
		wkud.SetCategory( cinow.category );

		//	player or monster
		if( mod == 0 ){
			// A single-target buff is recorded without an alive check and always returns true.
			// Players use group 0 at the target slot; monsters use group targetNo at position
			// indexNo[1].
			if( sid == 0 ){
				wkud.SetBuff( 0, cinow.targetNo, sd.GetBuffDatas() );
				bc.damageList.member.Add( wkud );
				retflg = true;

			} else {
				wkud.SetBuff( cinow.targetNo, cinow.indexNo[1], sd.GetBuffDatas() );
				bc.damageList2.member.Add( wkud );
				retflg = true;
			}

		//	グループ指定
		} else {
			//	player or monster
			if( sid == 0 ){
				// Only living members receive the buff, and true means at least one did. The entry
				// is appended even when nobody qualified.
				for( cnt = st; cnt <= ed; cnt++ ){
					if( ( cnt < pp.member.Count )&&( pp.member[cnt] > -1 ) ){
						if( pp.CheckBattleAlive( cnt ) ){
							wkud.damageGroup[0].SetBuff( cnt, sd.GetBuffDatas() );
							retflg = true;
						}
					}
				}

				bc.damageList.member.Add( wkud );

			} else {
				for( cnt = st; cnt <= ed; cnt++ ){
					if( cnt < mp.member.Count ){
						for( j = 0; j < mp.member[cnt].monsterData.Count; j++ ){
							if( mp.CheckBattleAlive( cnt, j ) ){
								wkud.damageGroup[cnt].SetBuff( j, sd.GetBuffDatas() );
								retflg = true;
							}
						}
					}
				}
				bc.damageList2.member.Add( wkud );
			}
		}

		return retflg;
	}

	//====================================================================================================
	//	HitDamage()
	//
	//	処理名		HitDamage（単体／範囲ダメージ処理）
	//	概要		指定対象（cinow, sid, st, ed, mod）をもとに、連続ヒット回数分のダメージ・回復・バフ処理と MP 消費を実行
	//	引数		CommandInput cinow：攻撃指令
	//				int sid：0＝プレイヤー、1＝モンスター
	//				int st, ed：対象 Index の開始／終了
	//				int mod：0 は単体、それ以外は範囲
	//	戻り値		なし
	//
	//	【処理】
	// - DelList のクリア、ヒット回数の取得（CheckBU013SkillHit）
	// - 目標が死亡していればランダムに再選出
	// - ヒット回数分、ダメージ・回復（ProcDamageHeal）またはバフ付与（ProcBuff）を実行
	// - MP消費 → SubMP（CheckRate で倍率適用）
	// - スキルが無ければアイテムに対応したスキルで処理
	// - RemoveDeath() で死亡者の行動を削除
	//	【附記】F
	//	【要検証項目】
	//====================================================================================================
	void HitDamage( CommandInput cinow, int sid, int st, int ed, int mod ){
		DamageListData	ud, ud2;
		int				cnt = 0,iDm;

		PlayerPartyDataSet		pp = bc.playerPartyData;
		MonsterPartyDataSet		mp = bc.monsterParty;
		MonsterDataSet			md;
		ItemDataSet				id;
		SkillDataSet			sd;

		if( cinow.GetAttack() == 0 ){
			Debug.Log("行動者Group = " + cinow.attackNo + "行動者ID = " + pp.GetChara( cinow.attackNo ).id + "    目標者Group = " + cinow.targetNo + "    Index = "+ cinow.indexNo[1] + "    ID = " + ( ( cinow.GetTarget() == 0 ) ? pp.GetChara( cinow.targetNo ).id : mp.member[cinow.targetNo].id ) + "    行動者役割 = " + pp.GetBattleType( cinow.attackNo ) );
		} else {
			Debug.Log("行動者Group = " + cinow.attackNo + "    Index = " + cinow.indexNo[0] + "    ID = " + mp.member[cinow.attackNo].id + "    目標者Group = " + cinow.targetNo + "    目標者ID = " + ( ( cinow.GetTarget() == 0 ) ? pp.GetChara( cinow.targetNo ).id : mp.member[cinow.targetNo].id ) + "    行動者役割 = " + mp.member[cinow.attackNo].monsterData[cinow.indexNo[0]].personalAI );
		}

		// Deaths from an earlier HitDamage call, such as the first side of a both-sides skill, are
		// not carried over.
		dlDat.Clear( );

		iDm = 0;
		sd = bc.attSkill;
		// When the actor checks in CheckBU013SkillHit fail this is 0, but the do-while below still
		// runs once. For example, hit 2 with buff 13 gives three iterations unless a hit ends the
		// loop early.
		int iCntHit = CheckBU013SkillHit( cinow );

		Debug.Log("sd.display=" + sd.display );

		//	ランダム選出を先に実施
		//	毎回ランダムに選出
		if( cinow.GetTarget() == 0 ){
			//	behaviour player or monster
			if( !pp.CheckDeath( cinow ) ){
				cinow.targetNo = pp.GetAIRnd( sd.scope );
			}
		} else {
			if( !mp.CheckDeath( cinow ) ){
				mp.GetTargetRandomAllAlive( cinow );
			}
		}

		//	ダメージ処理
		if( sd != null ){
			do{	//	ヒット回数分の処理
				Debug.Log("試行回数 " + ( iDm + 1 ) + "/" +  bc.attSkill.hit  + " 回目" );

				// Buff skills (types 2 and 3) go to ProcBuff. All others go to ProcDamageHeal with
				// no limit, so skill damage is never capped here.
				if( ( sd.type != 2 )&&( sd.type != 3 ) ){	//	バフ以外の戦闘処理
					if( !ProcDamageHeal( cinow, sid, st, ed, mod, null ) ){
						break;
					}
				//	バフ付与
				} else {
					if( !ProcBuff( cinow, sid, st, ed, mod, sd ) ){
						break;
					}
				}
				iDm++;

			} while( iDm < iCntHit );

			//	MP減算
			if( cinow.attackNo > -1 ){
				if( cinow.GetAttack() == 0 ){
					pp.SubMP( cinow.attackNo, cinow.GetSkill().useMP * pp.GetChara( cinow.attackNo ).CheckRate() );
				} else {
					md = mp.member[cinow.attackNo].monsterData[cinow.indexNo[0]];
					mp.SubMP( cinow.attackNo, cinow.indexNo[0], cinow.GetSkill().useMP * md.CheckRate() );
				}
			}


		} else if( ( id = cinow.GetItem() ) != null ){
			if( ( sd = cinow.GetSkill() ) != null ){	//	アイテム使用に対応したスキル
				if( ( sd.type != 2 )&&( sd.type != 3 ) ){	//	バフ以外の戦闘処理
					ProcDamageHeal( cinow, sid, st, ed, mod, id.limit );
				//	バフ付与
				} else {
					ProcBuff( cinow, sid, st, ed, mod, sd );
				}
			}
		}

		// Applies the deaths queued during this call only after every hit is done.
		RemoveDeath();
	}

	//====================================================================================================
	//	CheckBU013SkillHit()
	//
	//	处理名		CheckBU013SkillHit（バフ013によるヒット回数変更）
	//	概要		行動者がバフ13を持つとき、ヒット回数を＋１する
	//	引数		CommandInput ci：今回の攻撃者情報
	//	戻り値		int：ヒット回数
	//
	//	【処理】
	// - 攻撃者側（プレイヤー・モンスター）バフ 13 チェック → 該当なら hit+1
	//	【附記】F
	//	【要検証項目】
	//====================================================================================================
	int CheckBU013SkillHit( CommandInput ci ){
		CharaDataSet	wkch;
		int				iRetdm = 0;

		// The guard reads bc.cmdInputNow while the checks read ci; HitDamage passes
		// bc.cmdInputNow, so both refer to the same action. For example, hit 1 with buff 13
		// returns 2.
		if( bc.cmdInputNow.attackNo > -1 ){
			if( ci.GetAttack() == 0 ){
				// The party slot gives a character id, and the character is found by that id in
				// bc.charaData. With no match the count stays 0.
				if( ( wkch = bc.charaData.Find( a => a.id == bc.playerPartyData.member[ci.attackNo] ) ) != null ){
					if( wkch.FindBuff( 13 ) ){
						iRetdm = bc.attSkill.hit+1;
					} else {
						iRetdm = bc.attSkill.hit;
					}
				}
			} else {
				if( ci.indexNo[0] < bc.monsterParty.member[ci.attackNo].monsterData.Count ){
					if( bc.monsterParty.member[ci.attackNo].monsterData[ci.indexNo[0]].FindBuff( 13 ) ){
						iRetdm = bc.attSkill.hit+1;
					} else {
						iRetdm = bc.attSkill.hit;
					}
				}
			}
		 }

		return iRetdm;
	}

	//====================================================================================================
	//	CheckBU014SkillHit()
	//
	//	处理名		CheckBU014SkillHit（バフ014による再行動）
	//	概要		行動者がバフ14を持つとき、同じ行動をもう一度実施する
	//	引数		なし
	//	戻り値		なし
	//
	//	【処理】
	// - 攻撃者がプレイヤー陣営でもモンスター陣営でも
	//	 - バフ14を持っていれば次のイニシアチブ位置に同じ行動を入れ、再度行動を実施する
	//	【附記】F
	//	【要検証項目】
	//====================================================================================================
	void CheckBU014SkillHit( ){
		// Runs after an action has resolved. A buff-14 actor gets a duplicated command via
		// DupCmdInput and a copy of its initiative entry inserted right after the current one, so
		// the next state-40 scan picks the same actor again.
		CharaDataSet wkchara = null;

		if( bc.cmdInputNow.attackNo > -1 ){
			if( bc.cmdInputNow.GetAttack() == 0 ){
				if( ( wkchara = bc.charaData.Find( a => a.id == bc.playerPartyData.member[bc.cmdInputNow.attackNo] ) ) != null ){
					if( wkchara.FindBuff( 14 ) ){
						
						bc.DupCmdInput( ciThis+1 );
						bc.initiative.dat.Insert( ciThis+1, bc.initiative.dat[ciThis] );
					}
				}
			} else {
					// Monster actors are checked only when their position is within the group's
					// current count.
					if( bc.cmdInputNow.indexNo[0] < bc.monsterParty.member[bc.cmdInputNow.attackNo].monsterData.Count ){
						if( bc.monsterParty.member[bc.cmdInputNow.attackNo].monsterData[bc.cmdInputNow.indexNo[0]].FindBuff( 14 ) ){

							bc.DupCmdInput( ciThis+1 );
							bc.initiative.dat.Insert( ciThis+1, bc.initiative.dat[ciThis] );
						}
					}
			}
		}
	}

	//====================================================================================================
	//	CheckHit()
	//
	//	处理名		CheckHit（命中判定）
	//	概要		命中判定を行い、結果を戻す
	//	引数		なし
	//	戻り値		int：1 以上は命中、0 以下は命中なし
	//
	//	【処理】
	// - 命中判定 bc.CheckHitProc() を呼び出し
	//	【附記】F
	//	【要検証項目】
	//====================================================================================================
	int CheckHit( ){
		// A value above 0 counts as a hit in CalDamage; 0 or less takes the miss path.
		int		wkflg = bc.CheckHitProc( );

		return wkflg;
	}

	//====================================================================================================
	//	CalDamage()
	//	ProcSetMiss()
	//	ProcSetDamage()
	//
	//	処理名		CalDamage
	//				ProcSetMiss
	//				ProcSetDamage
	//	概要		スキルの種類と hitflg により、攻撃 / 支援 / 回復 を判定して、BtlDmgList を結果返却
	//	引数		CommandInput cinow：攻撃指令
	//				int hitflg：命中判定結果
	//				LimitData limit：上限データ
	//	戻り値		BtlDmgList：ダメージ・回復詳細を格納
	//	【CalDamage】
	// - 命中なら hitflg>0、失敗なら ProcSetMiss を呼び出し
	// - スキルタイプに応じて：
	//   - 0,1（物理・魔法攻撃） → CalcDamage → ProcSetDamage
	//   - 2,3（支援） → CheckSupport → SetBuff
	//   - 4,5（回復） → CalcPowRepair → ProcSetDamage
	//	【ProcSetMiss】
	// - 効果に応じてダメージ 0 を設定
	//	【ProcSetDamage】
	// - 効果に応じて HP/MP のダメージ・回復を設定し、上限を適用
	//	【附記】F
	//	【要検証項目】
	//====================================================================================================
	BtlDmgList CalDamage( CommandInput cinow, int hitflg, LimitData limit ){
		BtlDmgList		retBl = null;

		Debug.Log("CalDamage()    hitflg=" + hitflg );
		if( hitflg > 0 ){
			// Support types 2 and 3, and any type outside 0 to 5, return null, so SetDamage
			// records nothing for that hit. Support only changes BattleCalc state through SetBuff.
			switch( bc.attSkill.type ){
				case 0:	//	物理攻撃
				case 1:	//	魔法攻撃
					Debug.Log("物理・魔法攻撃");
					// bc.CalcDamage and bc.CalcPowRepair leave their result in bc.lastDamage,
					// which is read directly afterwards.
					bc.CalcDamage();
					retBl =  ProcSetDamage( cinow, bc.lastDamage, limit );
					break;
				case 2:	//	物理支援
				case 3:	//	魔法支援
					Debug.Log("物理・魔法支援");
					bc.CheckSupport();
					bc.SetBuff();
					break;
				case 4:	//	物理回復
				case 5:	//	魔法回復
					Debug.Log("物理・魔法回復");
					bc.CalcPowRepair();
					retBl =  ProcSetDamage( cinow, bc.lastDamage, limit );
					break;
			}
		} else {
			// A miss still returns a result, so the target gets an explicit zero entry rather than
			// nothing.
			retBl = ProcSetMiss( cinow );
		}

		return retBl;
	}

	public BtlDmgList ProcSetMiss( CommandInput cinow ){
		SkillDataSet	ud = cinow.GetSkill();
		int				cntpw;
		BtlDmgList		retBl = new BtlDmgList();

		if( ud != null ){
			// A GetEffectPower result above -1 means the effect is present. Attacks with AT001
			// record zero HP damage on the target, plus zero MP damage when AT015 or AT016 is
			// present.
			if( ( cntpw = ud.GetEffectPower("AT001") ) > -1 ){
				retBl.hpAT.Set( 2, 0 );
				if( ( cntpw = ud.GetEffectPower("AT015") ) > -1 ){
					retBl.mpAT.Set( 2, 0 );
				}
				if( ( cntpw = ud.GetEffectPower("AT016") ) > -1 ){
					retBl.mpAT.Set( 2, 0 );
				}
			} else {
				// Non-attack skills record zero HP recovery for RE001 and zero MP recovery for
				// RE004.
				if( ( cntpw = ud.GetEffectPower("RE001") ) > -1 ){
					retBl.hpRE.Set( 2, 0 );
				}
				if( ( cntpw = ud.GetEffectPower("RE004") ) > -1 ){
					retBl.mpRE.Set( 2, 0 );
				}
			}
		}

		return retBl;
	}

	public BtlDmgList ProcSetDamage( CommandInput cinow, int wkdm, LimitData limit ){
		SkillDataSet	ud = cinow.GetSkill();
		bool			retflg;
		int				cntpw;
		int				dmgval;
		BtlDmgList		retBl = new BtlDmgList();

		if( ud != null ){
			// With BU009 the effect's own power replaces the calculated amount. For example, AT001
			// power 50 gives 50 regardless of wkdm.
			retflg = ud.CheckEffect( "BU009" );

			if( ( cntpw = ud.GetEffectPower("AT001") ) > -1 ){
				dmgval = ( retflg ) ? cntpw : wkdm;
				// Set is called with 2 for values on the target and 1 for values on the actor.
				// SetDamage sends a 1 from the Check methods to the actor's slot and a 2 to the
				// target's slot.
				retBl.hpAT.Set( 2, dmgval );
				if( ( cntpw = ud.GetEffectPower("AT013") ) > -1 ){
					// AT013 drains a percentage back to the actor's HP, stored as a negative value
					// because recovery is negative here. For example, dmgval 200 with power 25
					// gives -50.
					retBl.hpRE.Set( 1, -(int)( dmgval * cntpw / 100.0f ) );
				}
				if( ( cntpw = ud.GetEffectPower("AT014") ) > -1 ){
					retBl.mpRE.Set( 1, -(int)( dmgval * cntpw / 100.0f ) );
				}
				// AT015 turns the hit into MP damage: 200 with power 50 gives 100 MP. HP damage is
				// reset to switch 0, which SetDamage ignores. AT016 below adds MP damage and keeps
				// the HP damage.
				if( ( cntpw = ud.GetEffectPower("AT015") ) > -1 ){
					retBl.mpAT.Set( 2, (int)( dmgval * cntpw / 100.0f ) );
					retBl.hpAT.Set( 0, 0 );
				}
				if( ( cntpw = ud.GetEffectPower("AT016") ) > -1 ){
					retBl.mpAT.Set( 2, (int)( dmgval * cntpw / 100.0f ) );
				}
			} else {
				if( ( cntpw = ud.GetEffectPower("RE001") ) > -1 ){
					// Recovery values are negated. For example, wkdm 80 becomes -80 on the
					// target's HP.
					dmgval = ( retflg ) ? -cntpw : -wkdm;
					retBl.hpRE.Set( 2, dmgval );
				}
				if( ( cntpw = ud.GetEffectPower("RE004") ) > -1 ){
					dmgval = ( retflg ) ? -cntpw : -wkdm;
					retBl.mpRE.Set( 2, dmgval );
				}
			}

			//	ダメージ上限が設定されているとき
			if( limit != null ){
				if( ud.type == 0 ){	//	物理
					if( retBl.CheckHPAT() > 0 ){
						retBl.hpAT.CheckLimit( limit.physical );
					}
					if( retBl.CheckHPRE() > 0 ){
						retBl.hpRE.CheckLimit( limit.physical );
					}
					if( retBl.CheckMPAT() > 0 ){
						retBl.mpAT.CheckLimit( limit.physical );
					}
					if( retBl.CheckMPRE() > 0 ){
						retBl.mpRE.CheckLimit( limit.physical );
					}
				} else if( ud.type == 1 ){	//	魔法
					if( retBl.CheckHPAT() > 0 ){
						retBl.hpAT.CheckLimit( limit.magical );
					}
					if( retBl.CheckHPRE() > 0 ){
						retBl.hpRE.CheckLimit( limit.magical );
					}
					if( retBl.CheckMPAT() > 0 ){
						retBl.mpAT.CheckLimit( limit.magical );
					}
					if( retBl.CheckMPRE() > 0 ){
						retBl.mpRE.CheckLimit( limit.magical );
					}
				}
			}
		}

		return retBl;
	}

	//====================================================================================================
	//	SetDamage()
	//
	//	処理名		SetDamage（BtlDmgList からのダメージ・回復の設定）
	//	引数		行動指令や補正情報、ダメージリストデータ、補正済みダメージ詳細
	//	戻り値		なし
	//
	//	【処理】
	// - プレイヤー側か敵側かを区別して、ダメージ/回復（HPAT/MPAT/HPRE/MPRE）を設定
	// - 対象（行動者 or 目標者）を pattern に応じて切り替え
	// - 状態異常（CheckGrantAbnormal）の付与判定と設定
	//	【附記】F
	//	【要検証項目】
	//====================================================================================================
	public void SetDamage( int pattern, int attackNo, int index0, int targetNo, int index1, DamageListData dl, DamageListData dl2, BtlDmgList bdl ){

		// Each of the four parts is routed on its own: switch 1 to the actor and 2 to the target.
		// Player-side values go to dl group 0 at the party slot, and monster values go to dl2 at
		// group and position. After each value, CheckGrantAbnormal runs and bc.damDebuff is
		// attached to the same unit.
		Debug.Log("SetDamage(" + pattern + ", " + attackNo + ", " + index0 + ", " + targetNo + ", " + index1 + ", " + dl + ", " + dl2 + ", " + bdl + ")");

		if( bdl != null ){
			Debug.Log("hpAT sw=" + bdl.hpAT.sw + "  val=" + bdl.hpAT.val + "    mpAT sw=" + bdl.mpAT.sw + "  val=" + bdl.mpAT.val + "    hpRE sw=" + bdl.hpRE.sw + "  val=" + bdl.hpRE.val + "    mpRE sw=" + bdl.mpRE.sw + "  val=" + bdl.mpRE.val);

			// --- HPAT ---
			if( bdl.CheckHPAT() == 1 ){
				// The actor counts as a player for pattern 0 or 10. For example, with pattern 1 an
				// AT013 drain goes to dl2 at group attackNo, position index0.
				if( ( pattern == 0 )||( pattern == 10 ) ){
					Debug.Log("HPダメージ：行動者側（プレイヤー）がダメージ");
					dl.SetDamage( 0, attackNo, bdl.hpAT.val, ( ( bc.valCR == 1 ) ? true : false ), ( ( bc.valResist == 1 ) ? true : false ), ( ( bc.valGuard == 1 ) ? true : false ) );

					bc.CheckGrantAbnormal();
					dl.damageGroup[0].SetBuff( attackNo, bc.damDebuff );

				} else {
					Debug.Log("HPダメージ：行動者側（モンスター）がダメージ");
					dl2.SetDamage( attackNo, index0, bdl.hpAT.val, ( ( bc.valCR == 1 ) ? true : false ), ( ( bc.valResist == 1 ) ? true : false ), ( ( bc.valGuard == 1 ) ? true : false ) );

					bc.CheckGrantAbnormal();
					dl2.damageGroup[attackNo].SetBuff( index0, bc.damDebuff );
				}

			} else if( bdl.CheckHPAT() == 2 ){
				// The target counts as a player for pattern 1 or 10. For example, with pattern 1
				// HP damage goes to dl at slot targetNo.
				if( ( pattern == 1 )||( pattern == 10 ) ){
					Debug.Log("HPダメージ：目標者側（プレイヤー）がダメージ");
					dl.SetDamage( 0, targetNo, bdl.hpAT.val, ( ( bc.valCR == 1 ) ? true : false ), ( ( bc.valResist == 1 ) ? true : false ), ( ( bc.valGuard == 1 ) ? true : false ) );

					bc.CheckGrantAbnormal();
					dl.damageGroup[0].SetBuff( targetNo, bc.damDebuff );

				} else {
					Debug.Log("HPダメージ：目標者側（モンスター）がダメージ");
					dl2.SetDamage( targetNo, index1, bdl.hpAT.val, ( ( bc.valCR == 1 ) ? true : false ), ( ( bc.valResist == 1 ) ? true : false ), ( ( bc.valGuard == 1 ) ? true : false ) );

					bc.CheckGrantAbnormal();
					dl2.damageGroup[targetNo].SetBuff( index1, bc.damDebuff );
				}
			}

			// --- MPAT ---
			if( bdl.CheckMPAT() == 1 ){
				// MP damage uses the same actor and target routing as HP damage, but through
				// SetDamageMP.
				if( ( pattern == 0 )||( pattern == 10 ) ){
					Debug.Log("MPダメージ：行動者側（プレイヤー）がダメージ");
					dl.SetDamageMP( 0, attackNo, bdl.mpAT.val, ( ( bc.valCR == 1 ) ? true : false ), ( ( bc.valResist == 1 ) ? true : false ), ( ( bc.valGuard == 1 ) ? true : false ) );

					bc.CheckGrantAbnormal();
					dl.damageGroup[0].SetBuff( attackNo, bc.damDebuff );

				} else {
					Debug.Log("MPダメージ：行動者側（モンスター）がダメージ");
					dl2.SetDamageMP( attackNo, index0, bdl.mpAT.val, ( ( bc.valCR == 1 ) ? true : false ), ( ( bc.valResist == 1 ) ? true : false ), ( ( bc.valGuard == 1 ) ? true : false ) );

					bc.CheckGrantAbnormal();
					dl2.damageGroup[attackNo].SetBuff( index0, bc.damDebuff );
				}

			} else if( bdl.CheckMPAT() == 2 ){
				if( ( pattern == 1 )||( pattern == 10 ) ){
					Debug.Log("MPダメージ：目標者側（プレイヤー）がダメージ");
					dl.SetDamageMP( 0, targetNo, bdl.mpAT.val, ( ( bc.valCR == 1 ) ? true : false ), ( ( bc.valResist == 1 ) ? true : false ), ( ( bc.valGuard == 1 ) ? true : false ) );

					bc.CheckGrantAbnormal();
					dl.damageGroup[0].SetBuff( targetNo, bc.damDebuff );

				} else {
					Debug.Log("MPダメージ：目標者側（モンスター）がダメージ");
					dl2.SetDamageMP( targetNo, index1, bdl.mpAT.val, ( ( bc.valCR == 1 ) ? true : false ), ( ( bc.valResist == 1 ) ? true : false ), ( ( bc.valGuard == 1 ) ? true : false ) );

					bc.CheckGrantAbnormal();
					dl2.damageGroup[targetNo].SetBuff( index1, bc.damDebuff );
				}
			}

			// --- HPRE ---
			if( bdl.CheckHPRE() == 1 ){
				// HP recovery uses SetDamage like damage does; the negative value from
				// ProcSetDamage is what separates the two.
				if( ( pattern == 0 )||( pattern == 10 ) ){
					Debug.Log("HP回復：行動者側（プレイヤー）が回復");
					dl.SetDamage( 0, attackNo, bdl.hpRE.val, ( ( bc.valCR == 1 ) ? true : false ), ( ( bc.valResist == 1 ) ? true : false ), ( ( bc.valGuard == 1 ) ? true : false ) );

					bc.CheckGrantAbnormal();
					dl.damageGroup[0].SetBuff( attackNo, bc.damDebuff );

				} else {
					Debug.Log("HP回復：行動者側（モンスター）が回復");
					dl2.SetDamage( attackNo, index0, bdl.hpRE.val, ( ( bc.valCR == 1 ) ? true : false ), ( ( bc.valResist == 1 ) ? true : false ), ( ( bc.valGuard == 1 ) ? true : false ) );

					bc.CheckGrantAbnormal();
					dl2.damageGroup[attackNo].SetBuff( index0, bc.damDebuff );
				}
			} else if( bdl.CheckHPRE() == 2 ){
				if( ( pattern == 1 )||( pattern == 10 ) ){
					Debug.Log("HP回復：目標者側（プレイヤー）が回復");
					dl.SetDamage( 0, targetNo, bdl.hpRE.val, ( ( bc.valCR == 1 ) ? true : false ), ( ( bc.valResist == 1 ) ? true : false ), ( ( bc.valGuard == 1 ) ? true : false ) );

					bc.CheckGrantAbnormal();
					dl.damageGroup[0].SetBuff( targetNo, bc.damDebuff );

				} else {
					Debug.Log("HP回復：目標者側（モンスター）が回復");
					dl2.SetDamage( targetNo, index1, bdl.hpRE.val, ( ( bc.valCR == 1 ) ? true : false ), ( ( bc.valResist == 1 ) ? true : false ), ( ( bc.valGuard == 1 ) ? true : false ) );

					bc.CheckGrantAbnormal();
					dl2.damageGroup[targetNo].SetBuff( index1, bc.damDebuff );
				}
			}

			// --- MPRE ---
			if( bdl.CheckMPRE() == 1 ){
				// MP recovery follows the same routing and uses SetDamageMP with the negative
				// value.
				if( ( pattern == 0 )||( pattern == 10 ) ){
					Debug.Log("MP回復：行動者側（プレイヤー）が回復");
					dl.SetDamageMP( 0, attackNo, bdl.mpRE.val, ( ( bc.valCR == 1 ) ? true : false ), ( ( bc.valResist == 1 ) ? true : false ), ( ( bc.valGuard == 1 ) ? true : false ) );

					bc.CheckGrantAbnormal();
					dl.damageGroup[0].SetBuff( attackNo, bc.damDebuff );

				} else {
					Debug.Log("MP回復：行動者側（モンスター）が回復");
					dl2.SetDamageMP( attackNo, index0, bdl.mpRE.val, ( ( bc.valCR == 1 ) ? true : false ), ( ( bc.valResist == 1 ) ? true : false ), ( ( bc.valGuard == 1 ) ? true : false ) );

					bc.CheckGrantAbnormal();
					dl2.damageGroup[attackNo].SetBuff( index0, bc.damDebuff );
				}

			} else if( bdl.CheckMPRE() == 2 ){
				if( ( pattern == 1 )||( pattern == 10 ) ){
					Debug.Log("MP回復：目標者側（プレイヤー）が回復");
					dl.SetDamageMP( 0, targetNo, bdl.mpRE.val, ( ( bc.valCR == 1 ) ? true : false ), ( ( bc.valResist == 1 ) ? true : false ), ( ( bc.valGuard == 1 ) ? true : false ) );

					bc.CheckGrantAbnormal();
					dl.damageGroup[0].SetBuff( targetNo, bc.damDebuff );

				} else {
					Debug.Log("MP回復：目標者側（モンスター）が回復");
					dl2.SetDamageMP( targetNo, index1, bdl.mpRE.val, ( ( bc.valCR == 1 ) ? true : false ), ( ( bc.valResist == 1 ) ? true : false ), ( ( bc.valGuard == 1 ) ? true : false ) );

					bc.CheckGrantAbnormal();
					dl2.damageGroup[targetNo].SetBuff( index1, bc.damDebuff );
				}
			}
		}
	}

	//====================================================================================================
	//	CheckSkillBoost()
	//
	//	処理名		CheckSkillBoost（スキルブースト有無の確認・初期化）
	//	概要		行動者がプレイヤー側で、攻撃・回復スキルかつ分類が 0/1 のとき、スキルブースト判定を行う
	//	引数		int attside：行動者の側（0 はプレイヤー側、1 はモンスター側）
	//	戻り値		なし
	//
	//	【処理】
	// - skillBoostFlg を false に初期化
	// - attside==0（プレイヤー側）の場合のみ調査
	// - スキル種類が物理／魔法攻撃・回復かつ分類が 0 か 1 の場合に bc.CheckSkillBoost() を実行
	//	【附記】F
	//	【要検証項目】
	//====================================================================================================
	void CheckSkillBoost( int attside ){
		// Reset for every action, so a boost found for one actor never carries over to the next.
		// Monster actors are never boosted.
		bc.skillBoostFlg = false;

		if( attside == 0 ){
			if( bc.attSkill.type == 0 || bc.attSkill.type == 1 || bc.attSkill.type == 4 || bc.attSkill.type == 5 ){
				if( ( bc.attSkill.classification == 0 ) || ( bc.attSkill.classification == 1 ) ){
					bc.CheckSkillBoost();
				}
			}
		}
	}

	//====================================================================================================
	//	DispEffect()
	//
	//	処理名		DispEffect（攻撃効果の表示演出）
	//	概要		指定されたターゲット側にダメージ演出（単体／グループ／全体）を表示
	//	引数		なし
	//	戻り値		なし
	//
	//	【処理】
	// - targetNonFlg（ターゲットなし）なら演出スキップ
	// - スキル範囲で分岐し、プレイヤー or モンスター側にダメージ演出
	// - 0,4,5：単体
	// - 1,6：グループ
	// - 2,3,7,8：全体
	// - 9,10,11：プレイヤー・モンスター両方の全体
	//	【附記】F
	//	【要検証項目】
	//====================================================================================================
	void DispEffect( ){
		// State 41 waits on bc.endDispFlg after this call. When there is no target, or the scope
		// is not listed, no animation starts.
		if( !bc.targetNonFlg ){
			switch( bc.attSkill.scope ){
			case 0:
			case 4:
			case 5:
				if( bc.cmdInputNow.GetTarget() == 0 ){
					pc.onDamage();
				} else {
					mc.onDamage();
				}
				break;
			case 1:
			case 6:
				if( bc.cmdInputNow.GetTarget() == 0 ){
					pc.onGroupDamage();
				} else {
					mc.onGroupDamage();
				}
				break;
			case 2:
			case 3:
			case 7:
			case 8:
				if( bc.cmdInputNow.GetTarget() == 0 ){
					pc.onAllDamage();
				} else {
					mc.onAllDamage();
				}
				break;
			case 9:
			case 10:
			case 11:
				// Scopes 9 to 11 animate both sides regardless of which side was targeted.
				pc.onAllDamage();
				mc.onAllDamage();
				break;
			}
		}
	}
}
}
