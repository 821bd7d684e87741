/*
 * Records each target's battle results so they can be shown, and holds entries used to order
 * actions. A DamageGroup keeps 14 fixed slots, and each slot has a flag word (-1 when nothing is
 * recorded), HP damage, MP damage and a Buff. A DamageListData holds three such groups for one
 * action, together with its side, boost state and command category; it applies a 1.15 boost before
 * handing values to a group. DamageList keeps one DamageListData per action and, when targets are
 * removed, packs the slots of later actions forward. InitiativeListData is a plain record of the
 * values used to order actions.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using LitJson;

namespace BattleSystem{
	//**********************************************************************************************
	// ターン開始時点のHPとMPを記録して演出で見栄えが良くなるように作成する
	//==============================================================================================
	[Serializable]
	public class DamageGroup
	{
		/// <summary>
		/// Bit flags from ValSwitch for each slot. -1 means the slot is empty, so every setter
		/// first turns -1 into 0 before OR-ing in a flag; OR-ing onto -1 would leave every bit set
		/// and lose the flag.
		/// </summary>
		public	List<int>		hitSwitch;
		public	List<int>		damage;		// ダメージ記録
		public	List<int>		damageMP;	// ダメージ記録
		public	List<Buff>		buffList;	// バフ

		//========================
		// DamageGroup
		// １４個固定分を確保する
		// ダメージを受けない時でもダメージ量０で入れておく
		//========================
		public	DamageGroup()
		{
			hitSwitch = new List<int>();
			damage = new List<int>();
			damageMP = new List<int>();
			buffList = new List<Buff>();
			// All four lists are filled to exactly 14 entries. This lets the setters, PackOver and
			// Clear write any slot from 0 to 13 by index without calling Add.
			for( int i=0;i<14;i++ ){
				hitSwitch.Add(-1);
				damage.Add(0);
				damageMP.Add(0);
				buffList.Add( new Buff() );
			}
		}

		//========================
		// SetResist( int gno )
		// レジストの記録を行う
		//========================
		public	void	SetResist( int gno )
		{
			if( hitSwitch[gno] == -1 ){	hitSwitch[gno] = 0;	}
			hitSwitch[gno] |= (int)ValSwitch.Resist;
		}

		//========================
		// SetBlock( int gno )
		// ブロックの記録を行う
		//========================
		public	void	SetBlock( int gno )
		{
			if( hitSwitch[gno] == -1 ){	hitSwitch[gno] = 0;	}
			hitSwitch[gno] |= (int)ValSwitch.Block;
		}

		//========================
		// SetDamage( int gno, int hpval, bool criflg, bool resist, bool block )
		// 範囲の中からHPの記録を行う
		//========================
		public	void	SetDamage( int gno, int hpval, bool criflg, bool resist, bool block )
		{
			if( hitSwitch[gno] == -1 ){	hitSwitch[gno] = 0;	}
			hitSwitch[gno] |= (int)ValSwitch.dmgHP;
			damage[gno] = hpval;
			// With neither resist nor block, a nonzero value with criflg adds Critical and a zero
			// value adds Miss. Otherwise Block is flagged, taking precedence over resist when both
			// are true. The value is stored in every case, e.g. hpval 0 with resist set gives
			// dmgHP and Resist but no Miss.
			if( !resist && !block ){
				if( damage[gno] != 0 && criflg ){
					hitSwitch[gno] |= (int)ValSwitch.Critical;
				} else if( damage[gno] == 0 ){
					hitSwitch[gno] |= (int)ValSwitch.Miss;
				}
			} else if( block ){
				SetBlock( gno );
			} else {
				SetResist( gno );
			}
		}

		//========================
		// SetDamageMP( int gno, int mpval, bool criflg, bool resist, bool block )
		// 範囲の中からMPの記録を行う
		//========================
		public	void	SetDamageMP( int gno, int mpval, bool criflg, bool resist, bool block )
		{
			if( hitSwitch[gno] == -1 ){	hitSwitch[gno] = 0;	}
			hitSwitch[gno] |= (int)ValSwitch.dmgMP;
			damageMP[gno] = mpval;
			// Uses the same rules as SetDamage but for MP. Both methods write into the same
			// hitSwitch word, so the Critical and Miss flags do not say whether they came from HP
			// or MP.
			if( !resist && !block ){
				if( damageMP[gno] != 0 && criflg ){
					hitSwitch[gno] |= (int)ValSwitch.Critical;
				} else if( damageMP[gno] == 0 ){
					hitSwitch[gno] |= (int)ValSwitch.Miss;
				}
			} else if( block ){
				SetBlock( gno );
			} else {
				SetResist( gno );
			}
		}

		//========================
		// SetBuff( int gno, Buff bf )
		// 範囲の中からバフの記録を行う
		//========================
		public	void	SetBuff( int gno, Buff bf )
		{
			// Calls Set on the Buff object already in the slot instead of storing bf itself.
			buffList[gno].Set( bf );
			if( hitSwitch[gno] == -1 ){	hitSwitch[gno] = 0;	}
			hitSwitch[gno] |= (int)ValSwitch.Buff;
		}

		//========================
		// SetDamageBuff( int gno, int hpval, bool criflg, Buff bf, bool resist, bool block )
		// 範囲の中からHPとバフの記録を行う
		//========================
		public	void	SetDamageBuff( int gno, int hpval, bool criflg, Buff bf, bool resist, bool block )
		{
			SetDamage( gno, hpval, criflg, resist, block );
			SetBuff( gno, bf );
		}

		//========================
		// SetDamageMPBuff( int gno, int mpval, bool criflg, Buff bf, bool resist, bool block )
		// 範囲の中からMPとバフの記録を行う
		//========================
		public	void	SetDamageMPBuff( int gno, int mpval, bool criflg, Buff bf, bool resist, bool block )
		{
			SetDamageMP( gno, mpval, criflg, resist, block );
			SetBuff( gno, bf );
		}
		//========================
		// SetDamageALL( int gno, int hpval, int mpval, bool criflg, Buff bf, bool resist, bool block )
		// 範囲の中からHPとMPとバフの記録を行う
		//========================
		public	void	SetDamageALL( int gno, int hpval, int mpval, bool criflg, Buff bf, bool resist, bool block )
		{
			// HP and MP flags land in one word, so hpval 10 with criflg together with mpval 0
			// leaves both Critical and Miss set.
			SetDamage( gno, hpval, criflg, resist, block );
			SetDamageMP( gno, mpval, criflg, resist, block );
			SetBuff( gno, bf );
		}

		//========================
		// ClearDamageBuff( int gno ) 	// 記録を消す
		// 指定の箇所を記録をクリアする
		//========================
		public	void	ClearDamageBuff( int gno )
		{
			damage[gno] = 0;
			damageMP[gno] = 0;
			// -1 makes CheckHit report this slot as empty again.
			hitSwitch[gno] = -1;
			buffList[gno].Clear();
		}

		//========================
		// PackOver( int dist, int stt )
		// 
		// dist	= 前詰めする場所
		// stt	= 詰めたいものがある場所
		//========================
		public	void	PackOver( int dist, int stt )
		{
			// Moves slots stt through 13 down so they start at dist, then clears only the slot
			// just past the last one copied. With dist 2 and stt 3, slots 3..13 go to 2..12 and
			// slot 13 is cleared. With dist 2 and stt 5, slots 5..13 go to 2..10, slot 11 is
			// cleared, and slots 12..13 keep their old contents. If stt is 14 or more, nothing
			// happens.
			if( stt < damage.Count ){
				int		ss = stt;
				int		dd = dist;
				while( ss < damage.Count ){
					hitSwitch[dd] = hitSwitch[ss];
					damage[dd] = damage[ss];
					damageMP[dd] = damageMP[ss];
					// Copies into the Buff object already at dd instead of assigning the
					// reference, so each slot keeps its own Buff instance.
					buffList[dd].Set( buffList[ss] );

					ss++;
					dd++;
				}
				ClearDamageBuff(dd);
			}
		}
		//========================
		// CheckHit
		// 記録があるか確認する
		//========================
		public	bool	CheckHit( int gno )
		{
			// True once any setter has touched the slot, including a zero-damage Miss.
			return hitSwitch[gno] == -1 ? false : true;
		}
		//========================
		// CheckHitSwitch
		// 記録の内容を返す
		//========================
		public	int	CheckHitSwitch( int gno )
		{
			return hitSwitch[gno];
		}
		//========================
		// Clear
		// 記録を消す
		//========================
		public	void	Clear()
		{
			int i = 0;
			// The fixed count of 14 matches the constructor.
			for( i=0;i<14;i++ ){
				hitSwitch[i] = -1;
				damage[i] = 0;
				damageMP[i] = 0;
				buffList[i].Clear();
			}
		}
	};
	//**********************************************************************************************
	//==============================================================================================

	//======================
	// ダメージ記録リスト
	//======================
	[Serializable]
	public	class DamageListData{
		public	int						side;		// 攻撃側
		public	List<DamageGroup>		damageGroup;// グループ区別なし
		// ブースト
		public	bool					boost;

		public  CommandCategory			category;	// 指令カテゴリ

		// コンストラクタ
		public	DamageListData()
		{
			side	= -1;
			damageGroup = new List<DamageGroup>();
			// Three groups per action; the index of a group is the `no` argument in the methods
			// below.
			for( int i=0;i<3;i++ ){
				damageGroup.Add( new DamageGroup() );
			}
			boost	= false;
			category = new CommandCategory();
		}
		//==========================
		// OnBoost
		// boost対策
		//==========================
		public	bool	OnBoost()
		{
			// An assignment expression: it sets boost and returns true.
			return boost = true;
		}
		//==========================
		// SetCategory
		//==========================
		public	void	SetCategory( CommandCategory cc )
		{
			// Copies type and id into this record's own category object instead of keeping a
			// reference to cc.
			category.type = cc.type;
			category.id = cc.id;
		}

		//==============================
		// CheckHit
		//==============================
		public	int		CheckHit( int no, int gno )
		{
			ItemDataSet	it = null;
			int		hit = -1;
			SkillDataSet	sk = null;
			// Finds the skill behind the command. With type 0, category.id is a skill id.
			// Otherwise it is an item index, and only an item of type 1 leads to a skill, through
			// article.effect.
			if( category.type == 0){
				sk = gameDatas.Instance.userData.SkillData.Find(a => a.id == category.id );
			} else {
				if( ( it = gameDatas.Instance.userData.userItem.Find(a => a.index == category.id ) ) != null ){
					if( it.type == 1 ){
						sk = gameDatas.Instance.userData.SkillData.Find(a => a.id == it.article.effect );
					}
				}
			}
			// For a found skill whose type is neither 2 nor 3, returns the recorded flag word;
			// this is -1 when the slot is empty or when no is out of range. Skills of type 2 or 3,
			// and commands that resolve to no skill, always return 1.
			if( sk != null && sk.type != 2 && sk.type != 3 ){
				if( no < damageGroup.Count ){
					hit = damageGroup[no].CheckHitSwitch( gno );
				}
			} else {
				hit = 1;
			}

			return hit;
		}
		//==============================
		// SetDamage
		//==============================
		public	void	SetDamage( int no, int gno, BtlDmgList bdl, bool criflg, bool resist, bool block )
		{
			// Boost scales each stored value by 1.15 and the int cast drops the fraction; for
			// example 10 becomes 11.
			float		boo = boost ? 1.15f : 1.0f;

			if( bdl != null ){
				// For HP and for MP separately, the attack value is used before the recovery
				// value. A value is recorded only when its check returns more than zero, so with
				// bdl null or every check at zero nothing is written, not even a hit flag.
				if( bdl.CheckHPAT() > 0 ){
					damageGroup[no].SetDamage( gno, (int)( bdl.hpAT.val*boo ), criflg, resist, block );
				} else
				if( bdl.CheckHPRE() > 0 ){
					damageGroup[no].SetDamage( gno, (int)( bdl.hpRE.val*boo ), criflg, resist, block );
				}
				if( bdl.CheckMPAT() > 0 ){
					damageGroup[no].SetDamageMP( gno, (int)( bdl.mpAT.val*boo ), criflg, resist, block );
				} else
				if( bdl.CheckMPRE() > 0 ){
					damageGroup[no].SetDamageMP( gno, (int)( bdl.mpRE.val*boo ), criflg, resist, block );
				}
			}
		}

		//==============================
		// SetDamage
		//==============================
		public	int		SetDamage( int no, int gno, int dmg, bool criflg, bool resist, bool block )
		{
			if( boost ){
				damageGroup[no].SetDamage( gno, (int)( dmg*1.15f ), criflg, resist, block );
			} else {
				damageGroup[no].SetDamage( gno, dmg, criflg, resist, block );
			}

			// Returns the value actually stored, after any boost.
			return damageGroup[no].damage[gno];
		}

		//==============================
		// SetDamageMP
		//==============================
		public	int		SetDamageMP( int no, int gno, int dmg, bool criflg, bool resist, bool block )
		{
			if( boost ){
				damageGroup[no].SetDamageMP( gno, (int)( dmg*1.15f ), criflg, resist, block );
			} else {
				damageGroup[no].SetDamageMP( gno, dmg, criflg, resist, block );
			}

			return damageGroup[no].damageMP[gno];
		}

		//==============================
		// SetBuff
		//==============================
		public	void	SetBuff( int no, int gno, Buff bf )
		{
			damageGroup[no].SetBuff(gno, bf);
		}

		//==============================
		// PackOver
		//==============================
		public	void	PackOver( int gno, int dist, int stt )
		{
			// Only gno is range-checked here; dist and stt go to DamageGroup.PackOver unchecked.
			if( gno < damageGroup.Count ){
				damageGroup[gno].PackOver( dist, stt );
			}
		}

	};

	//**************************************************************************************************
	//==================================================================================================

	//==================================================================================================
	// 記録した値を呼び出して表示を生成するクラス
	//==================================================================================================
	[Serializable]
	public class DamageList
	{
		/// <summary>
		/// One entry per action, indexed by the attcnt argument below.
		/// </summary>
		public	List<DamageListData>	member;
		//***********************
		// Damageリストの配列
		//***********************
		public	DamageList()
		{
			member = new List<DamageListData>();
		}


		//===================================
		//DelDamageMonster( int attcnt, int no, List<bool> delflg )
		// 記録を消す
		public	void	DelDamageMonster( int attcnt, int no, List<bool> delflg )
		{
			// For every action after attcnt, removes the slots flagged in delflg from group no by
			// packing the following slots onto each one. Indices run from high to low so a removal
			// never moves a slot that is still to be processed. With flags at 1 and 3, slot 3 is
			// packed first and then slot 1; in ascending order, the original slot 3 would already
			// have moved to 2.
			for( int i=attcnt + 1; i< member.Count; i++ ){
				for( int j=delflg.Count-1; j >= 0; j-- ){
					if( delflg[j] == true ){
						// Leaves the last slot out, since there is no later slot to pack onto it.
						if( j + 1 < member[i].damageGroup[no].damage.Count ){
							member[i].PackOver( no,j,j+1 );
						}
					}
				}
			}

			// Only logs the flag word, damage and buffs of every slot in action attcnt, group no;
			// nothing is changed.
			for( int i=0;i<member[attcnt].damageGroup[no].damage.Count;i++ ){
				Debug.Log( "member["+attcnt+"].damageGroup["+no+"]    hitSwitch["+i+"] = " + member[attcnt].damageGroup[no].hitSwitch[i] + "    damage["+i+"] = " + member[attcnt].damageGroup[no].damage[i] );

				for( int j=0;j<member[attcnt].damageGroup[no].buffList[i].data.Count;j++ ){
					Debug.Log( "id["+j+"] = " + member[attcnt].damageGroup[no].buffList[i].data[j].id  + "    power = " + member[attcnt].damageGroup[no].buffList[i].data[j].power  + "    remain = " + member[attcnt].damageGroup[no].buffList[i].data[j].remain );
				}
			}
		}
	};


	//***********************************************************************************************
	// 行動順を決めるためのクラス
	//===============================================================================================
	[Serializable]
	public class InitiativeListData
	{
		public	int		side;	// 攻撃側
		public	int		no;		// 行動順を設定する番号
		public	int		gno;	// グループ番号
		public	float	val;		// 行動順を決める値
		public	int		cmdIdx;		// 行動順指令のインデックス
		public	int		switchSort;	// スワップソート方法の種類

		// 初期化
		public	InitiativeListData()
		{
			// -1 marks fields that are not yet set; val starts at 0.
			side = -1;
			no = -1;
			gno = -1;
			val = 0;	// 行動順を決める値
			cmdIdx = -1;		
			switchSort = 0;
		}
		// コピー
		public	InitiativeListData( InitiativeListData dat )
		{
			// Copies all six fields; the Set overloads below do the same onto an existing
			// instance.
			side = dat.side;
			no = dat.no;
			gno = dat.gno;
			val = dat.val;	// 行動順を決める値
			cmdIdx = dat.cmdIdx;
			switchSort = dat.switchSort;
		}
		// 記録
		public	InitiativeListData( int wkside, int wkno, int wkgno, float wkval, int wkcmdIdx, int wkswSort )
		{
			side = wkside;
			no = wkno;
			gno = wkgno;
			val = wkval;	// 行動順を決める値
			cmdIdx = wkcmdIdx;
			switchSort = wkswSort;
		}
		// 記録
		public	void	Set( InitiativeListData dat )
		{
			side = dat.side;
			no = dat.no;
			gno = dat.gno;
			val = dat.val;	// 行動順を決める値
			cmdIdx = dat.cmdIdx;
			switchSort = dat.switchSort;
		}
		// 記録
		public	void	Set( int wkside, int wkno, int wkgno, float wkval, int wkcmdIdx, int wkswSort )
		{
			side = wkside;
			no = wkno;
			gno = wkgno;
			val = wkval;	// 行動順を決める値
			cmdIdx = wkcmdIdx;
			switchSort = wkswSort;
		}
	};
	//======================================================================================================
}		// BattleSystem
