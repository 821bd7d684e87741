/*
 * Holds item acquisition entries: each Acquisition pairs an item with a quantity and a percent
 * chance, and CollectDataSet groups a list of them under a base id together with a selection
 * count. Both classes have a default constructor, a copy constructor and a Set that overwrites
 * every field from another instance. CheckGet is the only logic, and it makes one random roll
 * against rate.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using LitJson;

[Serializable]
public class Acquisition {
    public int		 id     	;	// <-　アイテムNo
    public string    name		;	// <-　アイテム名
    public int       count		;   // <-　所持数
    /// <summary>
    /// This is the percent chance used by CheckGet. Random.Range(0, 100) with int arguments returns
    /// 0 to 99, so rate 30 returns count in 30 of 100 rolls and 0 otherwise. A rate of 0 or below
    /// never succeeds, and 100 or above always succeeds.
    /// </summary>
    public int       rate		;   // <-　get率
    //===========================================
    //  Contractor
    //===========================================
    public Acquisition () {
        id     		= -1		;
        name		= string.Empty;
        count		= 0			;
        rate		= 0			;
    }
    //===========================================
    //  copyContractor
    //===========================================
    public Acquisition ( Acquisition dat ) {
        id     		= dat.id     		;
        name		= dat.name			;
        count		= dat.count			;
        rate		= dat.rate			;
    }
    //===========================================
    //  copy
    //===========================================
    public void Set ( Acquisition dat ) {
        id     		= dat.id     		;
        name		= dat.name			;
        count		= dat.count			;
        rate		= dat.rate			;
    }
    //===========================================
    //  ドロップ判定
    //===========================================
    public int CheackGet () { return (UnityEngine.Random.Range(0,100) < rate)?count:0; }
}

[Serializable]
public class CollectDataSet{
	public int    id		;	// <-　ベースID
	public int    several   ;	// <-　うち何個選択か
	public List<Acquisition> acquisition;
    //===========================================
    //  Contractor
    //===========================================
    public CollectDataSet () {
        id     		= -1		;
        several     = 0			;
        acquisition = new List<Acquisition>();
    }
    //===========================================
    //  copyContractor
    //===========================================
    public CollectDataSet ( CollectDataSet dat ) {
        id     		= dat.id     		;
        several		= dat.several		;
        // The list is taken from CloneObj.CloneObject instead of being assigned straight from
        // dat.acquisition, and Set below does the same.
        acquisition = CloneObj.CloneObject<List<Acquisition>>(dat.acquisition);
    }
    //===========================================
    //  copy
    //===========================================
    public void Set ( CollectDataSet dat ) {
        id     		= dat.id     		;
        several		= dat.several		;
        acquisition = CloneObj.CloneObject<List<Acquisition>>(dat.acquisition);
    }
}
