/*
 * Describes a community's conversation data: CommunityDataSet names the community and its CSV
 * location and keeps a list of TalkData entries. Each TalkData tracks a place, an item with a
 * count and a timing, and an already flag. The flag is set through AlreadyOn and read through
 * CheckAlready, and no member here sets it back to false.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[Serializable]
public class TalkData {
	public int		place	;
	public bool		already	;
	public int		item	;
	public int		count	;
	public int		timing	;
	public string	id		;
    //===========================================
    //  Contractor
    //===========================================
    public TalkData () {
        place     	= -1		;
        already     = false		;
        item		= -1		;
        count		= 0			;
        timing		= 0			;
        id			= string.Empty;
    }
    //===========================================
    //  copyContractor
    //===========================================
    public TalkData ( TalkData dat ) {
        place     	= dat.place     		;
        already		= dat.already			;
        item		= dat.item				;
        count		= dat.count				;
        timing		= dat.timing			;
        id			= dat.id				;
    }
    //===========================================
    //	SE再生をONにする
    //===========================================
    public bool AlreadyOn ()	{ return	already	=	true				; }
    public bool CheckAlready ()	{ return	already							; }
}

[Serializable]
public class CommunityDataSet {
	public int 				id		;	// <-　コミュニティIDx
	public string			name	;	// <-　コミュニティ名
	public string			csv		;	// <-　CSVファイル場所。
	public int				basePoint	;	// <-　元祖ポインタ
	public List<TalkData>		place	;	// <-　csvの場所..再生位置を明示してくれている?
    //===========================================
    //  Contractor
    //===========================================
    public CommunityDataSet () {
        id     		= -1		;
        name		= string.Empty;
        csv			= string.Empty;
		// This defaults to 3, unlike the other fields, which start at -1 or empty.
		basePoint	= 3			;
		place		= new List<TalkData>();
    }
    //===========================================
    //  copyContractor
    //===========================================
    public CommunityDataSet ( CommunityDataSet dat ) {
        id     		= dat.id     		;
        name		= dat.name			;
        csv			= dat.csv			;
		basePoint	= dat.basePoint		;
		// A null place list in the source becomes a new empty list, so copying a source that has
		// no list still gives the copy a list object.
		place       = (dat.place != null)?CloneObj.CloneObject<List<TalkData>>( dat.place ):new List<TalkData>();
    }
}
