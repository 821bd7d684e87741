/*
 * Provides weighted random drawing, a half-day clock and option settings with defaults.
 * NTRandomSelect keeps a list of entries, each with an id, a weight and a cost. It draws ids in
 * proportion to weight and removes what it draws when drawing several. NTTurnCount counts 144
 * five-minute steps per half day, flips between day and night, and derives hour and minute from
 * the count. The option classes group volume, dialog, battle and dungeon settings, each created in
 * its default state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One drawable entry: id is what a draw returns, val is its relative weight, and use is a cost
/// checked against the budget in Gets(sel, nowmp).
/// </summary>
[Serializable]
public class NTRSDat
{
	public int id;

	public int val;

	public int use;

	public NTRSDat()
	{
		this.id = -1;
		this.val = 0;
		this.use = 0;
	}

	public NTRSDat(NTRSDat dat)
	{
		this.id = dat.id;
		this.val = dat.val;
		this.use = dat.use;
	}

	public NTRSDat(int i, int v)
	{
		this.id = i;
		this.val = v;
		this.use = 0;
	}

	public NTRSDat(int i, int v, int u)
	{
		this.id = i;
		this.val = v;
		this.use = u;
	}
}

[Serializable]
public class NTRandomSelect
{
	public List<NTRSDat> dat;

	public NTRandomSelect()
	{
		this.dat = new List<NTRSDat>();
	}

	public NTRandomSelect(NTRandomSelect dt)
	{
		// Copies the list but not the entries, so draws that remove entries here leave the source
		// list intact while the same NTRSDat objects are shared.
		this.dat = new List<NTRSDat>(dt.dat);
	}

	public void Set(NTRandomSelect dt)
	{
		this.dat = new List<NTRSDat>(dt.dat);
	}

	public void AllClear()
	{
		this.dat.Clear();
	}

	public void Add(int v)
	{
		// Ids come from Count+1 and so start at 1; mixing this with the explicit-id overloads can
		// produce duplicate ids.
		this.dat.Add(new NTRSDat(this.dat.Count + 1, v));
	}

	public void Add(int i, int v)
	{
		this.dat.Add(new NTRSDat(i, v));
	}

	public void Add(int i, int v, int u)
	{
		this.dat.Add(new NTRSDat(i, v, u));
	}

	/// <summary>
	/// Returns the first index whose running weight sum exceeds v. With weights [3,0,5] and v = 3,
	/// the sums are 3, 3, 8, so the result is 2. Zero-weight entries are never picked, and a v at
	/// or above the total returns Count.
	/// </summary>
	public int PositionCheck(int v)
	{
		int num = 0;
		int i;
		for (i = 0; i < this.dat.Count; i++)
		{
			num += this.dat[i].val;
			if (num > v)
			{
				break;
			}
		}
		return i;
	}

	/// <summary>
	/// Draws without replacement and removes each drawn entry from dat, so the object is used up.
	/// The loop stops early when the list is empty or the total weight is not positive.
	/// </summary>
	public List<int> Gets(int sel)
	{
		List<int> list = new List<int>();
		if (this.dat.Count > 0)
		{
			int num;
			int num2;
			int num3;
			for (int i = 0; i < sel; i++)
			{
				if (this.dat.Count > 0)
				{
					num = 0;
					for (int j = 0; j < this.dat.Count; j++)
					{
						num += this.dat[j].val;
					}
					if (num <= 0)
					{
						break;
					}
					num2 = UnityEngine.Random.Range(0, num);
					num3 = this.PositionCheck(num2);
					list.Add(this.dat[num3].id);
					this.dat.RemoveAt(num3);
				}
				else
				{
					break;
				}
			}
		}
		return list;
	}

	public int Gets()
	{
		int num = 0;
		int index;
		int result = -1;
		if (this.dat.Count > 0)
		{
			for (int i = 0; i < this.dat.Count; i++)
			{
				num += this.dat[i].val;
			}
			// Random.Range with ints excludes the maximum, giving 0..num−1, which PositionCheck
			// maps onto an entry.
			index = UnityEngine.Random.Range(0, num);
			result = (num > 0) ? this.dat[this.PositionCheck(index)].id : -1;
		}
		return result;
	}

	/// <summary>
	/// Before each draw, entries whose cost exceeds the remaining budget are removed, and after it
	/// the drawn cost is subtracted. Example: budget 10 and costs [4,7,3]. Drawing the 7 leaves 3,
	/// which removes the 4, so only the 3 can follow.
	/// </summary>
	public List<int> Gets(int sel, int nowmp)
	{
		List<int> list = new List<int>();
		bool flag = false;
		int num;
		int num2;
		int num3;
		if (this.dat.Count > 0)
		{
			for (int i = 0; i < sel; i++)
			{
				this.dat.RemoveAll(a => a.use > nowmp);
				if (this.dat.Count > 0)
				{
					num = 0;
					for (int j = 0; j < this.dat.Count; j++)
					{
						if (this.dat[j].use <= nowmp)
						{
							num += this.dat[j].val;
							flag = true;
						}
					}
					if (flag)
					{
						num2 = UnityEngine.Random.Range(0, num);
						num3 = this.PositionCheck(num2);
						// If every remaining weight is 0, Range(0,0) yields 0 and PositionCheck
						// returns Count, so this check ends the loop.
						if (this.dat.Count <= num3)
						{
							break;
						}
						list.Add(this.dat[num3].id);
						nowmp -= this.dat[num3].use;
						this.dat.RemoveAt(num3);
					}
					else
					{
						break;
					}
				}
				else
				{
					break;
				}
			}
		}
		return list;
	}
}

[Serializable]
public class NTTurnCount
{
	/// <summary>
	/// Steps elapsed in the current half day, 0..143; each step is 5 minutes, so 144 steps make 12
	/// hours.
	/// </summary>
	public int count;

	public bool dayFlg;

	public int totalDay;

	public int hour;

	public int minute;

	public NTTurnCount()
	{
		this.count = 0;
		this.dayFlg = true;
		this.totalDay = 0;
		this.hour = 6;
		this.minute = 0;
	}

	/// <summary>
	/// Only count and dayFlg are copied. totalDay, hour and minute stay 0 here, not at the 6:00
	/// that the default constructor sets.
	/// </summary>
	public NTTurnCount(NTTurnCount dat)
	{
		this.count = dat.count;
		this.dayFlg = dat.dayFlg;
	}

	public NTTurnCount(int t, bool f)
	{
		this.count = t;
		this.dayFlg = f;
	}

	public void Set(NTTurnCount dat)
	{
		this.count = dat.count;
		this.dayFlg = dat.dayFlg;
	}

	public void Set(int t, bool f)
	{
		this.count = t;
		this.dayFlg = f;
	}

	/// <summary>
	/// Returns day, hour, minute, 1 for day or 2 for night, and the fraction of the half elapsed;
	/// count 72 gives 0.5.
	/// </summary>
	public double[] GetTime()
	{
		return new double[]
		{
			this.totalDay,
			this.hour,
			this.minute,
			this.dayFlg ? 1.0 : 2.0,
			this.count / 144f
		};
	}

	/// <summary>
	/// Flips the half cnt times, then forces day for sw 1 or night for sw 2, and restarts the clock
	/// at the start of that half. From night with cnt 1 and sw 1, it ends at day, 6:00, with
	/// totalDay one higher.
	/// </summary>
	public void UpTurn(int cnt, int sw)
	{
		for (int i = 0; i < cnt; i++)
		{
			this.ChangeDayNight();
		}
		if ((sw == 1 && !this.dayFlg) || (sw == 2 && this.dayFlg))
		{
			this.ChangeDayNight();
		}
		this.count = 0;
		this.SetTime();
	}

	public void ChangeDayNight()
	{
		// A new day is counted only on the night-to-day flip.
		this.dayFlg = !this.dayFlg;
		if (this.dayFlg)
		{
			this.totalDay++;
		}
	}

	public void SetTime()
	{
		// Day starts at 6:00 and night at 18:00, with hours past 23 wrapped. Night count 90 gives
		// 90/12 + 18 = 25 → 1, and minute (90 % 12)·5 = 30, so 1:30.
		int num = (!this.dayFlg) ? (this.count / 12 + 18) : (this.count / 12 + 6);
		this.hour = ((num <= 23) ? num : (num - 24));
		this.minute = this.count % 12 * 5;
	}

	public void Inc()
	{
		if (this.count < 143)
		{
			this.count++;
		}
		else
		{
			// The count wraps to 0 instead of reaching 144, and the half flips at the same moment.
			this.ChangeDayNight();
			this.count = 0;
		}
		this.SetTime();
	}

	public void Add(int ad)
	{
		// Carries over at most one half: count 140 plus 10 flips the half and leaves 6. The count
		// stays below 144 only when ad is at most 144.
		if (this.count + ad > 143)
		{
			this.ChangeDayNight();
			this.count = this.count + ad - 144;
		}
		else
		{
			this.count += ad;
		}
		this.SetTime();
	}

	public int GetTurn()
	{
		return this.count;
	}

	public bool GetDay()
	{
		return this.dayFlg;
	}

	public bool Comp(NTTurnCount dat)
	{
		// Ignores totalDay, so the same time of day on different days compares equal.
		return (this.dayFlg == dat.dayFlg && this.count == dat.count) ? true : false;
	}
}


[Serializable]
public class OptionDataSet
{
	public DefaultDataSet defaultOption;

	public AvgOptionDataSet avgOption;

	public AudioDataSet audioOption;

	public BattleOptionDataSet battleOption;

	public DungeonOptionDataSet dungeonOption;

	/// <summary>
	/// Each group is created in its default state, so a new OptionDataSet needs no further setup.
	/// </summary>
	public OptionDataSet()
	{
		this.defaultOption = new DefaultDataSet();
		this.avgOption = new AvgOptionDataSet();
		this.audioOption = new AudioDataSet();
		this.battleOption = new BattleOptionDataSet();
		this.dungeonOption = new DungeonOptionDataSet();
	}
}

[Serializable]
public class DefaultDataSet : IOptionDataSetBase
{
	public bool quitDialog;

	public bool quickSaveDialog;

	public bool quickLoadDialog;

	public bool sleepDialog;

	public bool battleStartDialog;

	public DefaultDataSet()
	{
		this.ResetValue();
	}

	public void ResetValue()
	{
		this.quitDialog = true;
		this.quickSaveDialog = true;
		this.quickLoadDialog = true;
		this.sleepDialog = true;
		this.battleStartDialog = true;
	}
}

[Serializable]
public class AudioDataSet : IOptionDataSetBase
{
	public float MasterVolume;

	public float BgmVolume;

	public float SystemVolume;

	public float FxVolume;

	public float VoiceVolume;

	/// <summary>
	/// The loop in ResetValue also uses 20, so a change to this size must be made in both places.
	/// </summary>
	public float[] subVoiceVolume = new float[20];

	public AudioDataSet()
	{
		this.ResetValue();
	}

	public void ResetValue()
	{
		this.MasterVolume = 1f;
		// Music starts at 0.8, and every other volume starts at 1.
		this.BgmVolume = 0.8f;
		this.SystemVolume = 1f;
		this.FxVolume = 1f;
		this.VoiceVolume = 1f;
		for (int i = 0; i < 20; i++)
		{
			this.subVoiceVolume[i] = 1f;
		}
	}
}

[Serializable]
public class BattleOptionDataSet : IOptionDataSetBase
{
	public int cutIn;

	public int autoInput;

	public bool startMessage;

	/// <summary>
	/// The defaults here come from field initializers, and the constructor does not call
	/// ResetValue. A default must therefore be changed both here and in ResetValue to stay
	/// consistent.
	/// </summary>
	public bool clickWait = true;

	public float batttleSpeed = 2.5f;

	public bool particleEffect = true;

	public BattleOptionDataSet()
	{
	}

	public void ResetValue()
	{
		this.cutIn = 0;
		this.autoInput = 0;
		this.startMessage = false;
		this.clickWait = true;
		this.batttleSpeed = 2.5f;
		this.particleEffect = true;
	}
}

[Serializable]
public class DungeonOptionDataSet : IOptionDataSetBase
{
	public DungeonOptionDataSet()
	{
	}

	public void ResetValue()
	{
	}
}
