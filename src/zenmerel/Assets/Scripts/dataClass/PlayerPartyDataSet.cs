/*
 * Keeps the player's party as 21 slots of character numbers that index the user's CharaData list.
 * Slots 0 to 5 are the formation, slots 6 and up are the reserve, and -1 means empty. In battle,
 * SetBattleHPAll first copies each formation member's current HP into battleHP, then SubBattle
 * subtracts damage from that copy. The target pickers choose among the six formation slots either
 * by that copy or by each character's own Death flag. The DE004, DE005 and DE011 handlers rewrite
 * a CommandInput so that an afflicted character strikes its own side or itself.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class PlayerPartyDataSet
{
	public List<int>	member;		// キャラ番号　0～5:編成 6～:控え -1:なし
	public LimitBreak	limitBreak;	// リミットブレイク
	List<int>			battleHP;	// 戦闘中のHP（行動ごとに記録）

	public	PlayerPartyDataSet()
	{
		member		= new List<int>();
		// SetMember's reserve search starts at index 6, so the list needs more than six slots for
		// it to find room.
		for (int ii = 0; ii < 21; ii++) {
			member.Add(-1);
		}
		limitBreak	= new LimitBreak();
		battleHP	= new List<int>();
	}

	// キャラデータ
	List<CharaDataSet> charadat	{
		get	{ return gameDatas.Instance.userData.CharaData; }
	}

	/**
	 * 位置にキャラを置く：元の場所とは入れ替え、外れたキャラは控えへ
	 */
	public void	SetMember(int no, int chara)
	{
		int old = member[no];
		// If the incoming character already has a slot, the two slots swap. For example, with
		// [4,7,...], SetMember(0,7) gives [7,4,...]. Otherwise the displaced character moves to
		// the first empty reserve slot, and when no reserve slot is free, that character leaves
		// the list.
		int wkidx = chara != -1 ? member.IndexOf(chara) : -1;
		if (wkidx != -1) {
			member[wkidx] = old;
		} else if (old != -1) {
			int empty = member.FindIndex(6, a => a == -1);
			if (empty != -1) {
				member[empty] = old;
			}
		}
		member[no] = chara;
	}

	/**
	 * 位置の入れ替え
	 */
	public void	ChangeMember(int no1, int no2)
	{
		int wk = member[no1];
		member[no1] = member[no2];
		member[no2] = wk;
	}

	/**
	 * 生きている編成メンバーから一人
	 */
	public int	GetAIRnd(int scp)
	{
		List<int> wklst = new List<int>();
		for (int ii = 0; ii < 6; ii++) {
			CharaDataSet cd = GetChara(ii);
			if (cd != null && !cd.Death) {
				wklst.Add(ii);
			}
		}
		return wklst.Count > 0 ? wklst[UnityEngine.Random.Range(0, wklst.Count)] : -1;
	}

	/**
	 * 位置のキャラ
	 */
	public CharaDataSet	GetChara(int no)
	{
		// An out-of-range or empty slot gives null; otherwise the slot's value indexes CharaData.
		return no >= 0 && no < member.Count && member[no] != -1 ? charadat[member[no]] : null;
	}

	/**
	 * 残りHPの記録：全員
	 */
	public void	SetBattleHPAll()
	{
		// This must run before SetBattleHP, SubBattle or CheckBattleAlive do anything useful,
		// since those read or write battleHP by slot and the list starts out empty.
		battleHP = new List<int>();
		for (int ii = 0; ii < 6; ii++) {
			battleHP.Add(0);
			SetBattleHP(ii);
		}
	}

	/**
	 * 残りHPの記録：個人
	 */
	public void	SetBattleHP(int no)
	{
		CharaDataSet cd = GetChara(no);
		battleHP[no] = cd != null ? cd.status.hp.now : 0;
	}

	/**
	 * バトル中生存確認
	 */
	public bool	CheckBattleAlive(int no)
	{
		return no >= 0 && no < battleHP.Count && battleHP[no] > 0;
	}

	/**
	 * バトル用ダメージ計算：生きていればtrue
	 */
	public bool	SubBattle(int no, BtlDmgList bdl)
	{
		if (bdl != null) {
			// Both damage parts are subtracted and the result stops at 0. For example, HP 50
			// taking 30 and 25 ends at 0 and returns false.
			battleHP[no] -= bdl.hpAT.val + bdl.hpRE.val;
			battleHP[no] = battleHP[no] < 0 ? 0 : battleHP[no];
		}
		return battleHP[no] > 0;
	}

	/**
	 * MPを減らす
	 */
	public int	SubMP(int no, int val)
	{
		// The slot must hold a character, because GetChara gives null for an empty one.
		return GetChara(no).SubMP(val);
	}

	/**
	 * 全滅確認
	 */
	public bool	CheckDeath()
	{
		// Returns true when no formation slot holds a living character, which includes a formation
		// with no one in it.
		bool swap = true;
		for (int ii = 0; ii < 6; ii++) {
			CharaDataSet cd = GetChara(ii);
			if (cd != null && !cd.Death) {
				swap = false;
			}
		}
		return swap;
	}

	/**
	 * 目標が生きているか（単体・個別は目標、それ以外は誰か）
	 */
	public bool	CheckDeath(CommandInput ci)
	{
		SkillDataSet sdat = ci.GetSkill();
		// When the skill's scope shares any bit with 257, only the chosen target's recorded HP
		// counts. Otherwise the check passes if anyone is alive in the battle copy.
		if (sdat != null && (sdat.ChangeScopeDisp() & 257) > 0) {
			return CheckBattleAlive(ci.targetNo);
		}
		return GetAITarget(ci, 0, 1) > -1;
	}

	/**
	 * 倒れた者も含めて一人（オーバーキル）
	 */
	public int	GetAIRnd2(int scp)
	{
		List<int> wklst = new List<int>();
		for (int ii = 0; ii < 6; ii++) {
			if (GetChara(ii) != null) {
				wklst.Add(ii);
			}
		}
		return wklst.Count > 0 ? wklst[UnityEngine.Random.Range(0, wklst.Count)] : -1;
	}

	/**
	 * 目標の選択　sel 1:HPが低い 2:HP×防御が低い 他:ランダム　sw 1:戦闘中のHP
	 */
	public int	GetAITarget(CommandInput ci, int sel, int sw)
	{
		List<int> wklst = new List<int>();
		int wkest = -1;
		for (int ii = 0; ii < 6; ii++) {
			CharaDataSet cd = GetChara(ii);
			if (cd != null && (sw == 1 ? CheckBattleAlive(ii) : !cd.Death)) {
				wklst.Add(ii);
				// Candidates are filtered by the battle copy when sw is 1, and by the Death flag
				// otherwise. sel 1 compares current HP, and any other sel compares GetTargetPoint;
				// on a tie, the earlier slot is kept. For example, slots 0 and 2 with HP 40 and 25
				// give 2 under sel 1.
				if (wkest == -1 || (sel == 1 ? cd.status.hp.now < GetChara(wkest).status.hp.now : cd.GetTargetPoint() < GetChara(wkest).GetTargetPoint())) {
					wkest = ii;
				}
			}
		}
		// sel 1 or 2 returns the lowest candidate, or -1 if there is none. Any other sel picks a
		// random candidate.
		return sel == 1 || sel == 2 ? wkest : wklst.Count > 0 ? wklst[UnityEngine.Random.Range(0, wklst.Count)] : -1;
	}

	/**
	 * 目標が倒れたときの再選択
	 */
	public bool	GetTarget(CommandInput ci, int sw)
	{
		// The new target is written into ci even when it is -1.
		return (ci.targetNo = GetAITarget(ci, 0, sw)) > -1;
	}

	/**
	 * 行動者の役割
	 */
	public int	GetBattleType(int no)
	{
		return GetChara(no).GetType();
	}

	/**
	 * リキャストターンを1減らす
	 */
	public void	DecRecast()
	{
		for (int ii = 0; ii < 6; ii++) {
			CharaDataSet cd = GetChara(ii);
			if (cd != null) {
				foreach (Palette pl in cd.palette) {
					pl.DecRecast();
				}
			}
		}
	}

	/**
	 * 混乱(DE004)：味方を攻撃
	 */
	public void	SetBattleDE004(CommandInput ci)
	{
		// Retargets only when the character has an attack skill. The target is any living
		// formation member, which may be the attacker itself.
		if (SetBattleAttack(ci)) {
			ci.targetNo = GetAIRnd(0);
		}
	}

	/**
	 * ぼう然自失(DE005)：自分を攻撃
	 */
	public void	SetBattleDE005(CommandInput ci)
	{
		if (SetBattleAttack(ci)) {
			ci.targetNo = ci.attackNo;
		}
	}

	/**
	 * 操作不能(DE011)：攻撃は味方へ、それ以外は敵へ
	 */
	public void	SetBattleDE011(CommandInput ci, MonsterPartyDataSet mp)
	{
		SkillDataSet sdat = ci.GetSkill();
		if (sdat != null) {
			// A skill of type 0 is aimed at a random living ally. Any other type goes back to
			// pattern 0, and the monster party's GetTargetGroupHP picks the target.
			if (sdat.CheckSkillType() == 0) {
				ci.targetNo = GetAIRnd(0);
				ci.pattern = 10;
			} else {
				ci.pattern = 0;
				mp.GetTargetGroupHP(ci, 100, 0);
			}
		}
	}

	bool	SetBattleAttack(CommandInput ci)
	{
		List<int> wklst = GetChara(ci.attackNo).GetAttackSkill();
		if (wklst.Count > 0) {
			// Picks a random index from GetAttackSkill into the first palette's skills, records
			// that skill's id under category 0 and sets pattern 10; the acting slot must hold a
			// character.
			ci.category.Set(0, GetChara(ci.attackNo).palette[0].skills[wklst[UnityEngine.Random.Range(0, wklst.Count)]].id);
			ci.pattern = 10;
		}
		return wklst.Count > 0;
	}
}
