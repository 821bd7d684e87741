using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using BattleSystem;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// the battle result screen; the rank and EXP/level rules it shows
public class ResultTests
{
	static userDataSet Ud { get { return gameDatas.Instance.userData; } }

	// the battle scene's "resultBG" with the parts its scripts look up by path, the inspector's fields set
	static BattleResult Screen()
	{
		var bg = new GameObject("resultBG");
		// Kept inactive while its parts are added, so BattleResult's Awake and OnEnable only run
		// once every child and field it uses exists.
		bg.SetActive(false);
		bg.AddComponent<Image>();
		var br = bg.AddComponent<BattleResult>();
		foreach (var n in new[] { "Round", "Destroy", "MaxDamage", "TotalDamage", "Evaluation", "Gold", "Score" }) {
			// The script looks this one up with a trailing space in its name, and Find matches
			// names exactly.
			MenuScene.Add<Text>(bg, "ResultText/" + n + (n == "TotalDamage" ? "-Text " : "-Text"));
			// Only the four ranked counts have a rank image, in this order. Gold and Score have
			// none.
			if (n != "Gold" && n != "Score") br.evaluate.Add(MenuScene.Add<Image>(bg, "ResultText/" + n + "-Image"));
		}
		MenuScene.Add<Image>(bg, "Destruction");
		br.destruction = MenuScene.Add<Button>(bg, "Destruction");
		br.getItemImage = MenuScene.Add<Image>(bg, "GetItem");
		br.resultEndButton = MenuScene.Add<Button>(bg, "ResultEnd");
		br.endButton = MenuScene.Add<Button>(bg, "End");
		br.chara = MenuScene.Add<Image>(bg, "charaImage").gameObject;
		// Six rows, one for each party slot of the battle scene.
		for (int i = 0; i < 6; i++) {
			var m = World.Child(bg, "Member/mem" + i);
			var ri = br.resultMembers.Member[i] = new ResultItems();
			ri.image = MenuScene.Add<Image>(m, "Image");
			ri.Lv = MenuScene.Add<Text>(m, "Lv-Text");
			ri.EXP = MenuScene.Add<Text>(m, "EXP-Text");
			ri.Trust = MenuScene.Add<Text>(m, "Trust-Text");
			ri.EXP_Bar = MenuScene.Add<Slider>(m, "EXP-Bar");
			MenuScene.Add<Image>(m, "EXP-Bar/Fill Area/Fill");
			MenuScene.Add<Slider>(m, "R-Bar");
			MenuScene.Add<Image>(m, "R-Bar/Fill Area/Fill");
			ri.HeartImage = MenuScene.Add<Image>(m, "Heart");
			(ri.HeartAnim = ri.HeartImage.gameObject.AddComponent<HeartAnim>()).M = i;
			ri.LevelUpImage = MenuScene.Add<Image>(m, "LevelUp!");
			(ri.LevelUpAnim = ri.LevelUpImage.gameObject.AddComponent<LevelUpAnim>()).M = i;
			ri.TrustUpImage = MenuScene.Add<Image>(m, "RankUp!");
			(ri.TrustUpAnim = ri.TrustUpImage.gameObject.AddComponent<TrustUpAnim>()).M = i;
			// GameObject.Find only sees active objects, so the battle scene's members P00..P05
			// must already be built and active.
			br.member.Add(GameObject.Find(string.Format("P{0:D2}", i)).GetComponent<MemberController>());
		}
		// Activated last, so the scripts start with every inspector field set.
		bg.SetActive(true);
		return br;
	}

	[Fact]
	public void AWonBattleShowsRankExpTrustAndDrops()
	{
		World.Reset();
		BattleScene.Build(0);
		// Gives the drop that the loot checks below look for.
		gameDatas.Instance.getExtData<MonsterDataSet>()[0].itemDrops[0].rating = 1000;
		Assert.True(BattleTests.Fight(2000));
		var ms = MenuScene.Build();
		var dc = SaveLoadTests.Dialog();
		// Just short of Lv 2 (at 100) and rank 2 (at 50), so this battle's gain crosses both.
		Ud.CharaData[0].exp = 95;
		Ud.CharaData[1].reliance.exp = 49;
		var br = Screen();
		// Lets Start run before SetMembers.
		Host.Run(2);
		br.SetMembers();
		Assert.True(br.destruction.interactable);
		br.onShow();
		// the counts run up, then the ranks show
		var score = br.transform.Find("ResultText/Score-Text").GetComponent<Text>();
		// Catching a value between 0 and the final score shows the count runs up over frames
		// rather than jumping.
		Assert.True(Host.RunUntil(() => score.text != "0", 200));
		Assert.InRange(int.Parse(score.text), 1, br.getScore - 1);
		Assert.True(Host.RunUntil(() => br.resultEndButton.interactable, 2000));
		Host.Run(2);
		var mm = BattleScene.Mm;
		var rd = mm.resultData;
		Assert.Equal(br.getScore.ToString(), score.text);
		Assert.Equal(Ud.GameData.battleInfo.battleRound, rd.round);
		string[] shown = { rd.round.ToString(), "2", rd.maxDamage.damage.ToString(), rd.evaluation.ToString() };
		// TotalDamage is not compared here. "2" is the two kills.
		Assert.Equal(shown, new[] { "Round", "Destroy", "MaxDamage", "Evaluation" }.Select(n => br.transform.Find("ResultText/" + n + "-Text").GetComponent<Text>().text));
		Assert.All(br.evaluate, i => Assert.True(i.enabled));
		// 2 rounds over the target 0: 2 points (5 if the round were left 0); with kills 2 (all that appeared), max damage 1 x 2, total 8 x 2: 22
		Assert.Equal(2, rd.CalcRound(0));
		Assert.Equal(22, rd.evaluation);
		// evalChr is private and read by reflection.
		Assert.Equal("B", World.Get<string>(br, "evalChr"));

		// EXP 95 + 20 / 3 members: Lv 2 (at 100); trust 49 + 1: rank 2 (at 50); the others EXP 6, trust 1
		var rm = br.resultMembers.Member;
		Assert.Equal(new[] { 2, 1, 1 }, Ud.CharaData.Select(c => c.level));
		// 20 / 3 is 6 in integer division: 95 + 6 = 101, and the others 0 + 6.
		Assert.Equal(new[] { 101, 6, 6 }, Ud.CharaData.Select(c => c.exp));
		Assert.Equal(new[] { 1, 2, 1 }, Ud.CharaData.Select(c => c.reliance.level));
		Assert.Equal("<color=#EAA63FFF>Lv:</color>2", rm[0].Lv.text);
		Assert.Equal("<color=#EAA63FFF>Exp:</color>101", rm[0].EXP.text);
		Assert.Equal("<color=#EAA63FFF>Rank:</color>2", rm[1].Trust.text);
		Assert.Equal(new[] { true, false, false }, rm.Take(3).Select(r => r.LevelUpImage.enabled));
		Assert.Equal(new[] { false, true, false }, rm.Take(3).Select(r => r.TrustUpImage.enabled));
		// Hearts only on the three party rows. Row 3 is empty.
		Assert.Equal(new[] { true, true, true, false }, rm.Take(4).Select(r => r.HeartImage.enabled));

		// the drops (2 potions from the 2 slimes) in the loot box; discarded through the dialog
		var loot = ms.inventoryPanel.ItemTempPanel;
		Assert.True(loot.isShow);
		// The same instance, not a copy: the loot box holds the result's own list.
		Assert.Same(br.dropItems.Single(), loot.items.Single());
		Assert.Equal("回復薬", loot.items[0].name);
		Assert.Equal(2, loot.items[0].count[1]);
		// the result set again on the same screen (the next battle's) holds only its own drops
		br.SetMembers();
		Assert.Single(br.dropItems);
		br.openDialog();
		Host.Run(5);
		Assert.Equal("戦利品をすべて破棄しますか？", SaveLoadTests.Text(dc));
		SaveLoadTests.Answer(dc, true);
		Assert.Empty(br.dropItems);

		// closing fades the screen out and stops the animations
		br.onFade();
		Assert.True(Host.RunUntil(() => br.viewEnd, 200));
		Host.Run(2);
		// A scale back to one shows the heart animation stopped at rest.
		Assert.Equal(Vector3.one, rm[0].HeartImage.transform.localScale);
		Assert.DoesNotContain(Host.Log, l => l.StartsWith("Exception"));
	}

	[Fact]
	public void AResultAfterThePartyFellShowsOneOfItNotTheReserve()
	{
		World.Reset();
		BattleScene.Build(0);
		Assert.True(BattleTests.Fight(2000));
		MenuScene.Build();
		// the party's three down, a fourth member (a copy of アレン) in reserve
		var reserve = CloneObj.CloneObject(Ud.CharaData[0]);
		reserve.id = 3;
		Ud.CharaData.Add(reserve);
		// Slot 6 puts the copy outside the three rows checked below.
		Ud.PlayerPartyData.member[6] = 3;
		for (int p = 0; p < 3; p++)
			Ud.CharaData[p].status.hp.now = 0;
		var br = Screen();
		Host.Run(2);
		br.SetMembers();
		br.onShow();
		Assert.True(Host.RunUntil(() => br.resultEndButton.interactable, 2000));
		// the voice of one of the three (its first line, as some member is down)
		Assert.Contains(Host.Log, l => l.StartsWith("Play(") && br.member.Take(3).Any(m => l.EndsWith(")= voice/" + m.charVoiceList[0])));
		Assert.DoesNotContain(Host.Log, l => l.StartsWith("Exception"));
	}

	[Fact]
	public void RankPointsAndLetters()
	{
		var rd = new ResultData();
		// rounds against the target: under 8, on it 5, +1 3, +2..3 2, +4..6 1, more 0
		rd.round = 5;
		// round 5: target 6 is one under, giving 8; target -2 is 7 over, giving 0.
		Assert.Equal(new[] { 8, 5, 3, 2, 2, 1, 1, 0 }, new[] { 6, 5, 4, 3, 2, 1, -1, -2 }.Select(t => rd.CalcRound(t)));
		// kills against the monsters at the start: more 4, all 2, fewer 0
		rd.deathMobs = 3;
		// Three kills against 2 monsters is more (4), against 3 all (2), against 4 fewer (0).
		Assert.Equal(new[] { 4, 2, 0 }, new[] { 2, 3, 4 }.Select(rd.CalMob));
		// max damage by the average HP (10/25/50/75/100 %: 1/2/3/5/8) and maxTotal by the total HP, halved down
		rd.SetMaxDamag(100, 0);
		// The smaller hit does not replace the 100 kept as the maximum.
		rd.SetMaxDamag(50, 1);
		rd.maxTotal = 250;
		// 100 of average HP 100 is 100 % (8); 250 of total 1000 is 25 % (2); (8 + 2) / 2 = 5.
		Assert.Equal(new[] { 100, 5 }, new[] { rd.maxDamage.damage, rd.CalMaxDM(100, 1000) });
		// 100 of 200 is 50 % (3); (3 + 2) / 2 = 2.5, halved down to 2.
		Assert.Equal(2, rd.CalMaxDM(200, 1000));
		// total damage x 6 by the average HP, and the members lost (0 8, 1 5, 2..3 3, 4..7 2, 8..11 1, more 0)
		rd.totalDamage = 5;
		// 5 x 6 = 30 of 60 is 50 %, giving 3. With 0 lost, (3 + 8) / 2 = 5; with 12 lost, (3 + 0)
		// / 2 = 1.
		Assert.Equal(new[] { 5, 4, 3, 2, 2, 1 }, new[] { 0, 1, 2, 4, 8, 12 }.Select(l => { rd.lostSP = l; return rd.CalTolDM(60); }));

		// Kind 0: a value not on a step, such as 4, gives E.
		Assert.Equal("SABCDEE", string.Concat(new[] { 8, 5, 3, 2, 1, 0, 4 }.Select(v => rd.getRank(0, v))));
		// Kind 1 has its own steps, and 1 falls between them to E.
		Assert.Equal("SABE", string.Concat(new[] { 4, 2, 0, 1 }.Select(v => rd.getRank(1, v))));

		// the damage parts, each the mean of two, count twice: the best is 8 + 4 + 8 x 2 + 8 x 2 = 44 "SS"; the worst "E"
		rd = new ResultData { round = 0, deathMobs = 1, maxTotal = 100, totalDamage = 100 };
		rd.SetMaxDamag(100, 0);
		Assert.Equal("SS", rd.CalcEval(1, 0, 100, 100));
		Assert.Equal(44, rd.evaluation);
		rd = new ResultData { round = 9, lostSP = 12 };
		// Nine rounds over, no kills, and nothing dealt or kept: every part scores 0.
		Assert.Equal("E", rd.CalcEval(0, 1, 100, 100));
		Assert.Equal(0, rd.evaluation);
	}

	// the bars of one gain: from/to percent per level passed, the last one up to the gain's rest
	static List<float>[] Bars(CharaDataSet ch, int gets, bool exp)
	{
		// Reaches the private nested type by name, so renaming it breaks this helper.
		var t = typeof(BattleResult).GetNestedType("expValuesList", BindingFlags.NonPublic);
		// true lets Activator use the type's non-public constructor.
		var o = System.Activator.CreateInstance(t, true);
		t.GetMethod("getValueExp").Invoke(o, new object[] { ch, gets, exp });
		return new[] { World.Get<List<float>>(o, "ExpPerNow"), World.Get<List<float>>(o, "ExpPerNext") };
	}

	[Fact]
	public void ExpGainAndLevelSteps()
	{
		World.Reset();
		// EXP to reach Lv n+1 is coeff_Lv * n^3: 50 + 900 passes 100 and 800, then 150 of 1900
		var ch = new CharaDataSet { level = 1, exp = 50, coeff_Lv = 100, reliance = new Reliance { exp = 49 } };
		var bars = Bars(ch, 900, true);
		// The first bar starts at 50 of the first 100. Each later bar starts from 0.
		Assert.Equal(new[] { 50f, 0f, 0f }, bars[0]);
		Assert.Equal(new[] { 100f, 100f, 150f / 1900 * 100 }, bars[1]);
		// trust by 50 * n^3: 49 + 1 reaches rank 2
		bars = Bars(ch, 1, false);
		// 49 of 50 is 98 %. The gain fills it to 100, and the next rank's bar stays empty.
		Assert.Equal(new[] { 98f, 0f }, bars[0]);
		Assert.Equal(new[] { 100f, 0f }, bars[1]);

		// EXP won: the kills' expRate x count, +-5 % a level of difference to the monsters' average (at most 20),
		// shared by the members in state 1 or 2
		var mm = new GameObject("MainMenu");
		mm.SetActive(false);
		var m = mm.AddComponent<mainmenu>();
		m.pl = gameDatas.Instance.userData.PlayerPartyData;
		m.pp = gameDatas.Instance.userData.CharaData;
		// State 0 leaves member 2 out of the sharing.
		m.pp[2].state = 0;
		var mc = World.Child(mm, "mc").AddComponent<MobController>();
		mc.MonsterData = gameDatas.Instance.getExtData<MonsterDataSet>();
		mc.monsterParty = new MonsterPartyDataSet();
		mc.monsterParty.killedLog.Add(new KilledLog(0, 2));
		mc.monsterParty.killedLog.Add(new KilledLog(1, 3));
		var br = World.Child(mm, "r").AddComponent<BattleResult>();
		World.Set(br, "mm", m);
		World.Set(br, "mobCon", mc);
		var culc = typeof(BattleResult).GetMethod("culcExp", BindingFlags.NonPublic | BindingFlags.Instance);
		mc.avgLv = 30;
		// avgLv 30 gives 40 at Lv 30. Two levels under: 40 x 1.10 = 44. Lv 1 is capped at 20
		// under: 40 x 2 = 80. Lv 60 is capped at 20 over: 40 x 0 = 0.
		Assert.Equal(new[] { 40, 44, 80, 0 }, new[] { 30, 28, 1, 60 }.Select(lv => (int)culc.Invoke(br, new object[] { lv })));
	}
}
