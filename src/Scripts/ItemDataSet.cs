/*
 * Describes one item, used both for master entries and for the user's owned copies. CreateItem2
 * copies an entry, and CreateItem clears the equipping character on that copy and can add a unique
 * number. The count methods change one entry of the count array, and GetSkill finds the skill an
 * item uses by looking up article.effect among the user's skills.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class ItemDataSet
{
	public string		id;				// 識別ID
	public int			index;			// 所持品番号
	public string		name;			// 名称
	public int			type;			// 種別　1:消費(重ねる) 2:固有
	public int			category;		// 分類
	public int			grade;			// 等級
	public int			rank;			// ランク
	public string		equipment;		// 装備部位
	public int			colors;			// 色構成
	public int			socketType;		// 属性
	public Sockets		sockets;		// 魔石ソケット
	public string		stoneInfo;		// 魔石の略称
	public Article		article;		// 使用効果
	public LimitData	limit;			// ダメージ上限
	public AbilityData	addStatus;		// 装備効果
	public EquipLimit	equipLimit;		// 装備制限
	public List<Efficacy> efficacy;		// 付与効果
	public int			priceUnique;	// 価格
	public string		comment;		// 解説
	public List<string>	image;			// アイコン
	/// <summary>
	/// Holds three entries; the count methods take the entry index as no.
	/// </summary>
	public int[]		count;			// 個数　1:バッグ 2:倉庫
	public int			hangar;			// 装備しているキャラID
	public string		unique;			// 固有番号

	//===========================================
	//  Contractor
	//===========================================
	public ItemDataSet ()
	{
		this.id = string.Empty;
		this.index = -1;
		this.name = string.Empty;
		this.type = 1;
		this.category = 0;
		this.grade = 0;
		this.rank = 0;
		this.equipment = "未装";
		this.colors = (int)SocketColor.NONE;
		this.socketType = (int)Attribute.NONE;
		this.sockets = new Sockets ();
		this.stoneInfo = string.Empty;
		this.article = new Article ();
		this.limit = new LimitData ();
		this.addStatus = new AbilityData ();
		this.equipLimit = new EquipLimit ();
		this.efficacy = new List<Efficacy> ();
		this.priceUnique = 0;
		this.comment = string.Empty;
		this.image = new List<string> (){ string.Empty };
		this.count = new int[]{ 0, 0, 0 };
		this.hangar = -1;
		this.unique = string.Empty;
	}
	//===========================================
	//  copyContractor
	//===========================================
	public ItemDataSet ( ItemDataSet dat )
	{
		this.id = dat.id;
		this.index = dat.index;
		this.name = dat.name;
		this.type = dat.type;
		this.category = dat.category;
		this.grade = dat.grade;
		this.rank = dat.rank;
		this.equipment = dat.equipment;
		this.colors = dat.colors;
		this.socketType = dat.socketType;
		this.sockets = new Sockets ( dat.sockets );
		this.stoneInfo = dat.stoneInfo;
		this.article = new Article ( dat.article );
		this.limit = new LimitData ( dat.limit );
		this.addStatus = new AbilityData ( dat.addStatus );
		this.equipLimit = new EquipLimit ( dat.equipLimit );
		this.efficacy = CloneObj.CloneObject<List<Efficacy>> ( dat.efficacy );
		this.priceUnique = dat.priceUnique;
		this.comment = dat.comment;
		this.image = CloneObj.CloneObject<List<string>> ( dat.image );
		// Array.Clone gives a new array, so the copy's counts change apart from the source's.
		this.count = (int[])dat.count.Clone ();
		this.hangar = dat.hangar;
		this.unique = dat.unique;
	}
	//===========================================
	//  個数
	//===========================================
	public void AddCount ( int no, int val )
	{
		this.count[no] += val;
	}
	public void SubCount ( int no, int val )
	{
		// Never goes below 0: a count of 3 minus 5 gives 0.
		this.count[no] = ( this.count[no] > val ) ? this.count[no] - val : 0;
	}
	public bool CheckCount ( int no )
	{
		return ( this.count[no] > 0 );
	}
	//===========================================
	//  入手時の生成　u:固有番号を付ける
	//===========================================
	public void CreateItem ( bool u )
	{
		this.hangar = -1;
		if ( u ) {
			// Random.Range with ints excludes the upper bound, so the suffix runs from 0 to
			// 999999.
			this.unique = this.id + "-" + UnityEngine.Random.Range ( 0, 1000000 );
		}
	}
	public ItemDataSet CreateItem2 ( bool u = true )
	{
		// CreateItem acts on the copy, so the entry this is called on keeps its hangar and unique.
		ItemDataSet it = new ItemDataSet ( this );
		it.CreateItem ( u );
		return ( it );
	}
	//===========================================
	//  使用時のスキル
	//===========================================
	public SkillDataSet GetSkill ()
	{
		// Gives null when the user's SkillData has no skill with the article.effect id.
		return ( gameDatas.Instance.userData.SkillData.Find ( a => a.id == this.article.effect ) );
	}
	//===========================================
	//  魔石の効果　装着している数
	//===========================================
	public float GetMstoneEffect ( int msid )
	{
		// Counts the mounted stones with this id, so two matching stones give 2.
		return ( this.sockets.mStone.FindAll ( a => a.id == msid ).Count );
	}
	//	付与効果の数による効果
	public int CalMStonePower ( int msid, int cnt )
	{
		return ( cnt );
	}
}
