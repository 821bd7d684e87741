/*
 * Manages slots: count is the number of open slots, and mStone holds the stones placed in them.
 * SetCount changes only count, so stones already placed beyond a smaller count stay in mStone. Add
 * moves one matching stone from the user's inventory into a free slot. Clear returns every placed
 * stone to the inventory, creating an entry from master item data when none exists, and then
 * empties the list.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[Serializable]
public class Sockets {
    public int		count		;
    public List<MStone>	mStone	;
    //===========================================
    //  Contractor
    //===========================================
    public Sockets () {
        count		= 0		;
        mStone		= new List<MStone>();
    }
    //===========================================
    //  copyContractor
    //===========================================
    public Sockets ( Sockets dat ) {
        count		= dat.count		;
        mStone		= CloneObj.CloneObject<List<MStone>>( dat.mStone )	;
    }
    //===========================================
    //	使うリスト
    //===========================================
    List<MStoneDataSet> msdat { get { return gameDatas.Instance.getExtData<MStoneDataSet>(); } }
    List<ItemDataSet> itemdat { get { return gameDatas.Instance.getExtData<ItemDataSet>(); } }
    List<ItemDataSet> useritem { get { return gameDatas.Instance.userData.userItem; } }
    //===========================================
    //  copy
    //===========================================
    public void Set ( Sockets dat ) {
        count			= dat.count		;
        mStone			= CloneObj.CloneObject<List<MStone>>( dat.mStone )	;
	}
	//	n個空ける
	public int SetCount ( int cnt ) { return count = cnt; }
	//	指定されたidを装着する
	public void Add ( int id ){
		int		no		;
		//	MStoneDataSetがセットされていて、空きがあれば
		if ( msdat != null && mStone.Count < count ){
			// Nothing happens unless a slot is free, the id exists in the stone data, and the user
			// holds an item whose stoneInfo equals that stone's abbreviation and which passes
			// CheckCount(2). Only then is the stone added and one unit subtracted.
			if ( (no = msdat.FindIndex( delegate(MStoneDataSet a) { return a.id == id; } ))!=-1 ){
			int		work	;
			//		idxの箇所を探す
				if ( (work = useritem.FindIndex( delegate(ItemDataSet a) { return a.stoneInfo == msdat[no].abbreviation; } ))!=-1
				&& useritem[work].CheckCount(2)
				){
					mStone.Add ( new MStone( msdat[no].abbreviation, id ) );
					useritem[work].SubCount ( 2, 1 );
				}
			}
		}
	}
	//	外し
	public void Clear (){
		foreach ( MStone wk in mStone ){
		int		no		;
			if ( (no = useritem.FindIndex( delegate(ItemDataSet a) { return a.stoneInfo == wk.info; } ))!=-1 ){
				useritem[no].AddCount ( 2, 1 );		//	すでに持ってるのに足す
			}else{
				// When no matching inventory entry exists, one is copied from the master item with
				// the same stoneInfo before its count is raised.
				useritem.Add ( new ItemDataSet (
					itemdat.Find( delegate(ItemDataSet a) { return a.stoneInfo == wk.info; } ) ) );
				useritem[useritem.Count - 1].AddCount ( 2, 1 );
			}
		}
		// The slot count is left as it is, so Add can fill the emptied slots again.
		mStone.Clear ();
	}
}
