using System.Collections.Generic;
using BattleSystem;
using UnityEngine;
using UnityEngine.UI;

// The battle scene as its scripts look it up: the BattleMain object with BattleCalc and BattleMonster, the
// PlayerController, MobController and MainMenu objects, and the display objects they find by name
// (party cards unit0-5, members Z0/P00-P05, monster groups G0-G2/M00-M04, commandFace, ...).
// Fast battle option (no click, short waits, effects skipped), as the options screen would set it.
static class BattleScene
{
	public static BattleCalc Bc;
	public static mainmenu Mm;
	public static MobController Mc;
	static List<GameObject> s_roots;

	public static void Build(int party)
	{
		gameDatas.Instance.optoinData.battleOption.clickWait = false;
		gameDatas.Instance.userData.GameData.battleInfo.StartBattle(0, party, -1);
		s_roots = new List<GameObject>();
		Obj("Main Camera").AddComponent<Camera>();

		var btl = Obj("battleDatas");
		Bc = btl.AddComponent<BattleCalc>();
		World.Set(btl.AddComponent<BattleMonster>(), "bcm", btl);
		var main = btl.AddComponent<BattleMain>();
		main.playCtrl = Obj("PlayerController");
		main.mobCtrl = Obj("MobController");
		main.mainMenu = Obj("MainMenu");
		main.playCtrl.AddComponent<PlayerController>().bcm = btl;
		Mc = main.mobCtrl.AddComponent<MobController>();
		Mc.bcm = btl;
		Mc.billboards = new List<GameObject>();
		for (int i = 0; i < 5; i++) {
			var bb = Obj("billboard" + i);
			if (i < 4) {
				bb.AddComponent<MeshFilter>();
				bb.AddComponent<DamageBillboard>();
			} else {
				bb.AddComponent<SpriteRenderer>();
				bb.AddComponent<PanelBillboard>();
			}
			Host.Prefab(bb);
			Mc.billboards.Add(bb);
		}
		World.Child(main.mobCtrl, "MCL").AddComponent<SpriteRenderer>();
		Mm = main.mainMenu.AddComponent<mainmenu>();
		Mm.bcm = btl;
		Mm.wait = 0.1f;

		Obj("EffectController").AddComponent<EffectController>().particles = new List<GameObject>();
		Obj("ComboBox").AddComponent<Kender.uGUI.ComboBox>();
		Obj("SoundObjects").AddComponent<CoreSystem.SoundManager5>();
		World.Child(Obj("GeneralTextWindow"), "Panel/Text").AddComponent<GeneText>();
		var face = Obj("commandFace");
		face.AddComponent<Image>();
		var msw = face.AddComponent<MobSkillWindow>();
		msw.window = World.Child(face, "window").AddComponent<Image>();
		msw.text = World.Child(face, "text").AddComponent<Text>();
		var cut = Obj("charCutin");
		cut.AddComponent<Image>();
		cut.AddComponent<charaCutin>();
		var plate = Obj("skillPlate");
		plate.AddComponent<SpriteRenderer>();
		plate.AddComponent<skillPlate>().txtSprit = World.Child(plate, "txt");
		plate.transform.Find("txt").gameObject.AddComponent<SpriteRenderer>();

		for (int p = 0; p < 6; p++) {
			var unit = Obj("unit" + p);
			foreach (var path in new[] { "Panel/unitPanel/unitImage", "Panel/unitPanel/unitImage/unitImage2", "Panel/memberStatus_sub/subImage" })
				World.Child(unit, path).AddComponent<Image>();
			World.Child(unit, "Panel/memberStatus_numPanel/hpImage").AddComponent<CoreSystem.valueBarControl>();
			World.Child(unit, "Panel/memberStatus_numPanel/mpImage").AddComponent<CoreSystem.valueBarControl>();
			World.Child(unit, "Panel/staPanel");
			unit.AddComponent<unitBlockControl>();
			World.Child(Obj(p < 3 ? "Z0" : "Z1"), string.Format("P{0:D2}", p)).AddComponent<MemberController>().P = p;
		}
		for (int g = 0; g < 3; g++) {
			var grp = Obj("G" + g);
			for (int m = 0; m < 5; m++) {
				var mob = World.Child(grp, string.Format("M{0:D2}", m));
				mob.AddComponent<SpriteRenderer>();
				var uc = mob.AddComponent<unitController>();
				uc.G = g;
				uc.M = m;
			}
			grp.AddComponent<GroupSelecter>().groupNo = g;
		}
		foreach (var go in s_roots)
			go.SetActive(true);
	}

	// a root object of the scene, kept inactive (its scripts wait) until the scene is complete
	static GameObject Obj(string name)
	{
		var go = s_roots.Find(a => a.name == name);
		if (go == null) {
			go = new GameObject(name);
			go.SetActive(false);
			s_roots.Add(go);
		}
		return go;
	}

	// the player's turn as the menu buttons would give it: the first usable palette skill of each living
	// member, attacks aimed at the first monster group that is left, heals and supports at the member itself
	public static void Command()
	{
		for (int p = 0; p < 6; p++) {
			var cd = Bc.playerPartyData.GetChara(p);
			if (cd == null || cd.Death) continue;
			for (int slot = 0; slot < 11 && Mm.IP[p].attackNo == -1; slot++)
				Mm.onSkill(slot);
			if (Mm.IP[p].pattern == 0)
				Mc.selectTarget(Bc.monsterParty.member.FindIndex(a => a.monsterData.Count > 0));
			else
				Mm.onMember(p);
		}
	}
}
