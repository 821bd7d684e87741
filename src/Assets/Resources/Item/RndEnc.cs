/*
 * Random encounter data: RndEncList marks whether a block allows encounters, on by default.
 * RndEncRate holds a percent that starts at basic, rises by add on each Turn and is reset to basic
 * by Init or BattleEnd.
 */
using System;
[Serializable]
// ランダムエンカウント　ブロック識別情報
public class RndEncList
{
	public bool encount;			// エンカウントするブロック

	public RndEncList()
	{
		encount = true;
	}

	public bool CheckEncount()
	{
		return encount;
	}
}

[Serializable]
// ランダムエンカウント率
public class RndEncRate
{
	public int basic;				// 基本率(%)
	public int add;					// 1ターンごとの増加率(%)
	public int now;					// 現在の率(%)

	public RndEncRate()
	{
		basic = 0;
		add = 0;
		now = 0;
	}
	public RndEncRate( RndEncRate dat )
	{
		Set( dat );
	}

	public void Set( RndEncRate dat )
	{
		basic = dat.basic;
		add = dat.add;
		now = dat.now;
	}

	public void Init()
	{
		now = basic;
	}

	public void Turn()
	{
		now += add;
	}

	public bool CheckBattle()
	{
		// now 30 triggers on rolls 0 to 29; 100 or more always triggers, 0 or less never.
		return UnityEngine.Random.Range( 0, 100 ) < now;
	}

	public void BattleEnd()
	{
		now = basic;
	}
}
