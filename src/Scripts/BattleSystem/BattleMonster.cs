using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BattleSystem
{
	[System.SerializableAttribute]
	public class HPData{
		/// <summary>
		/// Index of the monster inside its group; the parameterless constructor sets -1 for an
		/// empty entry.
		/// </summary>
		public int gno;
		public int hpper;

		public HPData(){
			gno = -1;
			hpper = 0;
		}
		public HPData(int wkgno, int hpnow){
			gno = wkgno;
			hpper = hpnow;
		}
	}

	[System.SerializableAttribute]
	public class HPGroup{
		public List<HPData> gp;	//ＨＰデータ

		public HPGroup(){
			gp = new List<HPData>();
		}
		//data set de hp
		//hp = bai per   0-100
		public void Add(MonsterDataSet md, int gno, int per){
			if(per >= md.HPPer){
				gp.Add(new HPData(gno, (int)md.HPPer));
			}
		}
	}

	[System.SerializableAttribute]
	public class HPList{
		/// <summary>
		/// The constructor always creates three groups, so indices 0 to 2 line up with the first
		/// three mp.member positions.
		/// </summary>
		public List<HPGroup> hpdat;     //モンスターパーティの並び順

		public HPList(){
			hpdat = new List<HPGroup>{
				new HPGroup(), new HPGroup(), new HPGroup()
			};
		}

		//HP set
		public void SetHPList(MonsterPartyDataSet mp, int per){
			for(int i = 0; i < mp.member.Count; i++){
				SetHPList(mp, i, per);
			}
		}
		public void SetHPList(MonsterPartyDataSet mp, int no, int per){
			if(no < mp.member.Count){
				// Clearing first means repeated calls replace a group's entries instead of
				// duplicating them; SetAllStatus runs before Add so HPPer reflects the current
				// limit-break counter.
				hpdat[no].gp.Clear();
				for(int j = 0; j < mp.member[no].monsterData.Count; j++){
					mp.member[no].monsterData[j].SetAllStatus(mp.limitBreak.breakCounter);
					hpdat[no].Add(mp.member[no].monsterData[j], j, per);
				}
			}
		}

		/// <summary>
		/// Returns {group index, gno} of the lowest recorded HP across the three groups, or {-1,
		/// -1} when all are empty, and removes the chosen entry so the next call yields the next
		/// lowest.
		/// </summary>
		public List<int> SelectHPList(){
			//index_no, gno
			List<int> sel = new List<int>{-1, -1};
			// ok is a bitmask of non-empty groups (1 = group 0, 2 = group 1, 4 = group 2); for
			// example groups 0 and 2 non-empty give ok = 5, which compares only those two heads.
			int ok = 0;
			if(hpdat[0].gp.Count > 0){
				// Ascending sort puts each group's lowest hpper at gp[0], which is all the switch
				// reads.
				hpdat[0].gp.Sort( (a, b) => a.hpper - b.hpper );
				ok += 1;
			}
			if(hpdat[1].gp.Count > 0){
				hpdat[1].gp.Sort( (a, b) => a.hpper - b.hpper );
				ok += 2;
			}
			if(hpdat[2].gp.Count > 0){
				hpdat[2].gp.Sort( (a, b) => a.hpper - b.hpper );
				ok += 4;
			}
			switch(ok){
			case 1:
				sel[0] = 0;
				sel[1] = hpdat[0].gp[0].gno;
				break;
			case 2:
				sel[0] = 1;
				sel[1] = hpdat[1].gp[0].gno;
				break;
			case 3:
				// The <= comparisons send ties to the lower group index, e.g. hpper 20 in both
				// groups 0 and 1 selects group 0.
				if(hpdat[0].gp[0].hpper <= hpdat[1].gp[0].hpper){
					sel[0] = 0;
					sel[1] = hpdat[0].gp[0].gno;
				}else{
					sel[0] = 1;
					sel[1] = hpdat[1].gp[0].gno;
				}
				break;
			case 4:
				sel[0] = 2;
				sel[1] = hpdat[2].gp[0].gno;
				break;
			case 5:
				if(hpdat[0].gp[0].hpper <= hpdat[2].gp[0].hpper){
					sel[0] = 0;
					sel[1] = hpdat[0].gp[0].gno;
				}else{
					sel[0] = 2;
					sel[1] = hpdat[2].gp[0].gno;
				}
				break;
			case 6:
				if(hpdat[1].gp[0].hpper <= hpdat[2].gp[0].hpper){
					sel[0] = 1;
					sel[1] = hpdat[1].gp[0].gno;
				}else{
					sel[0] = 2;
					sel[1] = hpdat[2].gp[0].gno;
				}
				break;
			case 7:
				if(hpdat[0].gp[0].hpper <= hpdat[1].gp[0].hpper){
					if(hpdat[0].gp[0].hpper <= hpdat[2].gp[0].hpper){
						sel[0] = 0;
						sel[1] = hpdat[0].gp[0].gno;
					}else{
						sel[0] = 2;
						sel[1] = hpdat[2].gp[0].gno;
					}
				}else if(hpdat[1].gp[0].hpper <= hpdat[2].gp[0].hpper){
					sel[0] = 1;
					sel[1] = hpdat[1].gp[0].gno;
				}else{
					sel[0] = 2;
					sel[1] = hpdat[2].gp[0].gno;
				}break;
			}
			if(sel[0] > -1){
				hpdat[sel[0]].gp.RemoveAt(0);
			}
			return sel;
		}
	}

	public class BattleMonster : MonoBehaviour {
		public GameObject bcm;
		public BattleCalc bc;
		public MonsterPartyDataSet mp;								//敵パーティ
		public PlayerPartyDataSet pp;								//プレイヤー
		public List<CommandInput> ci;                               //コマンド入力
		/// <summary>
		/// Candidate skill ids from the last Select call; CheckBuff reads this field, so SelectBuff
		/// must fill it first.
		/// </summary>
		public List<int> sid = new List<int>();						//使用スキル
		public List<int> sid2 = new List<int>(); 					//使用スキル
		/// <summary>
		/// Monster whose command is being built; set in MonsterCmdInputAll before any Select
		/// method, and SetSkill reads its skill list to charge MP.
		/// </summary>
		public MonsterDataSet md;									//モンスターデータ
		public Members mb;											//メンバー　０/キャラ　１/モンスター

		public HPList hpl = new HPList();
		public int gpno;											//グループナンバー
		public bool selectFlg;										//選択完了

		public bool procStartFlg = true;
		/// <summary>
		/// Holds the running MonsterCmdInputAll coroutine so a new request can stop it and only one
		/// generator ever appends to ci.
		/// </summary>
		IEnumerator mco;
		bool pcoFlg;

		/// <summary>
		/// Runs as a coroutine, yielding each frame until cmdInputDataSetSwitch == 1; setting
		/// dataSetEndFlg afterwards tells BattleCalc that this component has taken its data.
		/// </summary>
		private IEnumerator Start(){
			bc = bcm.GetComponent<BattleCalc>();
			while(bc.cmdInputDataSetSwitch != 1){
				yield return 0;
			}
			pp = bc.playerPartyData;
			mp = bc.monsterParty;
			bc.dataSetEndFlg = true;                             //データセット終了
			ci = bc.cmdInputmonster;                             //コマンド入力

			StartCoroutine(MainLoop());
		}

		/// <summary>
		/// Switch handshake: 1 is a request, 2 is set while commands are being built, and 3 is set
		/// when they are finished or cancelled.
		/// </summary>
		private IEnumerator MainLoop(){
			while(true){
				if(bc.cmdInputmonstarFlg){
					switch(bc.cmdInputMonsteSwitch){
					case 1:
						// Setting 2 before starting means the next frame does not see 1 again and
						// restart the generation.
						bc.cmdInputMonsteSwitch = 2;
						if(mco != null){
							StopCoroutine(mco);
							mco = null;
						}
						if(mco == null){
							mco = MonsterCmdInputAll();
						}
						StartCoroutine(mco);
						break;
					case 3:
						if(mco != null){
							StopCoroutine(mco);
							mco = null;
						}
						break;
					}
				}else{
					// With the flag off, a request is answered at once with 3 and the flag is
					// turned on, so that turn produces no monster commands.
					if(bc.cmdInputMonsteSwitch == 1){
						bc.cmdInputMonsteSwitch = 3;
						bc.cmdInputmonstarFlg = true;
					}
				}
				yield return 0;
			}
		}
		//モンスター攻撃入力
		IEnumerator MonsterCmdInputAll(){
			// ci must start empty because every step below treats ci[ci.Count - 1] as the command
			// currently being built.
			ci.Clear();                           //コマンド入力
			mp.SetBattleHPAll();			//ＨＰ確定値
			mp.ClearAllUseSkill();			//HP確率と使用スキル初期化

			yield return 0;
			//AIパターン応じてコマンド入力処理
			for(int i = 0;i < mp.member.Count && i < 3; i++){			//モンスターグループ
				for(int j = 0; j < mp.member[i].monsterData.Count; j++){
					for(int k = 0; k < mp.member[i].monsterData[j].actCount; k++){
						
						//攻撃命令
						SetCmdAttack(i, j);
						// SetCmdAttack has just appended this entry; wkci is a reference to it, so
						// filling wkci fills the list.
						CommandInput wkci = ci[ci.Count - 1];
						md = GetAttackMonster(wkci);					//モンスターデータ

						bool setFlg = false;							//セットＯＫフラグ

						yield return 0;
						Debug.Log("member[" + i + "].monsterData[" + j + "] = " + mp.member[i].monsterData[j].name);
						Debug.Log("md.CheckImproper() = " + md.CheckImproper());
						//行動が適格
						if(md.CheckImproper() == 0){
							Debug.Log("md.personalAI = " + md.personalAI);
							switch(md.personalAI){
							//繰り返し行動パターン					0	//最初に設定した行動を繰り返し（初期値）
							case 0:
								// The second argument is handed on as the per threshold for heal
								// targeting, so case 0 passes 0 and case 1 passes 60.
								setFlg = ProcATHL(wkci, 0);
								break;
							//後半行動パターン						1	//常に行動）
							case 1:
								setFlg = ProcATHL(wkci, 60);
								break;
							//最初は強化、ステータスダウン、後半行動パターン2					30
							case 2:
								setFlg = ProcBFATHL(wkci, md.personalAI, 50);
								break;
							//最初は強化、ステータスダウン、後半行動パターン3,4
							case 3:
							case 4:
								setFlg = ProcBFATHL(wkci, md.personalAI, 40);
								break;
							//ランダム行動　　　　　　　　　			100	//ランダム行動、何でも（雑魚用）
							case 5:
								setFlg = ProcRandom(wkci);
								break;
							//最初は強化、一度だけステータスダウン　	60	//最初だけ強化、ステータスダウンを使用
							case 6:
								setFlg = ProcBFATHL(wkci, md.personalAI, 99);
								break;
							//配列順にスキル使用						101		//配列順に使用(必ず使う技を登録して利用）
							case 7:
								setFlg = ProcOrder(wkci);
								break;
							//HP割合で使用スキルパターンを変える		102		//HPの割合を基準に行動ＡＩを変える
							case 8:
								setFlg = ProcHPPer(wkci);
								break;
							}
							// A success records the skill in the party's use list, which
							// SelectRandom later passes to Select; a failure drops the appended
							// entry so ci holds only completed commands.
							if(setFlg){
								//スキル情報の取得
								mp.AddUseSkill(wkci.attackNo, wkci.indexNo[0], wkci.category.id);
							}else{
								CmdInputRemove(ci.Count -1);
							}
						}else{
							//不適格なのでランダムで補正する
							List<int> idlist;
							// The fallback asks for up to actCount skills in one call, passing 3
							// as the last argument when buff 13 or 14 is present and 1 otherwise.
							idlist = md.activeM.SetRandomSkill(md.actCount, -1, (int)md.MP, (md.FindBuff(13) || md.FindBuff(14))? 3 : 1);
							if(idlist.Count > 0){
								SetSkill(wkci, idlist[0]);
								AnitSelectTargetMonster(wkci, 100);
								mp.AddUseSkill(wkci.attackNo, wkci.indexNo[0], wkci.category.id);
								// The first id fills the existing entry; every further id gets a
								// newly appended entry for the same monster.
								for(int l = 1; l < idlist.Count; l++){
									//攻撃命令
									SetCmdAttack(i, j);
									wkci =  ci[ci.Count -1];
									SetSkill(wkci, idlist[l]);
									AnitSelectTargetMonster(wkci, 100);
									mp.AddUseSkill(wkci.attackNo, wkci.indexNo[0], wkci.category.id);
								}
								setFlg = true;
							}else{
								CmdInputRemove(ci.Count -1);
							}
							// Setting k to actCount ends this monster's action loop, since the
							// fallback already issued all of its actions.
							k = md.actCount;
						}
						Debug.Log("attackNo = " + wkci.attackNo + "    indexNo[0] = " + wkci.indexNo[0] + "    type = " + wkci.category.type + "    id = " + wkci.category.id);
						Debug.Log("targetNo = " + wkci.targetNo + "    indexNo[1] = " + wkci.indexNo[1]);
						yield return 0;
					}
					yield return 0;
				}
				yield return 0;
			}
			// Tells MainLoop and BattleCalc that all monster commands are built.
			bc.cmdInputMonsteSwitch = 3;    //ループフラグ    モンスター動作終了
			yield return 0;
		}

		//デバッグ用　１０００に統合
		void DebMPSet(){
			Debug.Log("DebMPSet()　　MPを1000に設定");
			for(int i = 0; i < 3; i++){
				for(int j = 0; j < mp.member[i].monsterData.Count; j++){
					mp.member[i].monsterData[j].status.mp.SetMax(1000);
					mp.member[i].monsterData[j].status.mp.Max();
				}
			}
		}
		//ＣｍｄＩｎｐｕｔ追加
		public void SetCmdAttack(int no, int gno){
			ci.Add(new CommandInput());
			ci[ci.Count - 1].attackNo = no;
			ci[ci.Count - 1].indexNo[0] = gno;
		}
		/// <summary>
		/// Sets a type-0 command with the skill id and deducts the skill's useMP from the
		/// attacker's battle MP at once; the cost is looked up through md, so md must be the
		/// attacker.
		/// </summary>
		public void SetSkill(CommandInput wkci, int skid){
			wkci.category.type = 0;
			wkci.category.id = skid;
			mp.member[wkci.attackNo].SubBattleMP(wkci.indexNo[0], md.activeM.GetSkill(skid).useMP);
		}
		/// <summary>
		/// Removes the most recent entry, which is the one MonsterCmdInputAll is currently
		/// building.
		/// </summary>
		public void CmdInputRemove(int no){
			ci.RemoveAt(ci.Count - 1);
		}

		public CharaDataSet GetAttackChara(CommandInput wkci){
			// The player party stores character ids per slot; the matching CharaDataSet is found
			// in bc.charaData.
			return bc.charaData.Find(a => a.id == bc.playerPartyData.member[wkci.attackNo]);
		}

		public CharaDataSet GetTargetChara(CommandInput wkci){
			return bc.charaData.Find(a => a.id == bc.playerPartyData.member[wkci.targetNo]);
		}

		public MonsterDataSet GetAttackMonster(CommandInput wkci){
			return bc.monsterParty.member[wkci.attackNo].monsterData[wkci.indexNo[0]];
		}

		public MonsterDataSet GetTargetMonster(CommandInput wkci){
			return bc.monsterParty.member[wkci.targetNo].monsterData[wkci.indexNo[1]];
		}

		/// <summary>
		/// Tries a heal first and falls back to an attack only if no heal could be set.
		/// </summary>
		public bool ProcATHL(CommandInput wkci, int per){
			bool ret = false;
			if(!(ret = this.SelectTargetHeal(wkci, per))){
				ret = this.SelectAttack(wkci);
			}
			return ret;
		}

		//前半・後半行動パターン
		public bool ProcBFAT(CommandInput wkci, int mx, int gt){
			bool ret = false;
			Debug.Log("ProcBFAT()    attackNo = " + wkci.attackNo + "    indexNo[0] = " + wkci.indexNo[0] + gt + "/" + mx);
			//after
			if(UnityEngine.Random.Range(0, mx) < gt){
				ret = this.SelectBuff(wkci, false);
			}
			if(!ret){
				//前半dame--->行動に戻る normal or fast
				ret = this.SelectAttack(wkci);
			}
			return ret;
		}

		/// <summary>
		/// Only pai values 2, 3, 4 and 6 have branches; any other value returns false.
		/// </summary>
		public bool ProcBFATHL(CommandInput wkci, int pai, int per){
			bool ret = false;

			switch(pai){
			case 2:
				// Buffs are tried only while battleInfo.CheckStart() is true; otherwise, or when
				// no buff is set, the monster heals or attacks.
				if(bc.gameData.battleInfo.CheckStart()){
					//before
					ret = this.SelectBuff(wkci, false);
				}
				if(!ret){
					ret = this.ProcATHL(wkci, per);
                                                                                 }
				break;
			case 3:
			case 4:
				if(bc.gameData.battleInfo.CheckStart()){
					ret = this.ProcBFAT(wkci, 3, 3);
				}else if(!(ret = this.SelectTargetHeal(wkci, per))){
					ret = this.ProcBFAT(wkci, 3, 1);
				}
				break;
			case 6:
				//after(once)
				if(UnityEngine.Random.Range(0, 2) == 0){
					ret = this.SelectBuff(wkci, true);
				}
				if(!ret){
					ret = this.ProcATHL(wkci, per);
				}
				break;
			}
			return ret;
		}

		//ランダム行動
		public bool ProcRandom(CommandInput wkci){
			bool ret = false;

			if(!(ret = this.SelectRandom(wkci))){
				ret = this.SelectAttack(wkci);
			}
			return ret;
		}

		//スキル使用順番
		public bool ProcOrder(CommandInput wkci){
			bool ret = false;
			ret = this.SelectOrder(wkci);
			return ret;
		}

		//HP割合行動
		public bool ProcHPPer(CommandInput wkci){
			bool ret = false;
			if(!(ret = this.SelectHPPer(wkci))){
				ret = this.SelectAttack(wkci);
			}
			return ret;
		}

		//回復スキルセット
		public bool SelectHeal(CommandInput wkci, int per){
			bool ret = false;
			sid = md.activeM.SelectHeal(1, mp.member[wkci.attackNo].GetBattleMP(wkci.indexNo[0]));
			if(sid != null && sid.Count > 0){
				Debug.Log("        ******  SelectHeal()    sid = " + sid[0]);
				this.SetSkill(wkci, sid[0]);
				ret = this.SelectTarget(wkci, per);
			}
			return ret;
		}
		//攻撃スキルセット
		public bool SelectAttack(CommandInput wkci){
			bool ret = false;
			sid = md.activeM.SelectAttack(1, mp.member[wkci.attackNo].GetBattleMP(wkci.indexNo[0]));
			if(sid != null && sid.Count > 0){
				ret = SelectAttackSub(wkci, sid[0]);
			}
			return ret;
		}
		//攻撃スキル指定セット
		private bool SelectAttackSub(CommandInput wkci, int sid){
			bool ret = false;
			SetSkill(wkci, sid);
			int targetNo;
			if((targetNo = pp.GetAITarget(wkci, md.targetSelector, 0)) > -1){
				wkci.targetNo = targetNo;
				wkci.pattern = 1;
				ret = true;
			}else{
				mp.member[wkci.attackNo].AddBattleMP(wkci.indexNo[0], md.activeM.GetSkill(sid).useMP);
			}
			return ret;
		}
		//支援スキルセット
		private bool SelectBuff(CommandInput wkci, bool chkFlg){
			bool ret = false;
			bool maxFlg = false;

			Debug.Log("SelectBuff()");
			sid = md.activeM.SelectBuff(1, bc.monsterParty.member[wkci.attackNo].GetBattleMP(wkci.indexNo[0]));
			if(sid != null && sid.Count > 0){
				if(chkFlg){
					maxFlg = this.CheckBuff(wkci.attackNo, wkci.indexNo[0]);
				}
				if(maxFlg == false){
					SetSkill(wkci, sid[0]);
					ret = this.SelectTarget(wkci, 100);
				}
			}
			return ret;
		}
		//支援スキルチェック　自分以外
		private bool CheckBuff(int no, int gno){
			SkillDataSet skl;
			bool maxFlg = false;
			for(int i = 0; i < sid.Count; i++){
				skl = md.activeM.GetSkill(sid[i]);
				for(int j = 0; j < skl.effect.Count; j++){
					if(mp.CheckBuff(no, gno, skl.effect[j].id, skl.ChangeScopeDisp())){
						maxFlg = true;
						break;
					}
				}
				if(maxFlg){
					break;
				}
			}
			return maxFlg;
		}
		//ランダムスキルセット
		private bool SelectRandom(CommandInput wkci){
			bool ret = false;
			//AllUseFlgはクリアーしてあるし
			sid = md.activeM.Select(1, mp.member[wkci.attackNo].GetBattleMP(wkci.indexNo[0]), mp.GetUseSkill(wkci.attackNo, wkci.indexNo[0]));
			if(sid != null && sid.Count > 0){
				SetSkill(wkci, sid[UnityEngine.Random.Range(0, sid.Count)]);
				ret = this.SelectTarget(wkci, 100);
			}
			return ret;
		}
		//スキルセット使用順
		private bool SelectOrder(CommandInput wkci){
			bool ret = false;
			int skl;
			if((skl = mp.member[wkci.attackNo].GetBattleSkillOrder(wkci.indexNo[0])) > -1){
				wkci.category.Set(0, skl);
				ret = this.SelectTarget(wkci, 100);
			}
			return ret;
		}
		//スキルセット HP割合
		private bool SelectHPPer(CommandInput wkci){
			bool ret = false;
			int styp;

			Debug.Log("SelectHPPer()    attackNo = " + wkci.attackNo + "    indexNo[0] = " + wkci.indexNo[0]);
			List<bool> chkFlg = mp.GetChkFlg(wkci.attackNo, wkci.indexNo[0]);
			Debug.Log("chkFlg = " +  chkFlg[0] + " / " + chkFlg[1] + " / " + chkFlg[2] + " / " + chkFlg[3]);
			wkci.targetNo = wkci.attackNo;
			wkci.indexNo[1] = wkci.indexNo[0];
			if(mp.CheckHPPer(wkci.attackNo, wkci.indexNo[0]) ){
				styp = mp.GetUsePattern(wkci.attackNo, wkci.indexNo[0]);
				switch(mp.member[wkci.attackNo].monsterData[wkci.indexNo[0]].activeM.CheckSkillType()){
				case 0:
				case 1:
					styp |= 3;
					break;
				case 2:
				case 3:
					styp |= 2;
					break;
				case 4:
				case 5:
					styp |= 1;
					break;
				}
				Debug.Log("styp = " + styp);

				int wk;

				if(styp == 0){
					wk = UnityEngine.Random.Range(0, 2);
					// Random.Range(0, 2) yields 0 or 1, so a 1 leads to a buff and a 0 to a heal.
					if(wk == 1){
						wk = 1;
					}else{
						wk = 2;
					}
				}else{
					wk = ~styp & 3;
				}
				Debug.Log("styp2 = " + wk);

				switch(wk){
				case 1:
					ret = SelectBuff(wkci, false);
					break;
				case 2:
					ret = SelectHeal(wkci, 100);
					break;
				}
				if(ret){
					// Only a successful buff or heal adds its bit to the saved pattern, so that
					// action is not chosen again while the stored pattern keeps it.
					styp |= wk;
					mp.SetUsePattern(wkci.attackNo, wkci.indexNo[0], styp);
					Debug.Log("GetUsePattern(" + wkci.attackNo + ", " + wkci.indexNo[0] + ") = " + mp.GetUsePattern(wkci.attackNo, wkci.indexNo[0]));
				}
			}
			return ret;
		}
		//スキルセット check
		private bool SelectTargetHeal(CommandInput wkci, int per){
			// tg holds {group, index} pairs for three candidates: self, a single monster, and a
			// group.
			List<int> tg = new List<int>{-1, -1, -1, -1, -1, -1};
			//self, group, monster
			List<int> sid = new List<int>();
			//target result
			bool ret = false;
			// The probes run on a copy because GetTarget* write targetNo and indexNo[1]; wkci
			// changes only once a heal skill is found.
			CommandInput wkci2 = new CommandInput(wkci);
			wkci2.targetNo = wkci2.attackNo;
			wkci2.indexNo[1] = wkci2.indexNo[0];

			//自分  per == 100
			if(mp.GetTargetHPMine(wkci2, per, 0) == true){
				tg[0] = wkci2.attackNo;
				tg[1] = wkci2.indexNo[0];
			}

			if(mp.GetTargetHP(wkci2, per, 0, false) == true){
				tg[2] = wkci2.targetNo;
				tg[3] = wkci2.indexNo[1];
			}
			//グループ
			if(mp.GetTargetGroupHP(wkci2, per, 0) == true){
				tg[4] = wkci2.targetNo;
				tg[5] = wkci2.indexNo[1];
			}

			//自分
			if(tg[0] > -1){
				//targetは自分
				sid = mp.member[wkci.attackNo].monsterData[wkci2.indexNo[0]].activeM.SelectHeal(1, mp.member[wkci.attackNo].GetBattleMP(wkci.indexNo[0]), 145);
				// The checks run in order self, single, group; each later check runs only while
				// sid is still empty, so the first match wins.
				if(sid.Count > 0){
					wkci.targetNo = tg[0];
					wkci.indexNo[1] = tg[1];
					SetSkill(wkci, sid[0]);
					wkci.pattern = 11;		//fix
					ret = true;
				}
			}
			//単体
			if(sid.Count == 0 && tg[2] > -1){
				//targetは単体
				sid = mp.member[wkci.attackNo].monsterData[wkci2.indexNo[0]].activeM.SelectHeal(1, mp.member[wkci.attackNo].GetBattleMP(wkci.indexNo[0]), 18);
				if(sid.Count > 0){
					wkci.targetNo = tg[2];
					wkci.indexNo[1] = tg[3];
					SetSkill(wkci, sid[0]);
					wkci.pattern = 11;		//fix
					ret = true;
				}
			}
			//範囲
			if(sid.Count == 0 && tg[4] > -1){
				//targetは範囲
				sid = mp.member[wkci.attackNo].monsterData[wkci2.indexNo[0]].activeM.SelectHeal(1, mp.member[wkci.attackNo].GetBattleMP(wkci.indexNo[0]), 20);
				if(sid.Count > 0){
					wkci.targetNo = tg[4];
					wkci.indexNo[1] = tg[5];
					SetSkill(wkci, sid[0]);
					wkci.pattern = 11;		//fix
					ret = true;
				}
			}
			return ret;
		}
		//ターゲット指定
		private bool SelectTarget(CommandInput wkci, int per){
			bool ret = false;
			switch(wkci.GetSkill().type){
			case 0:
			case 1:
				ret = (wkci.targetNo = pp.GetAITarget(wkci, md.targetSelector, 0)) > -1;
				wkci.pattern = 1;	//fix
				break;
			case 2:
			case 3:
				//attack == buff == 0
				ret = mp.GetTargetNoBuff(wkci);
				wkci.pattern = 11;	//fix
				break;
			default:
				//attack != buff == 0
				ret = mp.GetTargetNoHP(wkci, per);
				wkci.pattern = 11;	//fix
				break;
			}
			return ret;
		}

		//default選択
		private bool AnitSelectTargetMonster(CommandInput wkci, int per){
			bool ret = false;
			PlayerPartyDataSet pp = bc.playerPartyData;
			MonsterPartyDataSet mp = bc.monsterParty;
			switch(wkci.GetSkill().type){
			case 0:
			case 1:
				ret = mp.GetTargetGroupHP(wkci, 100, 0);
				wkci.pattern = 11;	//fix
				break;
			case 2:
			case 3:
				wkci.targetNo = pp.GetAITarget(wkci, 3, 0);
				ret = true;
				wkci.pattern = 1;	//fix
				break;
			default:
				wkci.targetNo = pp.GetAITarget(wkci, 3, 0);
				ret = true;
				wkci.pattern = 1;	//fix
				break;
			}
			return ret;
		}
	}
}
