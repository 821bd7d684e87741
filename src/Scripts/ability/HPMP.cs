/*
 * Tracks a current and a maximum value. The setters and adders clamp now to max from above, and
 * Sub clamps it at 0 from below.
 */
using System;
using System.Xml.Serialization;

[Serializable]
//! HP/MP情報
public class HPMP
{
	public HPMP()
	{
		now = 0;
		max = 0;
	}
	public HPMP(HPMP dat)
	{
		now = dat.now;
		max = dat.max;
	}
	public void Set(HPMP dat)
	{
		now = dat.now;
		max = dat.max;
	}
	//! HP/MP現在値を現在値<=最大値に補正
	public int CompNowMax()
	{
		// Applies the clamp after max has been lowered, for example now 50 with max 30 becomes 30.
		// A value already in range is returned unchanged.
		return now = now > max ? max : now;
	}
	//! HP/MP現在値設定
	public int SetNow( int val )
	{	//現在値 > 最大値なら最大値設定
		return now = val > max ? max : val;
	}
	//! HP/MP最大値設定
	public int SetMax( int val )
	{
		return max = val;
	}
	//! HP/MP現在値加算
	public int Add( int val )
	{	//現在値+val > 最大値なら最大値設定して返す
		// Only the upper bound applies here. A negative val can take now below 0, for example now
		// 5 with Add(-8) gives -3.
		return now = now + val > max ? max : now + val;
	}
	//! HP/MP最大値加算
	public int AddMax(int val)
	{
		return max += val;
	}
	//! HP/MP現在値減算
	public int Sub( int val )
	{	//現在値-val <= 0なら0設定して返す
		return now = now - val > 0 ? now - val : 0;
	}
	//! HP/MP現在値比較
	public bool Check( int val )
	{
		return now >= val ? true : false;
	}
	//! HP/MP現在値比較（0比較）
	public bool Check()
	{
		return now > 0 ? true : false;
	}
	//! HP/MP現在値最大設定
	public int Max()
	{
		UnityEngine.Debug.Log("max="+max+" → now="+now);
		return now = max;
	}
	//! HP/MP残値割合取得
	public float Per()
	{	//現在値/最大値
		// When max is 0 this is float division, so the result is NaN or infinity instead of an
		// exception.
		return ((float)now / (float)max);
	}

	public int now;		//!< 現在値
	public int max;		//!< 最大値
}
