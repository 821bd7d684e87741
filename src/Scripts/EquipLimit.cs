/*
 * An equipment restriction record of job, gender, level and exclusive, copied field by field. Only
 * the default values are chosen here.
 */
using System;

[Serializable]
public class EquipLimit
{
	public int job;

	public int gender;

	public int level;

	public int exclusive;

	//===========================================
	//  Contractor
	//===========================================
	public EquipLimit ()
	{
		// gender and exclusive start at -1, while job and level start at 0.
		this.job = 0;
		this.gender = -1;
		this.level = 0;
		this.exclusive = -1;
	}
	//===========================================
	//  copyContractor
	//===========================================
	public EquipLimit ( EquipLimit dat )
	{
		this.job = dat.job;
		this.gender = dat.gender;
		this.level = dat.level;
		this.exclusive = dat.exclusive;
	}
	//===========================================
	//  copy
	//===========================================
	public void Set ( EquipLimit dat )
	{
		this.job = dat.job;
		this.gender = dat.gender;
		this.level = dat.level;
		this.exclusive = dat.exclusive;
	}
}
