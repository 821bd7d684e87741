/*
 * Identifies what a battle command uses: type chooses skill or item, and id is the skill id or the
 * item index, as CommandInput.GetSkill and GetItem read them.
 */
using UnityEngine;
using System;

[Serializable]
public class CommandCategory {
	public int type		;	// <-　0;Skill.　1;Item.
	public int id      ;	// <-　Skillは中身ID.　ItemはIndex
    //===========================================
    //  Contractor
    //===========================================
    public CommandCategory () {
        type		= 0		;
        id         	= -1    ;
    }
    //===========================================
    //  copyContractor
    //===========================================
    public CommandCategory ( CommandCategory dat ) {
        type		= dat.type		;
        id         	= dat.id    	;
    }
    //===========================================
    //  set
    //===========================================
    public void Set ( int typ, int sid ) {
        // CommandInput.Cancel calls Set(0, -1), which restores the same values the default
        // constructor gives.
        type			= typ		;
        id         		= sid    	;
    }
}
