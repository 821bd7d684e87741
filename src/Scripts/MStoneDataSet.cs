/*
 * Serializable record holding an id, a name and an abbreviation. A new instance starts with id -1
 * and two empty strings.
 */
using System;

[Serializable]
public class MStoneDataSet {
    public int       id            ;
    public string    name          ;
    public string    abbreviation  ;   //  略称(ItemDataSet.stoneInfo)
    //===========================================
    //  Contractor
    //===========================================
    public MStoneDataSet () {
        id              = -1            ;
        name            = string.Empty  ;
        abbreviation    = string.Empty  ;
    }
}
