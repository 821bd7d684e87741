/*
 * Stores passive skills as SkillList3 entries, each pairing an id and level with a SkillDataSet,
 * inside a PassiveM list taken from CloneObj.CloneObject. Unlike SkillList2, copying an entry
 * shares the source's skillData object. When that object is null, it falls back to a lookup by id
 * in the global skill list.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// @140618 PassiveM
/// </summary>
[System.Serializable]
public class SkillList3 {
	
	public int			id;				//スキルソートID
	public	int 	level;			//敵が獲得可能ランク００〜２５５	99が設定上限値
	public  SkillDataSet skillData;	//スキルデータ

	public SkillList3() {
		id = -1;
		level = 0;
		skillData = new SkillDataSet ();
	}
	public SkillList3(SkillList3 dat) {
		id = dat.id;
		level = dat.level;
		// If the lookup finds no match, skillData stays null.
		skillData = dat.skillData!=null ? dat.skillData : skilldat.Find(a=>a.id == dat.id) ;
	}
	List<SkillDataSet> skilldat {
		get {
			return(gameDatas.Instance.userData.SkillData);
		}
	}
	public void Set( SkillList3 dat) {
		id = dat.id;
		level = dat.level;
		skillData = dat.skillData != null ? dat.skillData : skilldat.Find(a=>a.id == dat.id);
	}
}

[System.Serializable]
public class PassiveM {
	public	List<SkillList3>	skills;

	public PassiveM() {
		skills = new List<SkillList3>();
	}
	public PassiveM(PassiveM dat) {
		skills = CloneObj.CloneObject<List<SkillList3>>( dat.skills );
	}
	public void Set(PassiveM dat) {
		skills = CloneObj.CloneObject<List<SkillList3>>( dat.skills );
	}
}
