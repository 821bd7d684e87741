/*
 * Pairs an active skill's id and use rate with its own SkillDataSet, built from a source entry or
 * looked up by id in gameDatas.Instance.userData.SkillData.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// @14/12/23  get-set修正
/// </summary>
[System.Serializable]
public class SkillList2  {

	public int		id;				//スキルソートID
	public int		usedRate;		//使用率　１０（%10）〜１０Ｏ　％１００％
	public  SkillDataSet skillData;	//スキルデータ

	public SkillList2() {
		// -1 marks an unset entry, and ActiveM.DecRecast skips these.
		id = -1;
		usedRate = 0;
		skillData = new SkillDataSet ();
	}
	public SkillList2( SkillList2 dat) {
		id = dat.id;
		usedRate = dat.usedRate;
		skillData = dat.skillData != null ? new SkillDataSet (dat.skillData) : new SkillDataSet(skilldat.Find(a=>a.id == dat.id) );
	}
	/// <summary>
	/// Read on every access, so lookups always see the current global list.
	/// </summary>
	List<SkillDataSet> skilldat {
		get {
			return(gameDatas.Instance.userData.SkillData);
		}
	}

	public void Set( SkillList2 dat) {
		id = dat.id;
		usedRate = dat.usedRate;
		skillData = dat.skillData != null ? new SkillDataSet (dat.skillData) : new SkillDataSet(skilldat.Find(a=>a.id == dat.id) );
	}
	/// <summary>
	/// Leaves id and usedRate unchanged.
	/// </summary>
	public void Set( SkillDataSet sk) {
		skillData = new SkillDataSet( sk );
	}
	public void Set( int skillid,int usedRat) {
		id = skillid;
		usedRate = usedRat;
		skillData = new SkillDataSet( skilldat.Find(a=>a.id == skillid) );
	}
	public void SetSkill() {
		// Uses the current id, so id must be set before this is called.
		skillData = new SkillDataSet( skilldat.Find(a=>a.id == id) );
	}
}
