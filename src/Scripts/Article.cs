/*
 * A plain serializable record of three integers with default, copy and field-copy members.
 * CommandInput.GetSkill reads effect as the id of the skill that an item triggers.
 */
using System;

[Serializable]
public class Article
{
	/// <summary>
	/// This is matched against SkillDataSet.id when an item is used as a command.
	/// </summary>
	public int effect;

	public int used;

	public int disposal;

	//===========================================
	//  Contractor
	//===========================================
	public Article ()
	{
		this.effect = 0;
		this.used = 0;
		this.disposal = 0;
	}
	//===========================================
	//  copyContractor
	//===========================================
	public Article ( Article dat )
	{
		this.effect = dat.effect;
		this.used = dat.used;
		this.disposal = dat.disposal;
	}
	//===========================================
	//  copy
	//===========================================
	public void Set ( Article dat )
	{
		this.effect = dat.effect;
		this.used = dat.used;
		this.disposal = dat.disposal;
	}
}
