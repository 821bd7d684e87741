/*
 * Pairs a drop-list id with a TBoxRank. GetItem uses the index returned by drops.GetItem() to pick
 * an entry from drops.tBItem. The copy constructor builds a new TBoxRank from the source's.
 */
using UnityEngine;
using System;

[Serializable]
public class DropListDataSet {
	public int id;
	public TBoxRank drops;
    //===========================================
    //  Contractor
    //===========================================
	public DropListDataSet () {
		id			= -1	;
		drops		= new TBoxRank();
	}
    //===========================================
    //  copy Contractor
    //===========================================
	public DropListDataSet ( DropListDataSet dat ) {
		id			= dat.id		;
		drops		= new TBoxRank(dat.drops)	;
	}
	public TBoxItem GetItem(){ return drops.tBItem[drops.GetItem()]; }
}
