/*
 * Holds a stat block: two HPMP gauges plus six integer stats. AddAll folds another block's maxima
 * and stats into this one, so a running total can be built with Clear followed by repeated AddAll
 * calls.
 */
using System;
using System.Xml.Serialization;

[Serializable]
//! 能力情報（全て）
public class AbilityData
{
	public AbilityData()
	{
		hp = new HPMP();	mp = new HPMP();
		pow = 0;			def = 0;
		agi = 0;			tec = 0;
		mnd = 0;			she = 0;
	}
	public AbilityData(AbilityData dat)
	{
		hp = new HPMP(dat.hp);		mp = new HPMP(dat.mp);
		pow = dat.pow;				def = dat.def;
		agi = dat.agi;				tec = dat.tec;
		mnd = dat.mnd;				she = dat.she;
	}
	/// <summary>
	/// Unlike the copy constructor, this keeps the existing hp and mp objects and overwrites their
	/// values, so other holders of those objects see the change.
	/// </summary>
	public void Set(AbilityData dat)
	{
		hp.Set(dat.hp);		mp.Set(dat.mp);
		pow = dat.pow;		def = dat.def;
		agi = dat.agi;		tec = dat.tec;
		mnd = dat.mnd;		she = dat.she;
	}
	//! パワー加算
	public void AddPow(int val)
	{
		pow += val;
	}
	//! ディフェンス加算
	public void AddDef(int val)
	{
		def += val;
	}
	//! エージリティ加算
	public void AddAgi(int val)
	{
		agi += val;
	}
	//! テクニーク加算
	public void AddTec(int val)
	{
		tec += val;
	}
	//! マインド加算
	public void AddMnd(int val)
	{
		mnd += val;
	}
	//! シールド加算
	public void AddShe(int val)
	{
		she += val;
	}
	//! 能力情報(HP/MP含む)加算
	public void AddAll(AbilityData dat)
	{
		// Only max is taken from dat. Max() then sets the current value to the new maximum, so
		// every AddAll refills HP and MP.
		hp.AddMax( dat.hp.max );	hp.Max();
		mp.AddMax( dat.mp.max );	mp.Max();
		AddPow( dat.pow );
		AddDef( dat.def );
		AddAgi( dat.agi );
		AddTec( dat.tec );
		AddMnd( dat.mnd );
		AddShe( dat.she );
	}
	//! 能力情報(HP/MP含む)クリア
	public void Clear()
	{
		// Only the maxima are zeroed, and hp.now and mp.now keep their values.
		hp.max = 0;		mp.max = 0;
		pow = 0;		def = 0;
		agi = 0;		tec = 0;
		mnd = 0;		she = 0;
	}
	public HPMP hp;		//!< HP情報
	public HPMP mp;		//!< MP情報
	public int pow;		//!< パワー
	public int def;		//!< ディフェンス
	public int agi;		//!< エージリティ
	public int tec;		//!< テクニーク
	public int mnd;		//!< マインド
	public int she;		//!< シールド
}
