/*
 * Serializable battle containers: an ordered initiative list that can regroup assault-chain
 * members and mark removed units, parallel skill-effect lists cleared together, and a skill effect
 * paired with a power and a remaining count.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

namespace BattleSystem {
	[Serializable]
	public class InitiativeList {
		public List<InitiativeListData> dat;

		public InitiativeList () {
			dat = new List<InitiativeListData> ();
		}

		/// <summary>
		/// When ac.flg is set, every side-0 entry whose no is in ac.member is pulled out and
		/// reinserted as one block at the index of the first match, keeping their order; for
		/// example [A, x, B] with A and B as members becomes [A, B, x].
		/// </summary>
		public void AssaultSort (AssaultChainData ac) {
			List<InitiativeListData> wkAssaultIni = new List<InitiativeListData> ();
			int wkCnt = -1;
			if (ac.flg == true) {
				int c = 0;
				while (c < dat.Count) {
					if (dat [c].side == 0 && ac.member.FindIndex (a => a == dat [c].no) > -1) {
						wkAssaultIni.Add(new InitiativeListData(dat [c]));
						// c is not advanced after RemoveAt, because the next entry shifts into
						// index c.
						wkCnt = (wkCnt == -1) ? c:wkCnt;
						dat.RemoveAt(c);
					} else {
						c++;
					}
				}
				if (wkAssaultIni.Count > 0) {
					dat.InsertRange (wkCnt, wkAssaultIni);
				}
			}
		}

		public void Add () {
			dat.Add (new InitiativeListData ());
		}

		public void Add (int wkside, int wkno, int wkgno, float wkval, int wkcmdIdx, int wkswSort) {
			dat.Add (new InitiativeListData (wkside, wkno, wkgno, wkval, wkcmdIdx, wkswSort));
		}

		public void Remove (int cino, int wkside, int wkno, int wkgno) {
			List<InitiativeListData> wkList;
			InitiativeListData wkData;
			if (wkside == 0) {
				// Entries are kept in place and marked with no -1; each marked match drops out of
				// the next Find.
				while ((wkData = dat.Find(a => a.side == 0 && a.no == wkno)) != null) {
					wkData.no = -1;
				}
			
			} else {
				while ((wkData = dat.Find(a => a.side == 1 && a.no == wkno && a.gno == wkgno)) != null) {
					wkData.no = -1;
				}
				// Entries with the same no in higher groups, up to 4, move down one gno to fill
				// the gap.
				for (int i=wkgno+1; i<5; i++) {
					if ((wkList = dat.FindAll(b => b.no == wkno && b.gno == i)) != null) {
						for (int w=0; w<wkList.Count; w++) {
							wkList [w].gno = i-1;
						}
					}
				}
			}
		}

		public void Clear () {
			dat.Clear ();
		}
	}

	[Serializable]
	public class AllSkillEffect {
		public List<SkillEffect> skiEff;
		public List<int> turn;
		public List<string> resist;
		public List<int> delLevel;

		public AllSkillEffect () {
			skiEff = new List<SkillEffect> ();
			turn = new List<int> ();
			resist = new List<string>();
			delLevel = new List<int> ();
		}

		public void Clear () {
			skiEff.Clear ();
			turn.Clear ();
			resist.Clear ();
			delLevel.Clear ();
		}
	}

	[Serializable]
	public class SkillEffectRemain {
		public SkillEffect skillEffect;
		public int power;
		public int remain;

		public SkillEffectRemain () {
			skillEffect = new SkillEffect ();
			power = 0;
			remain = 0;
		}

		public SkillEffectRemain (SkillEffect se, int pow, int rem) {
			skillEffect = new SkillEffect (se);
			power = pow;
			remain = rem;
		}

		public void Set (SkillEffect se, int pow, int rem) {
			skillEffect.Set (se);
			power = pow;
			remain = rem;
		}
	}

}
