/*
 * Holds one enemy party's definition and runs its side of a battle. Its state is a list of member
 * groups, six by default, each holding monsters. Groups 0–2 act as the front line that is
 * targeted, buffed and counted. Groups from index 3 are reserves that RepMember pulls forward when
 * a front group is emptied. Target-selection methods write their pick into a CommandInput's
 * targetNo and indexNo[1], with -1 meaning no target, and most per-monster HP, MP and skill work
 * is forwarded to Members. Kills recorded in killedLog drive GetItem's drop rolls, and the
 * identifier list numbers monsters of the same kind as they are generated or added.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class MonsterPartyDataSet
{
	/// <summary>
	/// -1 marks an unset party, as set by the parameterless constructor.
	/// </summary>
	public int				id;
	public string			name;
	public string			memo;
	public int				level;		// 適正レベル
	/// <summary>
	/// Indexes 0–2 are read as the front groups (several methods index them directly, so the list
	/// needs at least three entries), and indexes 3 and up are searched as reserves by
	/// CheckBackyard.
	/// </summary>
	public List<Members>	member;		// モンスター
	/// <summary>
	/// One entry per member id; its counter numbers successive monsters of that kind and also
	/// decides, through CheckIdentifierEnd, when no more may be added.
	/// </summary>
	public List<Identifier>	identifier;	// 固有判別子
	public string         	bgm;        // BGM
	public string         	bg;         // BG
	public int            	timeCond;   // 属性：0、日中：1、夜間：2
	public bool				escape;		// 逃走可否
	public int				state;		// 強制遭遇：１、ボス：２
	public int				victoryKilled;	// 勝利条件 倒す：０
	public int				victoryTime;	// 勝利条件 タイム：１
	public int				victoryMiddle;	// 勝利条件 耐戦：２
	public string			victoryText;	// 勝利条件 テキスト
	public int				eventGimmick;	// イベント時演出 なし：-1 メインテーブル行数
	/// <summary>
	/// Its breakCounter is passed into every status refresh and battle-HP percentage in this class,
	/// so HP thresholds depend on it.
	/// </summary>
	public LimitBreak		limitBreak;		// リミットブレイク
	public int				targetAI;		// 思考AI
	/// <summary>
	/// One entry per monster id with a kill count, grown by AddKilled and consumed by GetItem.
	/// </summary>
	public List<KilledLog>	killedLog;		// アイテム確定入手用撃破リスト
	public int				encounterRate;	//エンカウント率
	/// <summary>
	/// Compared against the current battle round in CheckRoundResult.
	/// </summary>
	public int				targetRound;	// 耐戦ターン

	/**
	 * コンストラクタ他
	 */
	public	MonsterPartyDataSet()
	{
		id		= -1;
		name	= string.Empty;
		memo	= string.Empty;
		level	= 0;
		// Six empty groups; the copy paths fall back to this same layout when the source list is
		// null.
		member	= new List<Members>() { new Members(), new Members(), new Members(), new Members(), new Members(), new Members() };
		identifier	= new List<Identifier>() { };
		bgm			= string.Empty;
		bg			= string.Empty;
		timeCond	= 0;
		escape		= true;
		state		= 0;
		victoryKilled	= 0;
		victoryTime		= 0;
		victoryMiddle	= 0;
		victoryText		= string.Empty;
		eventGimmick	= -1;
		limitBreak		= new LimitBreak();
		targetAI		= 0;
		killedLog		= new List<KilledLog>() { };
		encounterRate	= 0;
		targetRound		= 0;
	}
	/// <summary>
	/// Copies every field from dat; the lists and limitBreak go through CloneObj.CloneObject, and a
	/// null source collection is replaced with the defaults above rather than left null.
	/// </summary>
	public	MonsterPartyDataSet(MonsterPartyDataSet dat)
	{
		id		= dat.id;
		name	= dat.name;
		memo	= dat.memo;
		level	= dat.level;
		member	= dat.member != null ? CloneObj.CloneObject<List<Members>>(dat.member) : new List<Members>() { new Members(), new Members(), new Members(), new Members(), new Members(), new Members() };
		identifier	= dat.identifier != null ? CloneObj.CloneObject<List<Identifier>>(dat.identifier) : new List<Identifier>() { };
		bgm			= dat.bgm;
		bg			= dat.bg;
		timeCond	= dat.timeCond;
		escape		= dat.escape;
		state		= dat.state;
		victoryKilled	= dat.victoryKilled;
		victoryTime		= dat.victoryTime;
		victoryMiddle	= dat.victoryMiddle;
		victoryText		= dat.victoryText;
		eventGimmick	= dat.eventGimmick;
		limitBreak		= dat.limitBreak != null ? CloneObj.CloneObject<LimitBreak>(dat.limitBreak) : new LimitBreak();
		targetAI		= dat.targetAI;
		killedLog		= dat.killedLog != null ? CloneObj.CloneObject<List<KilledLog>>(dat.killedLog) : new List<KilledLog>() { };
		encounterRate	= dat.encounterRate;
		targetRound		= dat.targetRound;
	}

	// スキルデータ
	List<SkillDataSet> skilldat	{
		// Looked up from the global user data on each access instead of being stored with the
		// party.
		get	{ return gameDatas.Instance.userData.SkillData; }
	}

	/**
	 * MonsterPartyDataSetの設定
	 */
	public void	Set(MonsterPartyDataSet dat)
	{
		id		= dat.id;
		name	= dat.name;
		memo	= dat.memo;
		level	= dat.level;
		member	= dat.member != null ? CloneObj.CloneObject<List<Members>>(dat.member) : new List<Members>() { new Members(), new Members(), new Members(), new Members(), new Members(), new Members() };
		identifier	= dat.identifier != null ? CloneObj.CloneObject<List<Identifier>>(dat.identifier) : new List<Identifier>() { };
		bgm			= dat.bgm;
		bg			= dat.bg;
		timeCond	= dat.timeCond;
		escape		= dat.escape;
		state		= dat.state;
		victoryKilled	= dat.victoryKilled;
		victoryTime		= dat.victoryTime;
		victoryMiddle	= dat.victoryMiddle;
		victoryText		= dat.victoryText;
		eventGimmick	= dat.eventGimmick;
		limitBreak		= dat.limitBreak != null ? CloneObj.CloneObject<LimitBreak>(dat.limitBreak) : new LimitBreak();
		targetAI		= dat.targetAI;
		killedLog		= dat.killedLog != null ? CloneObj.CloneObject<List<KilledLog>>(dat.killedLog) : new List<KilledLog>() { };
		encounterRate	= dat.encounterRate;
		targetRound		= dat.targetRound;
	}

	/**
	 * 敵のAI(DE004)
	 */
	public void	SetBattleDE004(CommandInput ci)
	{
		// Yields null when attackNo is not below the group count or indexNo[0] is not below that
		// group's monster count, so the AI does nothing for a missing acting monster.
		MonsterDataSet wkDat = member.Count > ci.attackNo ? member[ci.attackNo].monsterData.Count > ci.indexNo[0] ? member[ci.attackNo].monsterData[ci.indexNo[0]] : null : null;
		if (wkDat != null) {
			List<int> wlst = wkDat.activeM.SelectAttack(1, 0);
			if (wlst.Count > 0) {
				// Category type 0 with the first skill id from the selection;
				// GetTargetRandomAllAlive then resolves the target from that skill's scope, and
				// the pattern becomes ACTION only when a skill was chosen.
				ci.category.type = 0;
				ci.category.id = wlst[0];
				GetTargetRandomAllAlive(ci);
				ci.pattern = (int)cmt.ACTION;
			}
		}
	}

	/**
	 * 敵のAI(DE005)
	 */
	public void	SetBattleDE005(CommandInput ci)
	{
		MonsterDataSet wkDat = member.Count > ci.attackNo ? member[ci.attackNo].monsterData.Count > ci.indexNo[0] ? member[ci.attackNo].monsterData[ci.indexNo[0]] : null : null;
		if (wkDat != null) {
			// Unlike DE004, the monster's current battle MP is passed into the selection.
			List<int> wlst = wkDat.activeM.SelectAttack(1, member[ci.attackNo].GetBattleMP(ci.indexNo[0]));
			if (wlst.Count > 0) {
				ci.category.type = 0;
				ci.category.id = wlst[0];
				GetTargetRandomAllAlive(ci);
				ci.pattern = (int)cmt.ACTION;
			}
			// Runs whenever the acting monster exists, even when no skill was chosen, and replaces
			// any target picked above with the acting monster itself.
			ci.targetNo = ci.attackNo;
			ci.indexNo[1] = ci.indexNo[0];
		}
	}

	/**
	 * 敵のAI(DE011)
	 */
	public void	SetBattleDE011(CommandInput ci, PlayerPartyDataSet pp)
	{
		SkillDataSet sdat = ci.GetSkill();
		if (sdat != null) {
			// Skill types 0 and 1 get a random valid enemy target; any other type lets the player
			// party pick a target from the skill's scope bits and marks the command as GUARD.
			switch (sdat.type) {
			case 0:
			case 1:
				GetTargetRandomAllAlive(ci);
				ci.pattern = (int)cmt.ACTION;
				break;
			default:
				ci.targetNo = pp.GetAIRnd(sdat.ChangeScopeDisp());
				ci.pattern = (int)cmt.GUARD;
				break;
			}
		}
	}

	/**
	 * リキャストターンの初期化
	 */
	public void	SetRecast()
	{
		// For each skill id in a monster's in-use list, finds that skill's position among its
		// active skills and starts its recast; FindIndex gives -1 when the id is not among them,
		// and that -1 is passed on unchanged.
		for (int ii = 0; ii < member.Count; ii++) {
			for (int jj = 0; jj < member[ii].monsterData.Count; jj++) {
				for (int kk = 0; kk < member[ii].GetUseSkill(jj).Count; kk++) {
					MonsterDataSet mdat = member[ii].monsterData[jj];
					List<int> wlst = member[ii].GetUseSkill(jj);
					mdat.activeM.SetRecast(mdat.activeM.skills.FindIndex(a => a.id == wlst[kk]));
				}
			}
		}
	}

	/**
	 * リキャストターンを1減らす
	 */
	public void	DecRecast()
	{
		for (int ii = 0; ii < member.Count; ii++) {
			for (int jj = 0; jj < member[ii].monsterData.Count; jj++) {
				// Ticks every monster in every group, reserves included.
				member[ii].monsterData[jj].activeM.DecRecast();
			}
		}
	}

	/**
	 * スキルデータの設定
	 */
	public void	InitSetSkillData()
	{
		for (int ii = 0; ii < member.Count; ii++) {
			for (int jj = 0; jj < member[ii].monsterData.Count; jj++) {
				for (int kk = 0; kk < member[ii].monsterData[jj].activeM.skills.Count; kk++) {
					// Overwrites each active skill with the global skill entry of the same id;
					// List.Find yields null when no entry matches, and that null is passed to Set.
					member[ii].monsterData[jj].activeM.skills[kk].Set(skilldat.Find(a => a.id == member[ii].monsterData[jj].activeM.skills[kk].id));
				}
			}
		}
	}

	/**
	 * 味方全敵選択の制限確認1
	 */
	public bool	CheckScope1()
	{
		bool swap = false;
		// True when any of the three front groups holds two or more monsters.
		if (member[0].monsterData.Count >= 2 || member[1].monsterData.Count >= 2 || member[2].monsterData.Count >= 2) {
			swap = true;
		}
		return swap;
	}

	/**
	 * 味方全敵選択の制限確認2
	 */
	public bool	CheckScope2()
	{
		bool swap = false;
		int wkcnt = 0;
		// Counts occupied front groups, where an id above -1 means occupied.
		if (member[0].id > -1) wkcnt++;
		if (member[1].id > -1) wkcnt++;
		if (member[2].id > -1) wkcnt++;
		if (wkcnt >= 2) {
			swap = true;
		}
		return swap;
	}

	/**
	 *	制限選択用 
	 */
	public int	GetScope()
	{
		// Bitmask: 1 when some front group has several monsters, 2 when at least two front groups
		// are occupied; for example, one group of three plus another occupied group gives 3.
		int wkret = 0;
		if (CheckScope1()) wkret += 1;
		if (CheckScope2()) wkret += 2;
		return wkret;
	}

	/**
	 *	アイテムGET
	 */
	public List<TBoxItem> GetItem(List<MonsterDataSet> msterdat)
	{
		int wkidx;
		MonsterDataSet wkMD;
		List<TBoxItem> wkret = new List<TBoxItem>();
		for (int ii = 0; ii < killedLog.Count; ii++) {
 			// A killed id counts only if the master list has that monster and at least one of its
 			// drops has a positive rating.
 			if ((wkMD = msterdat.Find(a => a.id == killedLog[ii].id)) != null && wkMD.itemDrops.Exists(a => a.rating > 0)) {
				// One drop entry is chosen per kill type, and every kill of that type rolls
				// against the same entry.
				wkidx = wkMD.GetItemIndex();
				// The entry starts at count 0 and is filled by the rolls below.
				wkret.Add(new TBoxItem(wkMD.itemDrops[wkidx].id, 0));
				for (int jj = 0; jj < killedLog[ii].count; jj++) {
					// Random.Range(0, 1000) gives 0–999, so rating is per mille: with rating 250
					// and 4 kills there are four 25% rolls, and each success adds the drop's
					// count.
					if (UnityEngine.Random.Range(0, 1000) < wkMD.itemDrops[wkidx].rating) {
						wkret[wkret.Count - 1].Add(wkMD.itemDrops[wkidx].count);
					}
				}
				// An entry with no successful roll is removed, so the result holds only items
				// actually gained.
				if (wkret[wkret.Count - 1].count == 0) {
					wkret.RemoveAt(wkret.Count - 1);
				}
			}
		}
		return wkret;
	}

	/**
	 * 使用中スキルの管理：追加
	 */
	public void	AddUseSkill(int no, int gno, int sid)
	{
		// Wrappers like this one take no as the group index and gno as the monster index within
		// it, and index member directly, so callers must pass a valid group.
		member[no].AddUseSkill(gno, sid);
	}

	/**
	 * 使用中スキルの管理：取得
	 */
	public List<int> GetUseSkill(int no, int gno)
	{
		return member[no].GetUseSkill(gno);
	}

	/**
	 * 使用中スキルの管理：削除（インデックス）
	 */
	public void RemoveAtUseSkill(int no, int gno, int idx)
	{
		member[no].RemoveAtUseSkill(gno, idx);
	}

	/**
	 * 使用中スキルの管理：削除（ID）
	 */
	public void RemoveIDUseSkill(int no, int gno, int sid)
	{
		member[no].RemoveIDUseSkill(gno, sid);
	}

	/**
	 * 使用中スキルの管理：全削除
	 */
	public void ClearUseSkill(int no, int gno)
	{
		member[no].ClearUseSkill(gno);
	}

	/**
	 * 使用中スキルの管理：全最大数分（念のため）削除
	 */
	public void ClearAllUseSkill()
	{
		// Only the front three groups are cleared; reserve groups keep their in-use lists.
		for (int ii = 0; ii < member.Count && ii < 3; ii++) {
			for (int jj = 0; jj < member[ii].monsterData.Count; jj++) {
				member[ii].ClearUseSkill(jj);
			}
		}
	}

	/**
	 * 使用中の思考パターンの管理：設定・新規追加が必要であれば-1を返却
	 */
	public int	SetUsePattern(int no, int gno, int typ)
	{
		return member[no].SetUsePattern(gno, typ);
	}

	/**
	 * 使用中の思考パターンの管理：取得
	 */
	public int	GetUsePattern(int no, int gno)
	{
		return member[no].GetUsePattern(gno);
	}

	/**
	 * フラグ確認
	 */
	public List<bool>	GetChkFlg(int no, int gno)
	{
		return member[no].GetChkFlg(gno);
	}

	/**
	 * HP割合判定
	 */
	public bool	CheckHPPer(int no, int gno)
	{
		// Logs on every call.
		Debug.Log("CheckHPPer()    no = " + no + "    gno = " + gno);
		return member[no].CheckHPPer(gno);
	}

	/**
	 * バフ確認
	 */
	public bool	CheckBuff(int no, int gno, string bid, int sb)
	{
		int wstrt, wlast;
		bool swap = false;
		// Bit 128 restricts the check to the single monster gno of group no.
		if ((sb & 128) > 0) {
			if (member[no].monsterData[gno].buff.FindBuff(bid)) {
				swap = true;
			}
		}
		else {
			// Otherwise bit 8 scans every group, bit 4 scans groups 0–2, and with neither only
			// group no is scanned; for example sb 4 with no 1 scans groups 0, 1 and 2, while sb 0
			// with no 1 scans group 1 alone.
			if ((sb & 8) > 0) {
				wlast = member.Count;
			}
			else if ((sb & 4) > 0) {
				wlast = 3;
			}
			else {
				wlast = no + 1;
			}
			// Start at 0 when bit 4 or 8 widens the range, otherwise start at the given group.
			wstrt = (sb & 12) == 0 ? no : 0;
			for (int ii = wstrt; ii < wlast; ii++) {
				// The scan stops at the first group index past the end of the list and at the
				// first monster found carrying bid.
				if (ii < member.Count) {
					for (int jj = 0; jj < member[ii].monsterData.Count; jj++) {
						if (member[ii].monsterData[jj].buff.FindBuff(bid)) {
							swap = true;
							break;
						}
					}
					if (swap) break;
				}
				else break;
			}
		}
		return swap;
	}

	/**
	 * バフ有無
	 */
	public bool	CheckBuff()
	{
		bool swap = false;
		// True if any monster in the front three groups has any buff; stops at the first hit.
		for (int ii = 0; ii < 3; ii++) {
			if (ii < member.Count) {
				for (int jj = 0; jj < member[ii].monsterData.Count; jj++) {
					if (member[ii].monsterData[jj].buff.CheckBuff()) {
						swap = true;
						break;
					}
				}
				if (swap) break;
			}
			else break;
		}
		return swap;
	}

	/**
	 * バフ有無グループ
	 */
	public List<bool> CheckBuffGroup()
	{
		// Always three flags, one per front group; groups beyond the list stay false.
		List<bool>	wret = new List<bool>() { false, false, false };
		for (int ii = 0; ii < 3; ii++) {
			if (ii < member.Count) {
				for (int jj = 0; jj < member[ii].monsterData.Count; jj++) {
					if (member[ii].monsterData[jj].buff.CheckBuff()) {
						wret[ii] = true;
						break;
					}
				}
			}
			else break;
		}
		return wret;
	}

	/**
	 * バフ未使用キャラ1体選択
	 */
	public int	SelectBuffOne(int gno)
	{
		// Picks at random among the monsters of group gno that have no buff; returns -1 when the
		// group index is out of range or every monster is buffed.
		List<int>	wret = new List<int>();
		int cidx = -1;
		if (gno < member.Count) {
			for (int ii = 0; ii < member[gno].monsterData.Count; ii++) {
				if (!member[gno].monsterData[ii].buff.CheckBuff()) wret.Add(ii);
			}
			if (wret.Count > 0) {
				cidx = wret[UnityEngine.Random.Range(0, wret.Count)];
			}
		}
		return cidx;
	}

	/**
	 * デバフ有無
	 */
	public bool	CheckDeBuff()
	{
		// Same scan as CheckBuff() but over debuffs.
		bool swap = false;
		for (int ii = 0; ii < 3; ii++) {
			if (ii < member.Count) {
				for (int jj = 0; jj < member[ii].monsterData.Count; jj++) {
					if (member[ii].monsterData[jj].debuff.CheckBuff()) {
						swap = true;
						break;
					}
				}
				if (swap) break;
			}
			else break;
		}
		return swap;
	}

	/**
	 * 耐戦モード判定
	 */
	public int	CheckRoundResult()
	{
		// Positive once the battle round passes targetRound, zero on it, negative before; round 5
		// with targetRound 3 gives 2.
		return gameDatas.Instance.userData.GameData.battleInfo.battleRound - targetRound;
	}

	/**
	 * 死亡確認
	 */
	public bool	CheckDeath(CommandInput ci)
	{
		// Returns true when the skill's chosen target still exists, judged by the scope bits
		// below; a missing skill gives false.
		SkillDataSet sdat = ci.GetSkill();
		bool swap = false;
		if (sdat != null) {
			int scopedisp = sdat.ChangeScopeDisp();
			// Any scope with bit 65536 set reports false.
			if ((scopedisp & 65536) == 0) {
				// Single-target scopes (bit 1 or 256) need the chosen index still within the
				// target group's monster list.
				if ((scopedisp & 1) > 0 || (scopedisp & 256) > 0) {
					swap = ci.indexNo[1] < member[ci.targetNo].monsterData.Count ? true : false;
				}
				else if ((scopedisp & 512) > 0) {
					// For bit 512: with bit 2 the target group must be non-empty, with bit 4 any
					// front group must have monsters, and otherwise any group at all.
					if ((scopedisp & 2) > 0) {
						swap = member[ci.targetNo].monsterData.Count > 0 ? true : false;
					}
					else if ((scopedisp & 4) > 0) {
						for (int ii = 0; ii < 3; ii++) {
							if (member[ii].monsterData.Count > 0) {
								swap = true;
								break;
							}
						}
					}
					else {
						for (int ii = 0; ii < member.Count; ii++) {
							if (member[ii].monsterData.Count > 0) {
								swap = true;
								break;
							}
						}
					}
				}
			}
		}
		return swap;
	}

	/**
	 * 死亡確認：全滅
	 */
	public bool	CheckDeath()
	{
		// True only when no group has an id above -1; an empty member list also gives true.
		bool swap = true;
		for (int ii = 0; ii < member.Count; ii++) {
			if (member[ii].id > -1) {
				swap = false;
			}
		}
		return swap;
	}

	/**
	 * バトル中生存確認
	 */
	public bool CheckBattleAlive(int no, int gno)
	{
		bool swap = false;
		// Short-circuit order keeps each lookup in range: group index first, then the battle-HP
		// list length, then HP above zero.
		if (no < member.Count && gno < member[no].CountBattleHP() && member[no].GetBattleHP(gno) > 0) {
			swap = true;
		}
		return swap;
	}

	/**
	 * 戦闘用スキルのセット：全員
	 */
	public void	SetBattleSkillAll()
	{
		// Covers at most six groups even if the list is longer.
		for (int ii = 0; ii < 6; ii++) {
			if (ii < member.Count) {
				SetBattleSkillGroup(ii);
			}
		}
	}

	/**
	 *	戦闘用スキルのセット：グループ
	 */
	public void	SetBattleSkillGroup(int no)
	{
		member[no].SetBattleSkillAll();
	}

	/**
	 *	残りHP・MPのセット：全員
	 */
	public void	SetBattleHPAll()
	{
		for (int ii = 0; ii < 6; ii++) {
			if (ii < member.Count) {
				SetBattleHPGroup(ii);
			}
		}
	}

	/**
	 *	残りHPのセット：グループ
	 */
	public void	SetBattleHPGroup(int no)
	{
		// The group's battle-HP list is cleared and refilled per monster in monsterData order,
		// with MP set at the same time.
		member[no].ClearBattleHP();
		for (int ii = 0; ii < member[no].monsterData.Count; ii++) {
			member[no].SetBattleHP(ii);
			member[no].SetBattleMP(ii);
			Debug.Log("SetBattleHP()          member[" + no + "].GetBattleMP(" + ii + ") = " + member[no].GetBattleMP(ii));
		}
	}

	/**
	 *	残りHPのセット：個体
	 */
	public bool	SetBattleHP(int no, int gno)
	{
		bool	swap = false;
		// Both the battle-HP count and the monster count must cover gno; the returned flag is the
		// MP setter's result, as the HP setter's value is overwritten, and the monster's use
		// pattern is reset.
		if (no < member.Count && gno < member[no].CountBattleHP() && gno < member[no].monsterData.Count) {
			swap = member[no].SetBattleHP(gno);
			swap = member[no].SetBattleMP(gno);
			member[no].ClearUsePattern(gno);
		}
		return swap;
	}

	/**
	 * バトル用ダメージ計算
	 */
	public bool SubBattle(int no, int gno, BtlDmgList bdl)
	{
		// Applies, in order, HP attack, HP recovery, MP attack and MP recovery, each only when its
		// check returns above zero; a null list skips straight to the liveness result.
		if (bdl != null) {
			if (bdl.CheckHPAT() > 0) {
				SubBattleHP(no, gno, bdl.hpAT.val);
			}
			if (bdl.CheckHPRE() > 0) {
				SubBattleHP(no, gno, bdl.hpRE.val);
			}
			if (bdl.CheckMPAT() > 0) {
				SubBattleMP(no, gno, bdl.mpAT.val);
			}
			if (bdl.CheckMPRE() > 0) {
				SubBattleMP(no, gno, bdl.mpRE.val);
			}
		}
		// True when the monster still has battle HP left after the changes.
		return member[no].GetBattleHP(gno) > 0 ? true : false;
	}

	/**
	 *	残りHPを指定量減らす
	 */
	public int	SubBattleHP(int no, int gno, int val)
	{
		return member[no].SubBattleHP(gno, val);
	}

	/**
	 *	残りMPを指定量減らす
	 */
	public int	SubBattleMP(int no, int gno, int val)
	{
		return member[no].SubBattleMP(gno, val);
	}
	/// <summary>
	/// Forwards to Members.SubMP, separate from SubBattleMP above.
	/// </summary>
	public int	SubMP(int no, int gno, int val)
	{
		return member[no].SubMP(gno, val);
	}

	/**
	 *	残りMPを指定量増やす
	 */
	public int	AddMP(int no, int gno, int val)
	{
		return member[no].AddMP(gno, val);
	}

	/**
	 * 指定したメンバと個体が存在するか確認する
	 */
	public bool	CheckNoGno(int no, int gno)
	{
		// Only upper bounds are checked; negative indexes are not screened here.
		return no < member.Count && gno < member[no].monsterData.Count ? true : false;
	}

	/**
	 * 指定した条件で攻撃対象を選択(自分)
	 */
	public bool	GetTargetHPMine(CommandInput ci, int hp, int sw)
	{
		// Reset first so a -1 afterwards means the condition failed.
		ci.indexNo[1] = -1;
		if (ci.indexNo[0] > -1 && CheckNoGno(ci.attackNo, ci.indexNo[0])) {
			// hp is a percentage threshold: 30 becomes 0.30. sw 1 compares battle HP fraction with
			// limit break applied, sw 0 compares the status HP fraction; the attacker targets
			// itself when at or below.
			if (sw == 1 && member[ci.attackNo].GetBattleHPPer(ci.indexNo[0], limitBreak.breakCounter) <= hp / 100f ||
			    sw == 0 && member[ci.attackNo].monsterData[ci.indexNo[0]].status.hp.Per() <= hp / 100f) {
				ci.targetNo = ci.attackNo;
				ci.indexNo[1] = ci.indexNo[0];
			}
		}
		return ci.indexNo[1] > -1 ? true : false;
	}

	/**
	 * 指定した条件で攻撃対象を選択(単体)
	 **/
	public bool	GetTargetHP(CommandInput ci, int hp, int sw, bool mine)
	{
		int wiret = -1;
		Debug.Log("attackNo = " + ci.attackNo + "    indexNo[0] = " + ci.indexNo[0]);
		// With mine set, only the attacker itself is considered; otherwise the attacker is tried
		// first and, failing that, the lowest-HP monster in group ci.targetNo if it is at or below
		// the threshold.
		if (mine) {
			GetTargetHPMine(ci, hp, sw);
		}
		else if (!GetTargetHPMine(ci, hp, sw)) {
			if ((wiret = GetTargetNo(ci.targetNo, sw)) > -1) {
				if (sw == 1 && member[ci.targetNo].GetBattleHPPer(wiret, limitBreak.breakCounter) <= hp / 100f ||
				    sw == 0 && member[ci.targetNo].monsterData[wiret].status.hp.Per() <= hp / 100f) {
					ci.indexNo[1] = wiret;
				}
			}
		}
		return ci.indexNo[1] > -1 ? true : false;
	}

	/// <summary>
	/// Like GetTargetHP, but when mine is false it goes straight to the lowest-HP monster of group
	/// ci.targetNo without trying the attacker first.
	/// </summary>
	public bool	GetTargetHP2(CommandInput ci, int hp, int sw, bool mine)
	{
		int wiret = -1;
		Debug.Log("attackNo = " + ci.attackNo + "    indexNo[0] = " + ci.indexNo[0]);
		if (mine) {
			GetTargetHPMine(ci, hp, sw);
		}
		else if ((wiret = GetTargetNo(ci.targetNo, sw)) > -1) {
			if (sw == 1 && member[ci.targetNo].GetBattleHPPer(wiret, limitBreak.breakCounter) <= hp / 100f ||
			    sw == 0 && member[ci.targetNo].monsterData[wiret].status.hp.Per() <= hp / 100f) {
				ci.indexNo[1] = wiret;
			}
		}
		return ci.indexNo[1] > -1 ? true : false;
	}

	/**
	 * 指定した条件で攻撃対象を選択(グループ中の最も値が高い者)
	 **/
	public bool	GetTargetGroupHPHigh(CommandInput ci, int hp, int sw)
	{
		// Over the front groups that have monsters, takes each group's highest-HP monster, keeps
		// it only if at or below the threshold, and across groups keeps the one with the largest
		// battle HP.
		int NoTmp = -1;
		ci.targetNo = -1;
		ci.indexNo[1] = -1;
		for (int ii = 0; ii < 3 && ii < member.Count; ii++) {
			if (CheckGroup(ii)) {
				if ((NoTmp = GetTargetNoHigh(ii, sw)) > -1) {
					if (sw == 1 && member[ii].GetBattleHPPer(NoTmp, limitBreak.breakCounter) <= hp / 100f ||
					    sw == 0 && member[ii].monsterData[NoTmp].status.hp.Per() <= hp / 100f) {
						// The first qualifying candidate is taken outright; later ones replace it
						// only with strictly more battle HP, so ties keep the earlier group.
						if (ci.indexNo[1] == -1 || (ci.indexNo[1] > -1 && member[ci.targetNo].GetBattleHP(ci.indexNo[1]) < member[ii].GetBattleHP(NoTmp))) {
							ci.targetNo = ii;
							ci.indexNo[1] = NoTmp;
						}
					}
				}
			}
		}
		return ci.indexNo[1] > -1 ? true : false;
	}

	/**
	 * 指定した条件で攻撃対象を選択(グループ中の最も値が低い者)
	 **/
	public bool	GetTargetGroupHP(CommandInput ci, int hp, int sw)
	{
		// Mirror of GetTargetGroupHPHigh: each group's lowest-HP monster, and across groups the
		// one with the smallest battle HP.
		int NoTmp = -1;
		ci.targetNo = -1;
		ci.indexNo[1] = -1;
		for (int ii = 0; ii < 3 && ii < member.Count; ii++) {
			if (CheckGroup(ii)) {
				if ((NoTmp = GetTargetNo(ii, sw)) > -1) {
					if (sw == 1 && member[ii].GetBattleHPPer(NoTmp, limitBreak.breakCounter) <= hp / 100f ||
					    sw == 0 && member[ii].monsterData[NoTmp].status.hp.Per() <= hp / 100f) {
						if (ci.indexNo[1] == -1 || (ci.indexNo[1] > -1 && member[ci.targetNo].GetBattleHP(ci.indexNo[1]) > member[ii].GetBattleHP(NoTmp))) {
							ci.targetNo = ii;
							ci.indexNo[1] = NoTmp;
						}
					}
				}
			}
		}
		return ci.indexNo[1] > -1 ? true : false;
	}

	//	回復不要値後回し
	public List<int>	GetTargetGroupHPList(int hp, int sw, int siz)
	{
		float wkrto;
		// Fifteen slots laid out as group × 5 + monster, so this assumes at most five monsters in
		// each of the three front groups; -1 marks a monster that is not eligible.
		List<float>	wret = new List<float>() { -1f, -1f, -1f, -1f, -1f, -1f, -1f, -1f, -1f, -1f, -1f, -1f, -1f, -1f, -1f };
		for (int ii = 0; ii < 3 && ii < member.Count; ii++) {
			if (CheckGroup(ii)) {
				for (int jj = 0; jj < member[ii].monsterData.Count; jj++) {
					if (sw == 1 && (wkrto = member[ii].GetBattleHPPer(jj, limitBreak.breakCounter)) <= hp / 100f ||
					    sw == 0 && (wkrto = member[ii].monsterData[jj].status.hp.Per()) <= hp / 100f) {
						wret[ii * 5 + jj] = wkrto;
					}
				}
			}
		}
		// Example with siz 2: ratios 0.4 and 0.2 in group 0 and 0.3 in group 1 fill slots 0, 1 and
		// 5, rank to 2, 0 and 1, and slot 0 is then dropped to -1.
		return SetNoFloatList(wret, siz);
	}

	//	値の小さい順に順位を付け、指定数以上の順位は-1とする
	public List<int>	SetNoFloatList(List<float> tno, int siz)
	{
		// Output has fifteen slots, so tno may not be longer than fifteen; -1 in tno means the
		// slot is skipped.
		List<int>	wret = new List<int>() { -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1 };
		List<int>	wchk = new List<int>();
		bool flg;
		// Insertion sort: wchk holds slot indexes in ascending value order, and each pass rewrites
		// the rank of every slot already placed.
		for (int ii = 0; ii < tno.Count; ii++) {
			if (tno[ii] != -1) {
				flg = false;
				if (wchk.Count > 0) {
					for (int jj = 0; jj < wchk.Count; jj++) {
						if (!flg) {
							// Strict less-than keeps an equal value after those already placed, so
							// ties rank in slot order.
							if (tno[ii] < tno[wchk[jj]]) {
								wret[ii] = jj;
								wchk.Insert(jj, ii);
								flg = true;
							}
							else {
								wret[wchk[jj]] = jj;
							}
						}
						else {
							wret[wchk[jj]] = jj;
						}
					}
					if (!flg) {
						wret[ii] = wchk.Count;
						wchk.Add(ii);
					}
				}
				else {
					wchk.Add(ii);
					wret[ii] = 0;
				}
			}
		}
		for (int ii = 0; ii < tno.Count; ii++) {
			// Ranks at or beyond siz are dropped to -1, keeping only the siz smallest values.
			if (wret[ii] >= siz) {
				wret[ii] = -1;
			}
		}
		return wret;
	}

	//	-1以外の数を返す
	public int	CountNoList(List<int> sno)
	{
		int wret = 0;
		for (int ii = 0; ii < sno.Count; ii++) {
			if (sno[ii] > -1) wret++;
		}
		return wret;
	}

	/**
	 * 指定した条件で攻撃対象を選択
	 **/
	public bool	GetTarget(CommandInput ci, int sw)
	{
		int NoTmp = 0;
		SkillDataSet sDat = ci.GetSkill();
		if (sDat != null) {
			int scopedisp = sDat.ChangeScopeDisp();
			// Scope bits are tested in this order, so bit 128 wins over all others: a skill with
			// both 128 and 1 targets its user.
			bool fg = (scopedisp & 4096) == 0 ? false : true;
			if ((scopedisp & 128) > 0) {
				ci.targetNo = ci.attackNo;
				ci.indexNo[1] = ci.indexNo[0];
			}
			else if ((scopedisp & 768) == 0 && (scopedisp & 1) > 0) {
				if ((NoTmp = GetTargetNo(ci.targetNo, sw)) != -1) {
					ci.indexNo[1] = NoTmp;
				}
				else {
					ci.targetNo = -1;
					ci.indexNo[1] = -1;
				}
			}
			else if ((scopedisp & 2) > 0) {
				if ((scopedisp & 256) > 0) {
					if ((NoTmp = GetTargetNo(ci.targetNo, sw)) != -1) {
						ci.indexNo[1] = NoTmp;
					}
					else {
						ci.targetNo = -1;
						ci.indexNo[1] = -1;
					}
				}
			}
			else if ((scopedisp & 4) > 0) {
				// Bit 4 with 256 picks among the front three groups the one with the lowest
				// average target point, then its lowest-HP monster.
				if ((scopedisp & 256) > 0) {
					if ((NoTmp = GetTargetGroup(0)) != -1) {
						ci.targetNo = NoTmp;
						ci.indexNo[1] = GetTargetNo(NoTmp, sw);
					}
					else {
						ci.targetNo = -1;
						ci.indexNo[1] = -1;
					}
				}
			}
			else if ((scopedisp & 256) > 0) {
				// Bit 256 alone picks the group the same way but among up to six groups.
				if ((NoTmp = GetTargetGroup(1)) != -1) {
					ci.targetNo = NoTmp;
					ci.indexNo[1] = GetTargetNo(NoTmp, sw);
				}
				else {
					ci.targetNo = -1;
					ci.indexNo[1] = -1;
				}
			}
		}
		// If no branch applied, ci keeps its previous values and the result reflects them.
		return ci.targetNo == -1 && ci.indexNo[1] == -1 ? false : true;
	}

	/**
	 *	対象をHP優先で選ぶ
	 */
	public bool GetTargetNoHP(CommandInput ci, int per)
	{
		SkillDataSet sdat = ci.GetSkill();
		int scopedisp;
		bool	success = false;
		if (sdat != null) {
			scopedisp = sdat.ChangeScopeDisp();
			// Targeting is kept inside the attacker's own party, so the target group starts as the
			// attacker's group.
			ci.targetNo = ci.attackNo;	//パーティグループが無く、パーティー内に限定する
			// Self scope checks only the user; single scope looks for the lowest-HP ally at or
			// below per percent; group scope does the same across the front groups; all-target
			// scopes need no choice. Every check uses status HP (sw 0).
			if ((scopedisp & 128) > 0) {
				success = GetTargetHP2(ci, per, 0, true);
			}
			else if ((scopedisp & 1) > 0) {
				success = GetTargetHP2(ci, per, 0, false);
			}
			else if ((scopedisp & 2) > 0) {
				success = GetTargetGroupHP(ci, per, 0);
			}
			else if ((scopedisp & 4) > 0 || (scopedisp & 8) > 0) {
				success = true;
			}
		}
		return success;
	}

	/**
	 *	対象対象を選ぶ(バフ系)
	 */
	public bool GetTargetNoBuff(CommandInput ci)
	{
		SkillDataSet sdat = ci.GetSkill();
		int scopedisp;
		bool	success = false;
		int myid;
		if (sdat != null) {
			scopedisp = sdat.ChangeScopeDisp();
			ci.targetNo = ci.attackNo;	//パーティグループが無く、パーティー内に限定する
			// Self scope needs the user to exist; single scope takes the highest-HP ally in the
			// own group; group scope the highest across front groups with a 100 percent threshold,
			// so any monster up to full HP qualifies.
			if ((scopedisp & 128) > 0) {
				if (CheckNoGno(ci.attackNo, ci.indexNo[0])) {
					ci.indexNo[1] = ci.indexNo[0];
					success = true;
				}
				else {
					success = false;
				}
			}
			else if ((scopedisp & 1) > 0) {
				myid = GetTargetNoHigh(ci.targetNo, 0);
				ci.indexNo[1] = myid;
				success = myid > -1 ? true : false;
			}
			else if ((scopedisp & 2) > 0) {
				success = GetTargetGroupHPHigh(ci, 100, 0);
			}
			else if ((scopedisp & 4) > 0 || (scopedisp & 8) > 0) {
				success = true;
			}
		}
		return success;
	}

	/**
	 * 攻撃対象を取り出す：指定したメンバのターゲットとして使用可能な中で最も値が高い者
	 **/
	public int GetTargetNoHigh(int gno, int sw)
	{
		int i;
		int wkhp = 0;
		int wkhp2;
		int ret = -1;
		// Starts from 0 with strict greater-than, so monsters at 0 HP or below are never chosen
		// and ties keep the earlier index; -1 when none qualifies.
		for (i = 0; i < member[gno].monsterData.Count; i++) {
			switch (sw) {
			case 1:
				wkhp2 = member[gno].GetBattleHP(i);
				break;
			default:
				// For sw other than 1, the status is recomputed with the limit break before
				// current HP is read.
				member[gno].monsterData[i].SetAllStatus(limitBreak.breakCounter);
				wkhp2 = member[gno].monsterData[i].status.hp.now;
				break;
			}
			if (wkhp < wkhp2) {
				wkhp = wkhp2;
				ret = i;
			}
		}
		return	ret;
	}

	/**
	 * ターゲットを指定したグループの中から指定した条件に沿う者をランダムに選択する：対象区分で使い分け：柔軟性は皆無
	 */
	public bool GetTargetRandomAllAlive(CommandInput ci)
	{
		SkillDataSet sdat = ci.GetSkill();
		int scopedisp;
		bool	fg;
		bool success = false;
		if (sdat != null) {
			scopedisp = sdat.ChangeScopeDisp();
			// Bit 4096 lets dead monsters stay or be chosen as targets.
			fg = (scopedisp & 4096) == 0 ? false : true;		// 対象選択数0を全体選択と認識させる
			// Single scope: a live current target is kept; a dead one is cleared to -1 unless bit
			// 4096 is set, and in both dead cases the result is false. This branch reads the
			// existing indexNo[1], so it must already hold a valid index.
			if ((scopedisp & 1) > 0 && (scopedisp & 768) == 0)	{
				if (member[ci.targetNo].GetBattleHP(ci.indexNo[1]) <= 0) {
					if (!fg) {
						ci.targetNo = -1;
						ci.indexNo[1] = -1;
					}
				}
				else {
					success = true;
				}
			}
			else if ((scopedisp & 2) > 0) {
				// Bit 2 with 256 picks randomly inside the current target group; bit 2 alone, or
				// bit 4 with 256, picks across the front groups; bit 256 alone picks across all
				// groups.
				if ((scopedisp & 256) > 0) {
					success = SelectOneGroupIndex(ci, fg);
				}
				else {
					success = SelectOneGroup(ci, fg);
				}
			}
			else if ((scopedisp & 4) > 0) {
				if ((scopedisp & 256) > 0) {
					success = SelectOneGroup(ci, fg);
				}
			}
			else if ((scopedisp & 256) > 0) {
				success = SelectOneAll(ci, fg);
			}
		}
		return success;
	}

	/**
	 * 指定したグループの対象候補のインデックス一覧
	 */
	public List<int> GetTargetRandomGroupIndex(int no, bool overkill)
	{
		List<int>	wret = new List<int>();
		for (int ii = 0; ii < member[no].monsterData.Count; ii++) {
			// With overkill every index is a candidate; otherwise only those with battle HP above
			// zero.
			if (overkill) {
				wret.Add(ii);
			}
			else if (member[no].GetBattleHP(ii) > 0) {
				wret.Add(ii);
			}
		}
		return wret;
	}

	/**
	 * 指定グループ内から1体をランダムに選択
	 */
	public bool	SelectOneGroupIndex(CommandInput ci, bool overkill)
	{
		List<int> wret = new List<int>();
		List<int> wlst = new List<int>();
		bool retb = false;
		wlst = GetTargetRandomGroupIndex(ci.targetNo, overkill);
		for (int ii = 0; ii < wlst.Count; ii++) {
			wret.Add(wlst[ii]);
		}
		if (wret.Count > 0) {
			// Random.Range with int bounds excludes the upper bound, so this picks 0 to Count−1.
			ci.indexNo[1] = wret[UnityEngine.Random.Range(0, wret.Count)];
			retb = true;
		}
		else {
			ci.targetNo = -1;
			ci.indexNo[1] = -1;
		}
		return retb;
	}

	/**
	 * 前列グループ内から1体をランダムに選択
	 */
	public bool	SelectOneGroup(CommandInput ci, bool overkill)
	{
		List<int> wgrp = new List<int>();
		List<int> widx = new List<int>();
		List<int> wlst = new List<int>();
		int cno = -1;
		bool retb = false;
		// Each candidate monster becomes one (group, index) pair, so all are equally likely
		// regardless of group size: two live monsters in group 0 and one in group 1 give each a 1
		// in 3 chance. Groups 0–2 are indexed directly.
		for (int ii = 0; ii < 3; ii++) {
			wlst = GetTargetRandomGroupIndex(ii, overkill);
			for (int jj = 0; jj < wlst.Count; jj++) {
				wgrp.Add(ii);
				widx.Add(wlst[jj]);
			}
		}
		if (wgrp.Count > 0) {
			cno = UnityEngine.Random.Range(0, wgrp.Count);
			ci.targetNo = wgrp[cno];
			ci.indexNo[1] = widx[cno];
			retb = true;
		}
		else {
			ci.targetNo = -1;
			ci.indexNo[1] = -1;
		}
		return retb;
	}

	/**
	 * 全グループ内から1体をランダムに選択
	 */
	public bool	SelectOneAll(CommandInput ci, bool overkill)
	{
		List<int> wgrp = new List<int>();
		List<int> widx = new List<int>();
		List<int> wlst = new List<int>();
		int cno = -1;
		bool retb = false;
		// Same flattening as SelectOneGroup, over every group including reserves.
		for (int ii = 0; ii < member.Count; ii++) {
			wlst = GetTargetRandomGroupIndex(ii, overkill);
			for (int jj = 0; jj < wlst.Count; jj++) {
				wgrp.Add(ii);
				widx.Add(wlst[jj]);
			}
		}
		if (wgrp.Count > 0) {
			cno = UnityEngine.Random.Range(0, wgrp.Count);
			ci.targetNo = wgrp[cno];
			ci.indexNo[1] = widx[cno];
			retb = true;
		}
		else {
			ci.targetNo = -1;
			ci.indexNo[1] = -1;
		}
		return retb;
	}

	/**
	 * 攻撃対象を取り出す：指定したメンバのターゲットとして使用可能な中で最も値が低い者
	 **/
	public int	GetTargetNo(int gno, int sw)
	{
		int i;
		// Starts at int.MaxValue and requires HP above zero, so only living monsters qualify; ties
		// keep the earlier index and -1 means none.
		int wkhp = int.MaxValue;
		int wkhp2;
		int ret = -1;
		Debug.Log("**********  GetTargetNo");
		for (i = 0; i < member[gno].monsterData.Count; i++) {
			switch (sw) {
			case 1:
				wkhp2 = member[gno].GetBattleHP(i);
				break;
			default:
				member[gno].monsterData[i].SetAllStatus(limitBreak.breakCounter);
				wkhp2 = member[gno].monsterData[i].status.hp.now;
				break;
			}
			Debug.Log("wkhp = " + wkhp + "    wkhp2 = " + wkhp2);
			if (wkhp2 > 0 && wkhp > wkhp2) {
				wkhp = wkhp2;
				ret = i;
				Debug.Log("入れ替え　　wkhp2 = " + wkhp2 + "    ret = " + ret);
			}
		}
		Debug.Log("ret = " + ret);
		return	ret;
	}

	/**
	 * ターゲット攻撃対象グループを取り出す：攻撃対象HP小さい方を選択
	 */
	public int	GetTargetGroup(int scp)
	{
		List<float>	wkhp = new List<float>() { };
		List<int>	keys = new List<int>() { };
		int	wkest = -1;
		float wkpnt = float.MaxValue;
		// scp 1 considers up to six groups, anything else up to three.
		int wkint = scp == 1 ? member.Count < 6 ? member.Count : 6 : member.Count < 3 ? member.Count : 3;
		for (int ii = 0; ii < wkint; ii++) {
			wkhp.Add(GetTargetGroupPoint(ii));
			keys.Add(ii);
		}
		for (int ii = 0; ii < wkhp.Count; ii++) {
			// Groups scoring -1 are skipped; averages of -1, 12.5 and 8 give group 2.
			if (wkhp[ii] == -1) continue;
			if (wkpnt > wkhp[ii]) {
				wkest = keys[ii];
				wkpnt = wkhp[ii];
			}
		}
		return wkest;
	}

	/**
	 * ターゲットをポイント制で調私その平均値を取る
	 */
	public float GetTargetGroupPoint(int gno)
	{
		int wkint = 0;
		for (int ii = 0; ii < member[gno].monsterData.Count; ii++) {
			member[gno].monsterData[ii].SetAllStatus(limitBreak.breakCounter);
			wkint += member[gno].monsterData[ii].GetTargetPoint();
		}
		// Average target point over the group's monsters after a status refresh; a sum of zero or
		// less, including an empty group, gives -1, which also avoids dividing by zero.
		return wkint > 0 ? (float)wkint / member[gno].monsterData.Count : -1f;
	}

	/**
	 * 「戦場記録」用：人数取得//ParameterWindow.cs
	 */
	public int	GetAllCount()
	{
		// Counts monsters only in occupied front groups.
		int retc = 0;
		for (int ii = 0; ii < 3; ii++) {
			if (CheckGroup(ii)) {
				retc += member[ii].monsterData.Count;
			}
		}
		return retc;
	}

	/**
	 * 「戦場記録」用：討伐総数//ParameterWindow.cs
	 */
	public void AddKilled(int d, int val)
	{
		int ii; 
		for (ii = 0; ii < killedLog.Count; ii++) {
			if (killedLog[ii].Comp(d)) {
				killedLog[ii].Add(val);
				break;
			}
		}
		// ii reaches Count only when no entry matched, in which case a new entry is appended for
		// this id.
		if (ii >= killedLog.Count) {
			killedLog.Add(new KilledLog(d, val));
		}
	}

	/**
	 * 同じ名前&固有判別子を持つメンバのデータにて討伐を超えていないかどうか
	 */
	public bool CheckIdentifierEnd(int memno)
	{
		int wkidx;
		bool swap = false;
		// False when no identifier has been recorded for the group's id yet.
		if ((wkidx = identifier.FindIndex(a => a.id == member[memno].id)) > -1) {
			swap = identifier[wkidx].CheckCountEnd();
		}
		return swap;
	}

	/**
	 * 同じ名前&固有判別子を持つメンバの固有判別子確認と追記
	 */
	public void CheckIdentifier(int memno, int monno)
	{
		int wkidx;
		// An existing entry is incremented and its new count stamped on monster monno; the first
		// sighting of an id creates an entry and stamps monster 0 with 1.
		if ((wkidx = identifier.FindIndex(a => a.id == member[memno].id)) > -1) {
			identifier[wkidx].Inc();
			member[memno].SetIdentifier(monno, identifier[wkidx].count);
		}
		else {
			identifier.Add(new Identifier(member[memno].id));
			member[memno].SetIdentifier(0, 1);
		}
	}

	/**
	 * 固有判別子初期化
	 */
	public void	InitIdentifier()
	{
		// Cleared first, then every monster is numbered in group then list order, so the numbering
		// follows the list and groups sharing an id share one counter.
		identifier.Clear();
		for (int ii = 0; ii < member.Count; ii++) {
			for (int jj = 0; jj < member[ii].monsterData.Count; jj++) {
				CheckIdentifier(ii, jj);
			}
		}
	}

	/**
	 * 固有モンスターの補充
	 */
	public int	AddMonster(int addid, int val, List<MonsterDataSet> msterdat)
	{
		int ii = 0;
		int jj;
		bool swap = false;
		int wkmon = -1;
		// ii is not reset between groups, so additions carry over: with val 3, a matching group
		// that takes one monster leaves two for the next match or for AddMember.
		for (jj = 0; jj < member.Count; jj++) {
			if (addid == member[jj].id) {	// ユニーク追加
				// Reaching the identifier limit stops everything, including the AddMember
				// fallback.
				if (swap = CheckIdentifierEnd(jj)) {
					break;
				}
				for (; ii < val; ii++) {
					if (member[jj].AddMonster(level, msterdat, limitBreak.breakCounter)) {
						CheckIdentifier(jj, member[jj].monsterData.Count - 1);
					}
					else {
						break;
					}
				}
				// The group index is returned only when it finished the whole request; otherwise
				// the remainder goes to free groups.
				if (ii >= val) {
					wkmon = jj;
					break;
				}
			}
		}
		if (ii < val && !swap) {
			wkmon = AddMember(addid, val - ii, msterdat);
		}
		return wkmon;
	}

	/**
	 * メンバの追加と固有モンスターの補充
	 */
	public	int	AddMember(int addid, int val, List<MonsterDataSet> msterdat)
	{
		int ii = 0;
		int jj;
		int wkmon = -1;
		bool swap = false;
		// Each round takes the first free group, names it from the master list and fills it until
		// AddMonster refuses or the identifier limit is reached; the returned index is the last
		// group that received a monster, or -1.
		while (ii < val && !swap) {
			if ((jj = NewMember()) != -1) {
				for (; ii < val; ii++) {
					if (swap = CheckIdentifierEnd(jj)) {
						break;
					}
					member[jj].id = addid;
					// msterdat is indexed by addid, so the master list position must equal the
					// monster id.
					member[jj].name = msterdat[addid].name;
					member[jj].unique = msterdat[addid].type;
					if (member[jj].AddMonster(level, msterdat, limitBreak.breakCounter)) {
						CheckIdentifier(jj, member[jj].monsterData.Count - 1);
						wkmon = jj;
					}
					else {
						break;
					}
				}
			}
			else {
				break;
			}
		}
		return wkmon;
	}

	/**
	 * 未使用メンバの番号を返す
	 */
	public int NewMember()
	{
		int ii;
		int wkest = -1;
		for (ii = 0; ii < member.Count; ii++) {
			// A group with id -1 counts as unused.
			if (member[ii].id == -1) {
				wkest = ii;
				break;
			}
		}
		return wkest;
	}

	/**
	 * 最初に見つけた控えの番号を返す
	 */
	public int CheckBackyard()
	{
		int ii;
		int wkest = -1;
		// Reserves start at index 3; returns the first one that has monsters, or -1.
		for (ii = 3; ii < member.Count; ii++) {
			if (member[ii].CheckMonster()) {
				wkest = ii;
				break;
			}
		}
		return wkest;
	}

	/**
	 * 使用中のメンバを返す
	 */
	public int CheckMemberCount()
	{
		int ii;
		int wkcnt = 0;
		for (ii = 0; ii < member.Count; ii++) {
			if (member[ii].CheckMonster()) wkcnt++;
		}
		return wkcnt;
	}

	/**
	 * 使用中のモンスターを返す
	 */
	public int CheckMonsterCount()
	{
		int ii;
		int wkcnt = 0;
		for (ii = 0; ii < member.Count; ii++) {
			// Includes reserve groups.
			wkcnt += member[ii].monsterData.Count;
		}
		return wkcnt;
	}

	/**
	 * 指定メンバーにモンスターがいるかどうか
	 */
	public bool	CheckGroup(int no)
	{
		// Out-of-range group numbers report false instead of throwing.
		return no < member.Count ? member[no].CheckMonster() : false;
	}

	/**
	 * 指定メンバーの交代・作戦行動の選択
	 */
	public void RepMember(int grp)
	{
		int wkest;
		if ((wkest = CheckBackyard()) != -1) {
			// The first reserve is copied into the emptied slot and then cleared; with no reserve
			// the slot is cleared.
			member[grp].Set(member[wkest]);
			member[wkest].Clear();
		}
		else {
			member[grp].Clear();
		}
	}

	/**
	 * 指定メンバー・モンスターを削除
	 * @return	0:var 1:スワップ 2:全滅
	 */
	public int	DelMonster(int grp, int no)
	{
		int retc = 0;
		if (grp < member.Count && no < member[grp].monsterData.Count) {
			// The kill is logged before removal so GetItem sees it.
			AddKilled(member[grp].monsterData[no].id, 1);
			// A true result from the group's DelMonster triggers the reserve swap and return code
			// 1.
			if (member[grp].DelMonster(no)) {
				RepMember(grp);
				retc = 1;
			}
		}
		// Return 2 overrides the others whenever no group has monsters left.
		return CheckMemberCount() == 0 ? 2 : retc;
	}

	/**
	 * 指定メンバー・モンスターを削除
	 * @return	0:var 1:スワップ 2:全滅
	 */
	public int	DelMonster(int grp, List<bool> delflg)
	{
		int retc = 0;
		// Walks from the last monster down so deletions do not shift indexes not yet checked;
		// flags beyond the monster count are ignored.
		for (int jj = member[grp].monsterData.Count - 1; jj >= 0; jj--) {
			if (jj < delflg.Count && delflg[jj]) {
				AddKilled(member[grp].monsterData[jj].id, 1);
				if (member[grp].DelMonster(jj)) {
					RepMember(grp);
					retc = 1;
				}
			}
		}
		return CheckMemberCount() == 0 ? 2 : retc;
	}

	/**
	 * 初期化
	 */
	public void Init(List<MonsterDataSet> msterdat) {
		// Every group is generated at the party's level before identifiers are numbered, since
		// InitIdentifier reads the generated monster lists.
		foreach (var item in member) {
			item.Generate(level, msterdat, limitBreak.breakCounter);
		}
		InitIdentifier();
		Debug.Log("MonsterPartyDataSet Init()");
	}

}
