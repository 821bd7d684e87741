/*
 * Helpers for a turn's order: AssaultChainData holds a chain flag and its members. DelList
 * collects each defeated actor as cino, sid, no and gno. DeleteList then removes them from the
 * initiative list, renumbers monster slots in the player, monster and run command lists, and
 * clears itself.
 */
using System.Collections.Generic;
using System;

namespace BattleSystem {
	//	連携攻撃する者（InitiativeList.AssaultSort）
	[Serializable]
	public class AssaultChainData {
		public bool flg;
		public List<int> member;

		public AssaultChainData () {
			flg = false;
			member = new List<int> ();
		}
	}

	//	今回の行動で倒れた者の記録（イニシアチブとコマンドから外す）
	[Serializable]
	public class DelList {
		public List<int[]> dat;

		public DelList () {
			dat = new List<int[]> ();
		}

		public void Add (int cino, int sid, int no, int gno) {
			dat.Add (new int[] { cino, sid, no, gno });
		}

		public void Clear () {
			dat.Clear ();
		}

		//	モンスターは後ろの番号から外し、同じグループの後ろの者の番号を詰める
		public void DeleteList (InitiativeList ini, List<CommandInput> cip, List<CommandInput> cim, List<CommandInput> cir) {
			// Highest gno first, so packing after one removal never shifts a gno still waiting:
			// gno 3 is handled before gno 1.
			dat.Sort ((a, b) => b[3] - a[3]);
			foreach (int[] d in dat) {
				ini.Remove (d[0], d[1], d[2], d[3]);
				if (d[1] != 0) {
					PackIndex (cip, d[2], d[3]);
					PackIndex (cim, d[2], d[3]);
					PackIndex (cir, d[2], d[3]);
				}
			}
			dat.Clear ();
		}

		void PackIndex (List<CommandInput> ci, int no, int gno) {
			foreach (CommandInput c in ci) {
				// Attacker and target slots are packed separately, each only on the monster side
				// and for the same group.
				if (c.GetAttack () == 1 && c.attackNo == no && c.indexNo[0] > gno) {
					c.indexNo[0]--;
				}
				if (c.GetTarget () == 1 && c.targetNo == no && c.indexNo[1] > gno) {
					c.indexNo[1]--;
				}
			}
		}
	}
}
