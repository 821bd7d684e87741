/*
 * Describes one equipped item: id, name, socket colour and count, stone ids, attribute and the
 * stat block it grants. It can be filled from another Equip, from raw values or from an
 * ItemDataSet. An empty id means the slot is empty, which is the state Clear and GetEquip restore.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

[Serializable]
//! 装備情報
public class Equip
{
	public Equip()
	{
		id = string.Empty;
		name = string.Empty;
		color = (int)SocketColor.NONE;
		socket = (int)SocketNum.NONE;
		stone = new List<int>() ;
		attribute = (int)Attribute.NONE;
		aggregate = new AbilityData();
	}
	public Equip(Equip dat)
	{
		id = dat.id;
		name = dat.name;
		color = dat.color;
		socket = dat.socket;
		// A null source list becomes a new empty list, so stone is never null after the copy.
		if(dat.stone != null )
		{
			stone = CloneObj.CloneObject(dat.stone);
		} else {
			stone = new List<int>() ;
		}
		attribute = dat.attribute;
		aggregate = new AbilityData(dat.aggregate);
	}
	public void Set(Equip dat)
	{
		id = dat.id;
		name = dat.name;
		color = dat.color;
		socket = dat.socket;
		if(dat.stone != null )
		{
			stone = CloneObj.CloneObject(dat.stone);
		} else {
			stone = new List<int>() ;
		}
		attribute = dat.attribute;
		// An existing aggregate object is reused and overwritten instead of replaced.
		if(aggregate != null )
		{
			aggregate.Set(dat.aggregate);
		} else {
			aggregate = new AbilityData(dat.aggregate);
		}
	}
	public void Set(string i, string na, int co, int so, int at, AbilityData adat)
	{
		id = i;
		name = na;
		color = co;
		socket = so;
		attribute = at;
		// Unlike the other setters, this one always allocates a new aggregate and leaves stone
		// untouched.
		aggregate = new AbilityData(adat);
	}
	public void SetEquip(ItemDataSet dat) {
		id = dat.id;
		name = dat.name;
		color = dat.colors;
		socket = dat.sockets.count;
		attribute = (int)dat.socketType;
		if(aggregate != null )
		{
			aggregate.Set(dat.addStatus);
		} else {
			aggregate = new AbilityData(dat.addStatus);
		}
		if (stone != null )
		{
			stone.Clear();
		} else {
			stone = new List<int>() ;
		}
		// stone is rebuilt from the ids in dat.sockets.mStone, in the order they appear there.
		foreach (MStone st in dat.sockets.mStone) {
			stone.Add(st.id);
		}
	}
	//! 装備確認
	public bool CheckEquip()
	{
		return id.Equals(string.Empty) ? false : true;
	}
	//! 装備外す
	public void GetEquip()
	{
		Clear();
	}
	//! 装備情報クリア
	public void Clear()
	{
		id = string.Empty;
		name = string.Empty;
		color = (int)SocketColor.NONE;
		socket = (int)SocketNum.NONE;
		// Assumes that stone and aggregate are non-null. aggregate.Clear zeroes the maxima and
		// stats but not the current HP and MP.
		stone.Clear() ;
		attribute = (int)Attribute.NONE;
		aggregate.Clear();
	}

	public string id;			//!< ID情報
	public string name;			//!< 名前
	public int color;			//!< 色構成
	public int socket;			//!< 宝石ソケット数
	public List<int> stone;		//!< 宝石情報
	public int attribute;		//!< 属性
	public AbilityData aggregate;	//!< 現在適用の装備効果
}
