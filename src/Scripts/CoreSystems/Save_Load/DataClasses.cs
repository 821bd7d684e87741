/*
 * Represents a cell on a 50×50 grid whose x and z must stay in 0..49. It converts between cells, a
 * linear index and Unity world units at 3 units per cell. Setters that receive out-of-range input
 * reset the position to (0,0) and return false. Arithmetic methods either refuse a move that would
 * leave the grid or clamp it to the edge. Comparison and adjacency helpers take small integer
 * codes to pick the test.
 */
using System;
using UnityEngine;

[Serializable]
public class NTPositionXZ : NTPositionXZMember
{
	public NTPositionXZ(NTPositionXZ nxz)
	{
		// Each axis is checked on its own, so (60, 7) becomes (0, 7); XZSet instead resets both
		// axes when either is bad.
		this.x = ((nxz.x < 0 || nxz.x >= 50) ? 0 : nxz.x);
		this.z = ((nxz.z < 0 || nxz.z >= 50) ? 0 : nxz.z);
	}

	public NTPositionXZ(int ix, int iz)
	{
		this.x = ((ix < 0 || ix >= 50) ? 0 : ix);
		this.z = ((iz < 0 || iz >= 50) ? 0 : iz);
	}

	public int XZ2No()
	{
		// Row-major index in 0..2499. For example, (2,3) gives 2·50+3 = 103.
		return this.x * 50 + this.z;
	}

	public float XZ2UnityX()
	{
		return this.x * 3;
	}

	public float XZ2UnityZ()
	{
		return this.z * 3;
	}

	public bool XZSet(int ix, int iz)
	{
		bool result;
		if (ix >= 0 && ix < 50 && iz >= 0 && iz < 50)
		{
			this.x = ix;
			this.z = iz;
			result = true;
		}
		else
		{
			this.x = (this.z = 0);
			result = false;
		}
		return result;
	}

	public bool NTXZSet(NTPositionXZ nxz)
	{
		bool result;
		if (nxz.x >= 0 && nxz.x < 50 && nxz.z >= 0 && nxz.z < 50)
		{
			this.x = nxz.x;
			this.z = nxz.z;
			result = true;
		}
		else
		{
			this.x = (this.z = 0);
			result = false;
		}
		return result;
	}

	public bool Unity2XZSet(Vector3 xz)
	{
		// The value is rounded, divided by 3, then truncated toward zero: x = 7.4 → 7 → 2.33 → 2.
		// A small negative such as −1.4 becomes 0 and is accepted.
		this.x = (int) (Mathf.Round(xz.x) / 3f);
		this.z = (int) (Mathf.Round(xz.z) / 3f);
		bool result;
		if (this.x >= 0 && this.x < 50 && this.z >= 0 && this.z < 50)
		{
			result = true;
		}
		else
		{
			this.x = (this.z = 0);
			result = false;
		}
		return result;
	}

	public bool Point2XZSet(Vector3 xz)
	{
		// The half-cell offset changes the result: x = 4.2 → 5.7 → 6 → 2, while Unity2XZSet maps
		// 4.2 to 1.
		this.x = (int) (Mathf.Round(xz.x + 1.5f) / 3f);
		this.z = (int) (Mathf.Round(xz.z + 1.5f) / 3f);
		bool result;
		if (this.x >= 0 && this.x < 50 && this.z >= 0 && this.z < 50)
		{
			result = true;
		}
		else
		{
			this.x = (this.z = 0);
			result = false;
		}
		return result;
	}

	/// <summary>
	/// Codes 1 to 6 select &lt;, &lt;=, ==, &gt;=, &gt;, != and the test must hold on both axes;
	/// any other code gives false. With code 6, (1,2) against (1,5) is false because x matches.
	/// </summary>
	public bool CompXZ(NTPositionXZ xz, int sw)
	{
		bool result = false;
		switch (sw)
		{
			case 1:
				if (this.x < xz.x && this.z < xz.z)
				{
					result = true;
				}
				break;
			case 2:
				if (this.x <= xz.x && this.z <= xz.z)
				{
					result = true;
				}
				break;
			case 3:
				if (this.x == xz.x && this.z == xz.z)
				{
					result = true;
				}
				break;
			case 4:
				if (this.x >= xz.x && this.z >= xz.z)
				{
					result = true;
				}
				break;
			case 5:
				if (this.x > xz.x && this.z > xz.z)
				{
					result = true;
				}
				break;
			case 6:
				if (this.x != xz.x && this.z != xz.z)
				{
					result = true;
				}
				break;
		}
		return result;
	}

	/// <summary>
	/// Uses the same 1 to 6 codes as CompXZ, but on the x axis alone; CompZ does the same for z.
	/// </summary>
	public bool CompX(NTPositionXZ xz, int sw)
	{
		bool result = false;
		switch (sw)
		{
			case 1:
				if (this.x < xz.x)
				{
					result = true;
				}
				break;
			case 2:
				if (this.x <= xz.x)
				{
					result = true;
				}
				break;
			case 3:
				if (this.x == xz.x)
				{
					result = true;
				}
				break;
			case 4:
				if (this.x >= xz.x)
				{
					result = true;
				}
				break;
			case 5:
				if (this.x > xz.x)
				{
					result = true;
				}
				break;
			case 6:
				if (this.x != xz.x)
				{
					result = true;
				}
				break;
		}
		return result;
	}

	public bool CompZ(NTPositionXZ xz, int sw)
	{
		bool result = false;
		switch (sw)
		{
			case 1:
				if (this.z < xz.z)
				{
					result = true;
				}
				break;
			case 2:
				if (this.z <= xz.z)
				{
					result = true;
				}
				break;
			case 3:
				if (this.z == xz.z)
				{
					result = true;
				}
				break;
			case 4:
				if (this.z >= xz.z)
				{
					result = true;
				}
				break;
			case 5:
				if (this.z > xz.z)
				{
					result = true;
				}
				break;
			case 6:
				if (this.z != xz.z)
				{
					result = true;
				}
				break;
		}
		return result;
	}

	public bool CompArea1(NTPositionXZ st, NTPositionXZ ed)
	{
		// The rectangle is inclusive and expects st ≤ ed on both axes; if they are reversed it
		// never matches. CompArea2 is the exclusive version.
		return (this.x >= st.x && this.x <= ed.x && this.z >= st.z && this.z <= ed.z) ? true : false;
	}

	public bool CompArea2(NTPositionXZ st, NTPositionXZ ed)
	{
		return (this.x > st.x && this.x < ed.x && this.z > st.z && this.z < ed.z) ? true : false;
	}

	/// <summary>
	/// Steps forward in row-major order with one carry into x: (3,48)+5 → (4,3). At x = 49 the
	/// carry fails, and the position is left unchanged with false returned. A single carry keeps z
	/// in range only for ad up to 50.
	/// </summary>
	public bool Add(int ad)
	{
		int num = this.x;
		int num2 = this.z;
		bool result = true;
		num2 += ad;
		if (num2 >= 50)
		{
			num2 -= 50;
			num++;
			if (num >= 50)
			{
				result = false;
			}
		}
		if (result)
		{
			this.x = num;
			this.z = num2;
		}
		return result;
	}

	/// <summary>
	/// Mirror of Add with one borrow: (4,3)−5 → (3,48). Borrowing below x = 0 leaves the position
	/// unchanged and returns false.
	/// </summary>
	public bool Sub(int ad)
	{
		int num = this.x;
		int num2 = this.z;
		bool result = true;
		num2 -= ad;
		if (num2 < 0)
		{
			num2 += 50;
			num--;
			if (num < 0)
			{
				result = false;
			}
		}
		if (result)
		{
			this.x = num;
			this.z = num2;
		}
		return result;
	}

	public bool AddX(int ad)
	{
		bool result;
		// Only the upper bound is checked, so a negative ad is applied without a lower-bound test.
		if (this.x + ad <= 49)
		{
			this.x += ad;
			result = true;
		}
		else
		{
			result = false;
		}
		return result;
	}

	public bool AddZ(int ad)
	{
		bool result;
		if (this.z + ad <= 49)
		{
			this.z += ad;
			result = true;
		}
		else
		{
			result = false;
		}
		return result;
	}

	public void AddX2(int ad)
	{
		// Clamps instead of refusing, so x = 45 with ad 10 gives 49.
		this.x = ((this.x + ad < 49) ? (this.x + ad) : 49);
	}

	public void AddZ2(int ad)
	{
		this.z = ((this.z + ad < 49) ? (this.z + ad) : 49);
	}

	public bool AddXZ(int ad)
	{
		bool result;
		// Both axes move together or not at all, so one axis at 49 blocks the whole move.
		if (this.x + ad <= 49 && this.z + ad <= 49)
		{
			this.x += ad;
			this.z += ad;
			result = true;
		}
		else
		{
			result = false;
		}
		return result;
	}

	public bool SubX(int sb)
	{
		bool result;
		if (this.x - sb >= 0)
		{
			this.x -= sb;
			result = true;
		}
		else
		{
			result = false;
		}
		return result;
	}

	public bool SubZ(int sb)
	{
		bool result;
		if (this.z - sb >= 0)
		{
			this.z -= sb;
			result = true;
		}
		else
		{
			result = false;
		}
		return result;
	}

	public void SubX2(int sb)
	{
		// Floors at 0 instead of refusing, so x = 3 with sb 5 gives 0.
		this.x = ((this.x - sb > 0) ? (this.x - sb) : 0);
	}

	public void SubZ2(int sb)
	{
		this.z = ((this.z - sb > 0) ? (this.z - sb) : 0);
	}

	public bool SubXZ(int sb)
	{
		bool result;
		if (this.x - sb >= 0 && this.z - sb >= 0)
		{
			this.x -= sb;
			this.z -= sb;
			result = true;
		}
		else
		{
			result = false;
		}
		return result;
	}

	/// <summary>
	/// Returns 0 to 3 when this cell is the +z, +x, −z or −x neighbour of xz and bit 1, 2, 4 or 8
	/// is set in dirBit. It returns 10000 for the same cell and −1 otherwise. Example: this (5,6),
	/// xz (5,5), dirBit 1 → 0; with dirBit 2 → −1.
	/// </summary>
	public int XZDirCheck(NTPositionXZ xz, int dirBit)
	{
		int result = -1;
		if (this.x == xz.x && this.z == xz.z + 1 && (dirBit & 1) > 0)
		{
			result = 0;
		}
		else if (this.x == xz.x + 1 && this.z == xz.z && (dirBit & 2) > 0)
		{
			result = 1;
		}
		else if (this.x == xz.x && this.z == xz.z - 1 && (dirBit & 4) > 0)
		{
			result = 2;
		}
		else if (this.x == xz.x - 1 && this.z == xz.z && (dirBit & 8) > 0)
		{
			result = 3;
		}
		else if (this.x == xz.x && this.z == xz.z)
		{
			result = 10000;
		}
		return result;
	}

	/// <summary>
	/// The direction is the reverse of XZDirCheck. Here sw 1 is true when xz lies at +z from this
	/// cell. Any sw other than 1, 2, 4 or 8 accepts all four neighbours, and the same cell is
	/// always false.
	/// </summary>
	public bool XZDirCheck2(NTPositionXZ xz, int sw)
	{
		bool flag;
		switch (sw) {
		case 1:
			flag = (this.x == xz.x && this.z + 1 == xz.z);
			break;
		case 2:
			flag = (this.x + 1 == xz.x && this.z == xz.z);
			break;
		case 4:
			flag = (this.x == xz.x && this.z - 1 == xz.z);
			break;
		case 8:
			flag = (this.x - 1 == xz.x && this.z == xz.z);
			break;
		default:
			flag = false;
			if (this.x == xz.x && this.z + 1 == xz.z) flag = true;
			else if (this.x == xz.x && this.z - 1 == xz.z) flag = true;
			else if (this.x + 1 == xz.x && this.z == xz.z) flag = true;
			else if (this.x - 1 == xz.x && this.z == xz.z) flag = true;
			break;
		}
		return flag;
	}
}
