/*
 * An entry held in a Sockets list. id is the MStoneDataSet id, and info is the abbreviation
 * Sockets.Add copies from that data. Sockets.Clear later matches info against
 * ItemDataSet.stoneInfo to return the stone to the inventory.
 */
using UnityEngine;
using System;

[Serializable]
public class MStone {
    public string    info    ;
    public int       id      ;
    //===========================================
    //  Contractor
    //===========================================
    public MStone () {
        info		= string.Empty	;
        id     		= -1			;
    }
    //===========================================
    //  copyContractor
    //===========================================
    public MStone ( MStone dat ) {
        info			= dat.info		;
        id     			= dat.id		;
    }
    //===========================================
    //  ContractorIn
    //===========================================
    public MStone ( string datinfo, int datid ) {
        // Sockets.Add uses this constructor to record an inserted stone.
        info			= datinfo		;
        id     			= datid			;
    }
    //===========================================
    //  copy
    //===========================================
    public void Set ( MStone dat ) {
        info			= dat.info		;
        id     			= dat.id		;
    }
}
