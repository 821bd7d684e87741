using System;
using System.Collections.Generic;
using BattleSystem;
using UnityEngine;
using UnityEngine.UI;

// The battle scene as its scripts look it up: the BattleMain object with BattleCalc and BattleMonster, the
// PlayerController, MobController and MainMenu objects, and the display objects they find by name
// (party view with cards unit0-5, members Z0/P00-P05, monster groups G0-G2/M00-M04 with their HP bars, enemy info
// window, commandFace, effect prefabs, ...), inspector fields set; the debug scene's window on demand (Debugger).
// Fast battle option (no click, short waits, effects skipped), as the options screen would set it.
static class BattleScene
{
	public static BattleCalc Bc;
	public static mainmenu Mm;
	public static MobController Mc;
	static List<GameObject> s_roots;

	public static void Build(int party)
	{
		// Without the click wait, rounds run on without input between messages.
		gameDatas.Instance.optoinData.battleOption.clickWait = false;
		// The battle is started before any script is added, and the scripts stay inactive until
		// Build ends.
		gameDatas.Instance.userData.GameData.battleInfo.StartBattle(0, party, -1);
		s_roots = new List<GameObject>();
		Obj("Main Camera").AddComponent<Camera>();

		var btl = Obj("battleDatas");
		Bc = btl.AddComponent<BattleCalc>();
		// The bcm field is set through World.Set.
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
			// Billboards 0-3 show damage with a mesh; billboard 4 is the sprite panel.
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

		// effects: a hit spark and a shot (ProductEffect) that end by themselves
		var spark = Particle("spark");
		var shot = new GameObject("shot");
		shot.AddComponent<ParticleSystem>();
		var pe = shot.AddComponent<ProductEffect>();
		pe.projectileParticle = Particle("projectile");
		pe.impactParticle = spark;
		pe.trailParticles = new GameObject[0];
		Host.Prefab(shot);
		// The list order matters: the spark comes before the shot.
		Obj("EffectController").AddComponent<EffectController>().particles = new List<GameObject> { spark, shot };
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

		// party cards unit0-5 made by the party view from its prefab; members P00-P05 in the zones Z0/Z1
		Host.AddResource("unitBlockPrefab", MenuScene.UnitBlock());
		var view = Obj("memberStatusViewPrefab");
		view.AddComponent<Canvas>();
		World.Child(view, "memberStatus_Panel/memberStatusUp_Panel");
		view.AddComponent<memberStatusViewControl>();
		Obj("statusCanvasPrefab").AddComponent<Canvas>();
		for (int p = 0; p < 6; p++)
			World.Child(Obj(p < 3 ? "Z0" : "Z1"), string.Format("P{0:D2}", p)).AddComponent<MemberController>().P = p;
		Obj("Z0").AddComponent<ZoneController>();
		// Z1 is group 1, and Z0 keeps the default group.
		Obj("Z1").AddComponent<ZoneController>().groupNo = 1;

		// monster groups G0-G2 of units M00-M04 at their places, their HP bars and the enemy info window
		var info = Obj("MobInfoWindow");
		UnityEngine.Material grey = Mat("grayScale"), sprite = Mat("mobSprite"), lit = Mat("pMat"), unlit = Mat("dMat");
		info.AddComponent<Canvas>();
		for (int g = 0; g < 3; g++) {
			var grp = Obj("G" + g);
			// The groups stand at x -4, 0 and 4.
			grp.transform.position = new Vector3(g * 4f - 4f, 1f, 0f);
			var bars = Obj("MobHpBars" + g).AddComponent<MobHpBars>();
			bars.G = g;
			bars.HpBars = new List<GameObject>();
			bars.namePlate = World.Child(bars.gameObject, "name").AddComponent<Text>();
			var gi = World.Child(info, "infoPanel/G" + g + "info");
			foreach (var n in new[] { "level", "tribe", "name", "count", "size", "pow", "def", "agi", "tec", "mnd", "she", "predisposition", "weakness", "res00", "res01", "res02", "res03", "res04", "res05", "res06", "res07" })
				World.Child(gi, n).AddComponent<Text>();
			World.Child(gi, "mobImage").AddComponent<Image>();
			for (int m = 0; m < 5; m++) {
				var mob = World.Child(grp, string.Format("M{0:D2}", m));
				mob.AddComponent<SpriteRenderer>();
				var uc = mob.AddComponent<unitController>();
				uc.G = g;
				uc.M = m;
				// Units 0-2 form the front row at x -1.2, 0 and 1.2. Units 3 and 4 sit 0.6 to the
				// right and 0.5 up, at -0.6 and 0.6.
				uc.vec = mob.transform.position = grp.transform.position + new Vector3(m % 3 * 1.2f - 1.2f + m / 3 * 0.6f, m / 3 * 0.5f, 0f);
				uc.DeadParticle = uc.SpawnParticle = spark;
				uc.grayScale = grey;
				uc.mobSprite = sprite;
				var bar = World.Child(bars.gameObject, "bar" + m);
				bar.AddComponent<Slider>();
				bars.HpBars.Add(bar);
				var panel = World.Child(gi, string.Format("M{0:D2}Panel", m));
				World.Child(panel, "dent").AddComponent<Text>();
				World.Child(panel, "bars").AddComponent<Image>();
				World.Child(panel, "bars/HP").AddComponent<Slider>();
				World.Child(panel, "bars/MP").AddComponent<Slider>();
				foreach (var n in new[] { "HP", "MP", "POW", "DEF", "AGI", "TEC", "MAG", "SHE" }) {
					World.Child(panel, "Fall/" + n).AddComponent<Image>();
					World.Child(panel, "Rise/" + n).AddComponent<Image>();
				}
				for (int k = 0; k < 12; k++) {
					World.Child(panel, string.Format("Debuff/buff{0:D2}", k)).AddComponent<Image>();
					World.Child(panel, string.Format("Buff/buff{0:D2}", k)).AddComponent<Image>();
				}
			}
			var gs = grp.AddComponent<GroupSelecter>();
			gs.groupNo = g;
			gs.pMat = lit;
			gs.dMat = unlit;
		}
		info.AddComponent<MobInfoWindow>();
		// All roots are activated at once, in the order they were made, after every field is set.
		foreach (var go in s_roots)
			go.SetActive(true);
	}

	// the debug battle scene's window: its toggles, buff and debuff lists, the monsters' HP bars and the debug text
	public static DebugWindow Debugger()
	{
		// Build must run first, because Mm and the objects found below come from it.
		Mm.debugText = new GameObject("debugText").AddComponent<Text>();
		new GameObject("buffs").AddComponent<Kender.uGUI.ComboBox>();
		new GameObject("debuffs").AddComponent<Kender.uGUI.ComboBox>();
		var go = new GameObject("DebugWindow");
		go.SetActive(false);
		go.AddComponent<Canvas>();
		var dw = go.AddComponent<DebugWindow>();
		dw.comboBox = GameObject.Find("ComboBox");
		dw.mobGauge = new List<MobHpBars>();
		for (int g = 0; g < 3; g++)
			dw.mobGauge.Add(GameObject.Find("MobHpBars" + g).GetComponent<MobHpBars>());
		foreach (var n in new[] { "HPHeal", "MPHeal", "HPDama", "MPDama", "crit", "miss", "resi", "bloc" })
			World.Set(dw, n, World.Child(go, n).AddComponent<Toggle>());
		go.SetActive(true);
		return dw;
	}

	// a material of the inspector (the stand-in makes one for each renderer)
	static UnityEngine.Material Mat(string name)
	{
		var go = new GameObject(name);
		Host.Prefab(go);
		return go.AddComponent<SpriteRenderer>().material;
	}

	// a particle effect prefab that ends itself when its particles stop
	static GameObject Particle(string name)
	{
		var go = new GameObject(name);
		go.AddComponent<ParticleSystem>();
		go.AddComponent<ParticleControl>();
		Host.Prefab(go);
		return go;
	}

	// a root object of the scene, kept inactive (its scripts wait) until the scene is complete
	static GameObject Obj(string name)
	{
		// Names repeat (Z0, Z1), so an existing root is returned instead of a duplicate.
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
			// Empty places and dead members get no command.
			if (cd == null || cd.Death) continue;
			// Slots 0-10 are tried until one gives the member an action; a skill that cannot be
			// used leaves attackNo at -1.
			for (int slot = 0; slot < 11 && Mm.IP[p].attackNo == -1; slot++)
				Mm.onSkill(slot);
			// Pattern 0 is aimed at the first group with monsters left; other patterns are aimed
			// at the member itself.
			if (Mm.IP[p].pattern == 0)
				Mc.selectTarget(Bc.monsterParty.member.FindIndex(a => a.monsterData.Count > 0));
			else
				Mm.onMember(p);
		}
	}

	// frames until `until` holds, the player's turns given by Command
	public static bool Fight(Func<bool> until, int frames)
	{
		return Host.RunUntil(() => {
			// Commands are given on every frame the player's input is open.
			if (Bc.cmdInputPlayerSwitch == 2) Command();
			return until();
		}, frames);
	}
}
