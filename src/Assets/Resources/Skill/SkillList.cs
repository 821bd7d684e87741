/*
 * One palette slot holding a skill id and its SkillDataSet. Copying from a slot with null
 * skillData looks the id up in the user's skill list. Check tests id > -1, and Clear resets only
 * the id.
 */
using System.Collections.Generic;
[System.Serializable]
public class SkillList		// スキル並び順
{
	public int id;			// スキルＩＤ
	public SkillDataSet skillData;
	public SkillList()
	{
		id = -1;
		skillData = new SkillDataSet();
	}

	public SkillList(SkillList dat)
	{
		id = dat.id;
		skillData = dat.skillData != null ? dat.skillData : skilldat.Find(a => a.id == dat.id);
	}

	List<SkillDataSet> skilldat { get { return gameDatas.Instance.userData.SkillData; } }

	public void Set(SkillList dat)
	{
		id = dat.id;
		skillData =  dat.skillData != null ? dat.skillData : skilldat.Find(a => a.id == dat.id);
	}

	public void Set(SkillDataSet dat)
	{
		id = dat.id;
		skillData = dat;
	}

	public bool Check()
	{
		return id > -1 ? true : false;
	}

	public void Clear()
	{
		id = -1;
	}
}
