/// <summary>
/// Battle ranking statistics: the largest single damage and healing values, running ulong totals
/// for both, and kill, down, resuscitation and revival counters. AddDamage and AddRepair update
/// both the total and the largest-value check.
/// </summary>
[System.Serializable]
public class RankingSet						// ランキング情報
{
	public int	damageMax;					// 最大ダメージ
	public int	repairMax;					// 最大回復量
	public ulong	damageTotal;				// 累積ダメージ
	public ulong	repairTotal;				// 累積回復量
	public int	kill;						// 累積撃破数
	public int	dead;						// 累積戦闘不能回数
	public int	resuscitation;				// (検討中)累積蘇生回数
	public int	revival;					// (検討中)累積復活(自力で復活)回数

	public RankingSet()
	{
		damageMax = 0;
		repairMax = 0;
		damageTotal = 0;
		repairTotal = 0;
		kill = 0;
		dead = 0;
		resuscitation = 0;
		revival = 0;
	}

	public RankingSet( RankingSet dat )
	{
		damageMax = dat.damageMax;
		repairMax = dat.repairMax;
		damageTotal = dat.damageTotal;
		repairTotal = dat.repairTotal;
		kill = dat.kill;
		dead = dat.dead;
		resuscitation = dat.resuscitation;
		revival = dat.revival;
	}

	public void Set( RankingSet dat )
	{
		damageMax = dat.damageMax;
		repairMax = dat.repairMax;
		damageTotal = dat.damageTotal;
		repairTotal = dat.repairTotal;
		kill = dat.kill;
		dead = dat.dead;
		resuscitation = dat.resuscitation;
		revival = dat.revival;
	}

	/// <summary>
	/// Only a strictly larger value replaces the stored maximum, so equal or smaller values leave
	/// damageMax unchanged; CheckRepairMax works the same way.
	/// </summary>
	public void CheckDamageMax( int val ){
		if( damageMax < val ){
			damageMax = val;
		}
	}

	public void CheckRepairMax( int val ){
		if( repairMax < val ){
			repairMax = val;
		}
	}

	/// <summary>
	/// Example: with damageMax 50, AddDamage(80) adds 80 to damageTotal and raises the maximum to
	/// 80; a following AddDamage(30) adds 30 but keeps the maximum at 80.
	/// </summary>
	public void AddDamage( int val ){
		damageTotal += (ulong)val;
		CheckDamageMax(val);
	}

	public void AddRepair( int val ){
		repairTotal += (ulong)val;
		CheckRepairMax(val);
	}

	public void AddKill( int val ){
		kill += val;
	}

	public void AddDead( int val ){
		dead += val;
	}

	public void AddResuscitation( int val ){
		resuscitation += val;
	}

	public void AddRevival( int val ){
		revival += val;
	}

}
