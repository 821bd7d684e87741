/*
 * A pair of physical and magical integers with default, copy and two Set members. Both values
 * start at 0, and Set(int, int) assigns them directly.
 */
using System;

[Serializable]
public class LimitData
{
	public int physical;

	public int magical;

	//===========================================
	//  Contractor
	//===========================================
	public LimitData ()
	{
		this.physical = 0;
		this.magical = 0;
	}
	//===========================================
	//  copyContractor
	//===========================================
	public LimitData ( LimitData dat )
	{
		this.physical = dat.physical;
		this.magical = dat.magical;
	}
	//===========================================
	//  copy
	//===========================================
	public void Set ( LimitData dat )
	{
		this.physical = dat.physical;
		this.magical = dat.magical;
	}
	//===========================================
	//  copy
	//===========================================
	public void Set ( int phy, int mag )
	{
		this.physical = phy;
		this.magical = mag;
	}
}
