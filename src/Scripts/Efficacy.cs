/*
 * A named effect record holding an id and a name. It has a default constructor, a copy constructor
 * and two Set overloads that overwrite both fields, either from another instance or from separate
 * values.
 */
using System;

[Serializable]
public class Efficacy
{
	/// <summary>
	/// The field initializers and the default constructor assign the same values.
	/// </summary>
	public int id = -1;

	public string name = string.Empty;

	//===========================================
	//  Contractor
	//===========================================
	public Efficacy ()
	{
		this.id = -1;
		this.name = string.Empty;
	}
	//===========================================
	//  copyContractor
	//===========================================
	public Efficacy ( Efficacy dat )
	{
		this.id = dat.id;
		this.name = dat.name;
	}
	//===========================================
	//  copy
	//===========================================
	public void Set ( Efficacy dat )
	{
		this.id = dat.id;
		this.name = dat.name;
	}
	//===========================================
	//  copy
	//===========================================
	public void Set ( int datid, string datname )
	{
		this.id = datid;
		this.name = datname;
	}
}
