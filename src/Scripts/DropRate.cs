/*
 * A drop entry with an id, a name, a per-mille chance and a count. CheckDrop makes one random roll
 * against rating.
 */
using System;
using UnityEngine;

[Serializable]
public class DropRate
{
	public int id;

	public string name;

	public int rating;

	public int count;

	//===========================================
	//  Contractor
	//===========================================
	public DropRate ()
	{
		this.id = -1;
		this.name = string.Empty;
		this.rating = 0;
		// count starts at 1, while the other numbers start at 0 or -1.
		this.count = 1;
	}
	//===========================================
	//  copyContractor
	//===========================================
	public DropRate ( DropRate dat ) {
		this.id = dat.id;
		this.name = dat.name;
		this.rating = dat.rating;
		this.count = dat.count;
	}
	//===========================================
	//  copy
	//===========================================
	public void Set ( DropRate dat ) {
		this.id = dat.id;
		this.name = dat.name;
		this.rating = dat.rating;
		this.count = dat.count;
	}
	//===========================================
	//  copy
	//===========================================
	public void Set ( int wkid, string wkname, int wkrating, int wkcnt ) {
		this.id = wkid;
		this.name = wkname;
		this.rating = wkrating;
		this.count = wkcnt;
	}
	public bool CheckDrop ()
	{
		bool result;
		// Random.Range(0, 1000) returns 0 to 999, so rating is in tenths of a percent. A rating of
		// 25 succeeds 25 times in 1000, and 1000 or more always succeeds.
		if (UnityEngine.Random.Range (0, 1000) < this.rating) {
			result = true;
		} else {
			result = false;
		}
		return result;
	}
}
