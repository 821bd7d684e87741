/*
 * Holds soul points as a base, a maximum that the setters cap at 8, and a current value that the
 * setters keep between 0 and the maximum. Clear sets the current value to 0 and resets the maximum
 * to basic.
 */
using System;
using System.Xml.Serialization;

[Serializable]
//! ソウルポイント
public class SoulPoint
{
	public SoulPoint()
	{
		basic = 0;
		max = 0;
		now = 0;
	}
	public SoulPoint(SoulPoint dat)
	{
		basic = dat.basic;
		max = dat.max;
		now = dat.now;
	}
	public void Set(SoulPoint dat)
	{
		basic = dat.basic;
		max = dat.max;
		now = dat.now;
	}
	//! 現在値設定
	public void SetNow( int val )
	{	//現在値 > 最大値なら最大値設定
		now = val > max ? max : val;
	}
	//! 最大値設定
	public void SetMax( int val )
	{	//最大値が8より多いなら8設定
		max = val > 8 ? 8: val;
	}
	//! 現在値加算
	public void Add( int val )
	{	//現在値+val > 最大値なら最大値設定して返す
		now = now + val > max ? max : now + val;
	}
	//! 最大値加算
	public void AddMax( int val )
	{	//最大値+val > 8なら8設定して返す
		// The cap applies only from above, so SetMax(10) stores 8 and AddMax(3) on a max of 6
		// stores 8.
		max = max + val > 8 ? 8 : max + val;
	}
	//! 現在値減算
	public void Sub( int val )
	{	//現在値-val <= 0なら0設定して返す
		now = now - val > 0 ? now - val : 0;
	}
	//! 現在値比較
	public bool Check( int val )
	{
		return now >= val ? true : false;
	}
	//! SP情報クリア
	public void Clear()
	{
		ClearNow();
		ClearMax();
	}
	//! SP現在値をクリア
	public void ClearNow()
	{
		now = 0;
	}
	//! SP最大値をクリア
	public void ClearMax()
	{
		// basic is not capped, so max can exceed 8 here if basic does.
		max = basic;
	}
	public int basic;	//!< 基本SP
	public int max;		//!< 最大SP
	public int now;		//!< 現在SP
}
