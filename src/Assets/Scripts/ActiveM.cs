/*
 * Holds a unit's active skills as SkillList2 entries and picks skills to use by pooling candidates
 * into an NTRandomSelect. Each selector scans skills and keeps entries whose skillData.CheckUse
 * passes. Depending on the selector, it also filters by type group, zero MP, a list of excluded
 * ids or a scope mask. It then adds each entry's id, usedRate and useMP, and hands the pool, a
 * count and an MP value to Gets. Type groups are 0–1 attack, 2–3 support and 4–5 recovery.
 * SetRandomSkill chains the attack and heal selectors into SelectSkill, while recast state lives
 * in each entry's skillData.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Active skill manager
/// </summary>
[System.Serializable]
public class ActiveM  {
	/// <summary>
	/// Order matters: SetRecast and CheckScope take positions in this list, and SetRandomSkill
	/// treats position 8 specially.
	/// </summary>
	public List<SkillList2>	skills;	//0

	public ActiveM() {
		skills = new List<SkillList2>();
	}
	/// <summary>
	/// The list comes from CloneObj.CloneObject applied to dat.skills, not from assigning
	/// dat.skills itself; dat must not be null.
	/// </summary>
	public ActiveM(ActiveM dat) {
		skills = CloneObj.CloneObject<List<SkillList2>>( dat.skills );
	}
	/// <summary>
	/// Replaces the whole list in the same way as the copy constructor.
	/// </summary>
	public void Set(ActiveM dat) {
		skills = CloneObj.CloneObject<List<SkillList2>>( dat.skills );
	}
	public void SetRecast( int pidx)	{
		// An index outside 0..Count-1 is ignored with no error and no log.
		if( pidx > -1 && pidx < skills.Count ) {
			skills[pidx].skillData.RecastSet();
			
			Debug.Log("SetRecast    skills[" + pidx + "].skillData.id=" + skills[pidx].skillData.id + "    【" + skills[pidx].skillData.name + "】    recast=" +  skills[pidx].skillData.recast );
		}
	}
	/// <summary>
	/// 回数制限のあるスキルの回数を減らすのと、攻撃回数を１減らす。
	/// </summary>
	public void DecRecast()	{
		for( int i=0; i<skills.Count; i++ ) {
			// Entries still at the default id of -1 are skipped.
			if( skills[i].id > -1 )
				skills[i].skillData.RecastDec();
		}
	}
	/// <summary>
	/// Returns a bit set of the type groups present: 1 for types 0–1, 2 for types 2–3, 4 for types
	/// 4–5. Other types add nothing, and an empty list gives 0. Example: types 1 and 5 give 1|4 =
	/// 5.
	/// </summary>
	public int CheckSkillType() {
		int ret = 0;
		
		for(int i=0; i<skills.Count; i++ ) {
			//	0:物理攻撃 1:魔法攻撃 2:物理補助 3:魔法補助 4:ＨＰ回復 5:ＭＰ回復
			switch( skills[i].skillData.type) {
			case	0:
			case	1:
				ret |= 1;
				break;
			case	2:
			case	3:
				ret |= 2;
				break;
			case	4:
			case	5:
				ret |= 4;
				break;
			}
		}
		return(ret);
	}

	/// <summary>
	/// 指定したＩＤリストを除いて検索し、消費ＭＰが０のスキルＩＤを抽出します。
	/// </summary>
	/// <returns>The zero.</returns>
	/// <param name="s">The S.</param>
	/// <param name="lst">Lst.</param>
	public	List<int> SelectZero(int s,List<int> lst) {
		NTRandomSelect rndsel = new NTRandomSelect();
		
		int cnt = 0;
		while( cnt < skills.Count ) {
			// The exclusion list is matched against the entry's id field, not skillData.id; 0 is
			// passed to Gets as the MP value.
			if( skills[cnt].skillData.CheckUse() && skills[cnt].skillData.useMP == 0  && lst.FindIndex(a=>a == skills[cnt].id) == -1 ) {
				rndsel.Add( skills[cnt].id,skills[cnt].usedRate,skills[cnt].skillData.useMP);
			}
			cnt++;
		}
		//	マジックポイントが設定されていないスキルから設定できる数(ｓ)だけ抽出
		return(rndsel.Gets(s,0));
	}
	/// <summary>
	/// 指定したＩＤリスト以外のスキルから、現在のＭＰで使用可能なスキルを１つだけ抽出します。
	/// </summary>
	/// <returns>スキルＩＤ（なければ-1）</returns>
	/// <param name="nowmp">Nowmp.</param>
	/// <param name="lst">Lst.</param>
	public	int Select(int nowmp,List<int> lst) {
		NTRandomSelect rndsel = new NTRandomSelect();
		
		int cnt = 0;
		while( cnt < skills.Count ) {
			if( skills[cnt].skillData.CheckUse() && lst.FindIndex(a=>a == skills[cnt].id) == -1 ) {
				rndsel.Add( skills[cnt].id,skills[cnt].usedRate,skills[cnt].skillData.useMP);
			}
			cnt++;
		}
		List<int> ret = rndsel.Gets(1,nowmp);
		// Gets returns a list, and an empty result maps to -1.
		return( ret.Count > 0 ? ret[0] : -1 );
	}
	/// <summary>
	/// 指定された数だけ、指定したＩＤリスト以外のスキルを検索します。指定付き。
	/// </summary>
	/// <returns>The zero.</returns>
	/// <param name="s">The S.</param>
	/// <param name="nowmp">Nowmp.</param>
	/// <param name="lst">Lst.</param>
	public	List<int> Select(int s,int nowmp,List<int>	lst) {
		NTRandomSelect rndsel = new NTRandomSelect();
		
		int cnt = 0;
		while( cnt < skills.Count ) {
			if( skills[cnt].skillData.CheckUse() && lst.FindIndex(a=>a == skills[cnt].id) == -1 ) {
				rndsel.Add( skills[cnt].id,skills[cnt].usedRate,skills[cnt].skillData.useMP);
			}
			cnt++;
		}
		return(rndsel.Gets(s,nowmp));
	}
	/// <summary>
	/// 攻撃スキルのみで抽出します。指定付き。
	/// </summary>
	/// <returns>The attack.</returns>
	/// <param name="s">The S.</param>
	/// <param name="nowmp">Nowmp.</param>
	/// <param name="lst">Lst.</param>
	public	List<int> SelectAttack(int s,int nowmp,List<int>	lst) {
		NTRandomSelect rndsel = new NTRandomSelect();
		
		int cnt = 0;
		while( cnt < skills.Count ) {
			// Only attack types 0 and 1 enter the pool.
			if( skills[cnt].skillData.type == 0 || skills[cnt].skillData.type == 1) {
				if( skills[cnt].skillData.CheckUse() && lst.FindIndex(a=>a == skills[cnt].id) == -1 ) {
					rndsel.Add( skills[cnt].id,skills[cnt].usedRate,skills[cnt].skillData.useMP);
				}
			}
			cnt++;
		}
		return(rndsel.Gets(s,nowmp));
	}
	/// <summary>
	/// 補助魔法系スキルのみで指定した数だけ抽出
	/// </summary>
	/// <returns>The buff.</returns>
	/// <param name="s">The S.</param>
	/// <param name="nowmp">Nowmp.</param>
	/// <param name="lst">Lst.</param>
	public	List<int> SelectBuff(int s,int nowmp,List<int>	lst) {
		NTRandomSelect rndsel = new NTRandomSelect();
		
		int cnt = 0;
		while( cnt < skills.Count ) {
			// Only support types 2 and 3 enter the pool.
			if( skills[cnt].skillData.type == 2 || skills[cnt].skillData.type == 3) {
				if( skills[cnt].skillData.CheckUse() && lst.FindIndex(a=>a == skills[cnt].id) == -1 ) {
					rndsel.Add( skills[cnt].id,skills[cnt].usedRate,skills[cnt].skillData.useMP);
				}
			}
			cnt++;
		}
		return(rndsel.Gets(s,nowmp));
	}
	/// <summary>
	/// 回復系スキルのみで抽出
	/// </summary>
	/// <returns>The heal.</returns>
	/// <param name="s">The S.</param>
	/// <param name="nowmp">Nowmp.</param>
	/// <param name="lst">Lst.</param>
	public	List<int> SelectHeal(int s,int nowmp,List<int>	lst) {
		NTRandomSelect rndsel = new NTRandomSelect();
		
		int cnt = 0;
		while( cnt < skills.Count ) {
			if( skills[cnt].skillData.type == 4 || skills[cnt].skillData.type == 5) {	//	4:ＨＰ回復 5:ＭＰ回復
				if( skills[cnt].skillData.CheckUse() && lst.FindIndex(a=>a == skills[cnt].id) == -1 ) {
					rndsel.Add( skills[cnt].id,skills[cnt].usedRate,skills[cnt].skillData.useMP);
				}
			}
			cnt++;
		}
		return(rndsel.Gets(s,nowmp));
	}
	/// <summary>
	/// 消費ＭＰが０のスキルを指定した数だけ抽出します。
	/// </summary>
	/// <returns>The zero.</returns>
	/// <param name="s">The S.</param>
	public	List<int> SelectZero(int s) {
		NTRandomSelect rndsel = new NTRandomSelect();
		
		for(int i=0; i<skills.Count; i++ ) {
			// Unlike the overload above, no exclusion list is applied here.
			if( skills[i].skillData.CheckUse() && skills[i].skillData.useMP == 0 ) {
				rndsel.Add( skills[i].id,skills[i].usedRate,skills[i].skillData.useMP);
			}
		}
		//	マジックポイントが設定されていないスキルから設定できる数(ｓ)だけ抽出
		return(rndsel.Gets(s,0));
	}
	/// <summary>
	/// 現在のＭＰで使用可能なスキルを１つだけ抽出します。
	/// </summary>
	/// <returns>The.</returns>
	/// <param name="nowmp">Nowmp.</param>
	public	int		Select(int nowmp) {
		NTRandomSelect rndsel = new NTRandomSelect();
		
		for(int i=0; i<skills.Count; i++ ) {
			if( skills[i].skillData.CheckUse() ) {
				rndsel.Add( skills[i].id,skills[i].usedRate,skills[i].skillData.useMP);
			}
		}
		List<int> ret = rndsel.Gets(1,nowmp);
		return( ret.Count > 0 ? ret[0] : -1 );
	}
	/// <summary>
	/// 現在のＭＰで使用可能なスキルを指定した数だけ抽出します。
	/// </summary>
	/// <returns>The.</returns>
	/// <param name="s">The S.</param>
	/// <param name="nowmp">Nowmp.</param>
	public	List<int>		Select(int s,int nowmp) {
		NTRandomSelect rndsel = new NTRandomSelect();
		
		for(int i=0; i<skills.Count; i++ ) {
			if( skills[i].skillData.CheckUse() ) {
				rndsel.Add( skills[i].id,skills[i].usedRate,skills[i].skillData.useMP);
			}
		}
		return(rndsel.Gets(s,nowmp));
	}
	/// <summary>
	/// 攻撃スキルのみで、現在のＭＰで使用可能なスキルを指定した数だけ抽出します。
	/// </summary>
	/// <returns>The.</returns>
	/// <param name="s">The S.</param>
	/// <param name="nowmp">Nowmp.</param>
	public	List<int>	SelectAttack(int s,int nowmp) {
		NTRandomSelect rndsel = new NTRandomSelect();
		
		for(int i=0; i<skills.Count; i++ ) {
			Debug.Log("SelectAttack()    skills[" + i + "].skillData.id = " + skills[i].skillData.id);
				if( skills[i].skillData.type == 0 || skills[i].skillData.type == 1) {	//	0:物理 1:魔法
					if( skills[i].skillData.CheckUse() ) {
						rndsel.Add( skills[i].id,skills[i].usedRate,skills[i].skillData.useMP);
					}
				}
		}
		// Logs the pooled ids before drawing and leaves the pool unchanged.
		for(int i=0; i<rndsel.dat.Count; i++) {
			Debug.Log("  ******  rndsel.dat[" + i + "].id = " +  rndsel.dat[i].id );
		}
		
		return(rndsel.Gets(s,nowmp));
	}
	/// <summary>
	/// 補助系スキルのみで、現在のＭＰで使用可能なスキルを指定した数だけ抽出します。
	/// </summary>
	/// <returns>The.</returns>
	/// <param name="s">The S.</param>
	/// <param name="nowmp">Nowmp.</param>
	public	List<int>	SelectBuff(int s,int nowmp) {
		NTRandomSelect rndsel = new NTRandomSelect();
		
		for(int i=0; i<skills.Count; i++ ) {
			if( skills[i].skillData.type == 2 || skills[i].skillData.type == 3) {
				if( skills[i].skillData.CheckUse() ) {
					rndsel.Add( skills[i].id,skills[i].usedRate,skills[i].skillData.useMP);
				}
			}
		}
		return(rndsel.Gets(s,nowmp));
	}
	/// <summary>
	/// 回復系スキルのみで、現在のＭＰで使用可能なスキルを指定した数だけ抽出します。
	/// </summary>
	/// <returns>The.</returns>
	/// <param name="s">The S.</param>
	/// <param name="nowmp">Nowmp.</param>
	public	List<int>		SelectHeal(int s,int nowmp) {
		NTRandomSelect rndsel = new NTRandomSelect();
		
		for(int i=0; i<skills.Count; i++ ) {
			Debug.Log("SelectHeal()    skills[" + i + "].skillData.id = " + skills[i].skillData.id);
			
			if( skills[i].skillData.type == 4 || skills[i].skillData.type == 5) {
				if( skills[i].skillData.CheckUse() ) {
					rndsel.Add( skills[i].id,skills[i].usedRate,skills[i].skillData.useMP);
				}
			}
		}
		for(int i=0; i<rndsel.dat.Count; i++) 
			Debug.Log("  ******  rndsel.dat[" + i + "].id = " +  rndsel.dat[i].id );
		
		return(rndsel.Gets(s,nowmp));
	}
	/// <summary>
	/// スキル効果範囲がチェックスキルの効果範囲と当たっているか
	/// </summary>
	/// <returns><c>true</c> if this instance check scope the specified no sb; otherwise, <c>false</c>.</returns>
	/// <param name="no">No.</param>
	/// <param name="sb">Sb.</param>
	public	bool CheckScope( int no,int sb) {
		// no must be a valid index into skills.
		int scope = skills[no].skillData.ChangeScopeDisp();
		
		int v2,v1;
		bool ret = false;
		bool ret2 = true;

		// If sb carries bit 512, the skill's scope must carry it too; otherwise the result is
		// false whatever the low bits are.
		if( (sb & 512) > 0  && (scope & 512) == 0  )	//SENTAKU
			ret2 = false;	//選択するスキルが、選択式スキルではない！
		if( ret2 ) {
			// Tests bits 3 down to 0 and stops at the first bit set in both, so the result equals
			// (scope & sb & 15) != 0. Example: scope 5 (0101) and sb 4 (0100) share bit 2 and give
			// true, while scope 1 and sb 2 give false.
			for( int i=3;i >=0; i-- ) {
				v1 = ((scope & 15) >> i) & 1;
				v2 = ((sb & 15) >> i) & 1;
				if( v1 > 0 && v2 > 0 ) {
					ret = true;
					break;
				}
			}
		}
		return( ret );
	}
	/// <summary>
	/// 回復系スキルのみで抽出
	/// </summary>
	/// <returns>The heal.</returns>
	/// <param name="s">The S.</param>
	/// <param name="nowmp">Nowmp.</param>
	/// <param name="sb">Sb.</param>
	public	List<int> SelectHeal(int s,int nowmp,int sb) {
		NTRandomSelect rndsel = new NTRandomSelect();
		
		for(int i=0; i<skills.Count; i++ ) {
			Debug.Log("SelectHeal()    skills[" + i + "].skillData.id = " + skills[i].skillData.id);
			
			if( skills[i].skillData.type == 4 || skills[i].skillData.type == 5) {
				// Adds the CheckScope test against sb on top of the recovery-type and CheckUse
				// checks.
				if( skills[i].skillData.CheckUse() && CheckScope(i,sb) ) {
					rndsel.Add( skills[i].id,skills[i].usedRate,skills[i].skillData.useMP);
				}
			}
		}
		for(int i=0; i<rndsel.dat.Count; i++) 
			Debug.Log("  ******  rndsel.dat[" + i + "].id = " +  rndsel.dat[i].id );
		
		return(rndsel.Gets(s,nowmp));
	}
	/// <summary>
	/// スキルをランダムに積む前提確かめ。
	/// </summary>
	/// <returns>The random skill.</returns>
	/// <param name="s">The S.</param>
	/// <param name="attid">Attid.</param>
	/// <param name="nowmp">Nowmp.</param>
	/// <param name="rate">Rate.</param>
	public	List<int>	SetRandomSkill(int s,int attid,int nowmp,int rate) {
		List<int> ret = new List<int>();
		SkillList2 sld = skills.Find(a=>a.skillData.id == attid);
		
		// flag picks the pools: 3 (attack and recovery) when attid is -1 or matches no
		// skillData.id, 1 for a found skill of type 0–1, and 2 otherwise. Example: a found type-3
		// skill gives 2, so only SelectHeal runs and support skills are never pooled.
		int flag = ( attid == -1 || sld == null )  ? 3 : ( sld.skillData.type < 2 ? 1 : 2 );
		
		if( ( flag & 1 ) > 0 )
			ret.AddRange(SelectAttack(10,nowmp));
		if( ( ( flag & 2 ) > 0 ) )
			ret.AddRange(SelectHeal(10,nowmp));
		
		// When attid is 8, it is added to the candidates if absent, so it reaches SelectSkill even
		// if neither pool returned it.
		if( attid == 8 ) {
			if( ret.FindIndex(a=>a == attid) == -1 ) {
				Debug.Log("デバッグチェック  予定スキルはリミットスキル");
				ret.Add(attid);
			}
		}
		else if( skills.Count > 8 ) {
			// Otherwise, with at least nine skills, the id of the entry at position 8 is removed
			// once from the candidates.
			int idx;
			if( (idx = ret.FindIndex(a=>a == skills[8].id)) != -1 ) {
				Debug.Log("デバッグチェック  予定スキルはリミットスキルではない");
				ret.RemoveAt(idx);
			}
		}
		// The combined list is narrowed by MP and rate in SelectSkill.
		return(SelectSkill(s,attid,nowmp,rate,ret));
	}
	/// <summary>
	/// 指定したＩＤリストのスキルのうち、消費ＭＰ×rateが現在のＭＰ以下のものから指定された数だけ抽出します。
	/// </summary>
	/// <returns>The skill.</returns>
	/// <param name="s">The S.</param>
	/// <param name="attid">Attid.</param>
	/// <param name="nowmp">Nowmp.</param>
	/// <param name="rate">Rate.</param>
	/// <param name="lst">Lst.</param>
	public	List<int> SelectSkill(int s,int attid,int nowmp,int rate,List<int>	lst) {
		NTRandomSelect rndsel = new NTRandomSelect();
		
		// Ids in lst are matched to skillData.id, and ids with no matching skill are dropped.
		for( int i=0; i<lst.Count;i++)	{
			SkillList2 sl = skills.Find(a=>a.skillData.id == lst[i]);
			// Keeps a skill only if useMP × rate fits within nowmp. Example: useMP 8, rate 2 and
			// nowmp 15 give 16 > 15, so that skill is left out.
			if( sl != null && sl.skillData.useMP * rate <= nowmp) {
				// Every kept id gets the same fixed value 10 where the other selectors pass
				// usedRate.
				rndsel.Add( lst[i],10);
			}
		}
		return(rndsel.Gets(s,nowmp));
	}
	
	/// <summary>
	/// Rebuilds each entry's skillData from the global skill list by its id, replacing the old
	/// objects.
	/// </summary>
	public	void SetSkillAll() {
		for(int i=0; i<skills.Count;i++) {
			skills[i].SetSkill();
		}
	}

	public	SkillDataSet GetSkill( int skid ) {
		// Looks up by skillData.id and returns the stored object itself, so changes to it affect
		// this manager; returns null if absent.
		SkillList2 slst = skills.Find(a=>a.skillData.id == skid);
		return( slst != null ? slst.skillData : null );
	}
}
