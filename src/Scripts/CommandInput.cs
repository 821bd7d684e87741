/*
 * Stores one battle command: who acts, on whom, and which skill or item is used, with pattern
 * telling which side the attacker and the target come from. Set fills every field at once, Change
 * retargets only, and Cancel resets to the default-constructor values. GetSkill and GetItem
 * resolve category against the user's skill and item lists in gameDatas, so that global data must
 * be loaded before they are called.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

///	<summary>
///	コマンドを格納。
///	</summary>
[Serializable]
public class CommandInput {
	public int              attackNo		;	// <-　攻撃者No
	public int              targetNo		;	// <-　対象者No
	/// <summary>
	/// The default constructor creates two elements because Set, Cancel and Change write indexNo[0]
	/// and indexNo[1] directly.
	/// </summary>
	public List<int>        indexNo	    ;	// <-　0攻撃者　1対象者 のindexNo
	public CommandCategory  category	;	// <-　Skill/item　と　その中身IDx/itemIDx
	public int              pattern		;	// <-　0;x->AL 1;AL->x 2;x->AM 3;AM->x(相手が選択できない) 4;通常item(自分選択)
    //===========================================
    //	Contractor
    //===========================================
    public CommandInput () {
        attackNo		= -1			;
		targetNo		= -1			;
		indexNo			= new List<int>(){-1,-1};
		category		= new CommandCategory();
		pattern			= 0				;
    }
    //===========================================
    //  copyContractor
    //===========================================
    public CommandInput ( CommandInput dat ) {
        attackNo		= dat.attackNo			;
		targetNo		= dat.targetNo			;
		indexNo			= CloneObj.CloneObject<List<int>>( dat.indexNo );
		category		= new CommandCategory( dat.category );
		pattern			= dat.pattern			;
    }
    //===========================================
    //  参照するデータへのショートカット
    //===========================================
    List<SkillDataSet> sdat { get { return gameDatas.Instance.userData.SkillData; } }
    /// <summary>
    /// Both shortcuts re-read gameDatas.Instance.userData on every access instead of caching the
    /// lists.
    /// </summary>
    List<ItemDataSet> idat { get { return gameDatas.Instance.userData.userItem; } }
    public void Set ( int att, int tar, int attidx, int taridx, int typ, int sid, int ptn ){
    	attackNo		= att		;
		targetNo		= tar		;
		indexNo[0]		= attidx	;	//	←　攻撃者はIndex番目
		indexNo[1]		= taridx	;	//	　相手はNo番目
		category.Set( typ, sid )	;
		pattern			= ptn		;
    }
    public void Cancel (){
		attackNo		= -1		;
		targetNo		= -1		;
		indexNo[0]		= -1		;
		indexNo[1]		= -1		;
		category.Set( 0, -1 )		;
		pattern			= 0			;
    }
    public void Change ( int tar, int taridx, int ptn ){
		targetNo		= tar		;
		indexNo[1]		= taridx	;
		pattern			= ptn		;
    }
    ///	<summary>
    ///	攻撃者が誰か調べる.
    ///	</summary>
    ///	<returns>0...AttackList		1...AtatckMember</returns>
    public int GetAttack (){
    	// Only patterns 0 and 10 give 0. For example, pattern 1 gives 1 here, while GetTarget
    	// gives 0 for it.
    	return ( pattern == 0 || pattern == 10 )?0:1	;
    }
    ///	<summary>
    ///	対象が誰か調べる.
    ///	</summary>
    ///	<returns>0...AttackList		1...AtatckMember</returns>
    public int GetTarget (){
    	return ( pattern == 1 || pattern == 10 )?0:1	;
    }
    public SkillDataSet GetSkill (){
    	SkillDataSet		skl		=	null		;
    	// Type 0 matches the skill id directly. Otherwise the item is resolved first and its
    	// article.effect is used as the skill id. A type other than 0 or 1 yields null because
    	// GetItem searches only for type 1, and null also comes back when no entry matches.
    	if ( category.type == 0 ){
			skl			=	sdat.Find(delegate(SkillDataSet a) { return a.id == category.id; })			;
		}else{
			ItemDataSet			it		=	GetItem()	;
			if ( it != null ){
				skl			=	sdat.Find(
					delegate(SkillDataSet a) {
						return a.id == it.article.effect;
					}
				);
			}
		}
		return skl		;
    }
    public ItemDataSet GetItem (){
    	ItemDataSet		itm		=	null		;
    	if ( category.type == 1 ){
			itm			=	idat.Find(delegate(ItemDataSet a) { return a.index == category.id; })		;
		}
		return itm		;
    }
}
