/*
 * Describes serializable treasure-box contents. TBoxItem pairs an item id with a count, and
 * TBoxRank holds a list of these. The copy constructor copies the list through CloneObj. GetItem
 * returns a random index into that list, not an item id.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class TBoxItem {
	public int id;			// アイテム番号
	public int count;		// 個数
	public TBoxItem () {
		id			= -1	;
		count		= 0		;
	}
	public TBoxItem ( int wkid, int wkcnt ) {
		id			= wkid	;
		count		= wkcnt	;
	}
	public void Add ( int cnt ) { count += cnt; }
}

[Serializable]
public class TBoxRank {
	public List<TBoxItem> tBItem;	// 宝箱の中身
    //===========================================
    //  Contractor
    //===========================================
	public TBoxRank () {
		tBItem		= new List<TBoxItem>();
	}
    //===========================================
    //  copy Contractor
    //===========================================
	public TBoxRank ( TBoxRank dat ) {
		tBItem		= CloneObj.CloneObject<List<TBoxItem>>( dat.tBItem );
	}
	//	中身から一つ選ぶ
	public int GetItem () { return UnityEngine.Random.Range( 0, tBItem.Count ); }
}
