/*
 * Drives whole battles through BattleScene and checks their outcome in the shared user data, then
 * builds a monster party and a limit gauge directly to test their rules. Every test starts from
 * World.Reset, so the static Ud property reads fresh user data each time. Battles advance frame by
 * frame until BattleCalc's battleProc reaches 900 or the frame budget runs out.
 */
using System.Linq;
using BattleSystem;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// fight a battle, the monster party, the limit gauge
public class BattleTests
{
	static userDataSet Ud { get { return gameDatas.Instance.userData; } }

	// frames until the battle ends, the player's turns given by BattleScene.Command
	public static bool Fight(int maxFrames)
	{
		// Bc is read inside the lambda, so a battle rebuilt by BattleScene.Build is seen on each
		// check, not the one current when Fight was called.
		return BattleScene.Fight(() => BattleScene.Bc.battleProc == 900, maxFrames);
	}

	[Fact]
	public void ABattleIsWonAndAnotherLost()
	{
		World.Reset();
		BattleScene.Build(0);
		// The reference is kept because the second battle below replaces BattleScene.Bc, and the
		// first battle's party is checked through it.
		var bc = BattleScene.Bc;
		Assert.True(Fight(2000));
		Assert.DoesNotContain(Host.Log, l => l.StartsWith("Exception"));
		Assert.Equal(1, Ud.GameData.battleResult);
		Assert.True(bc.monsterParty.CheckDeath());
		// Single fails on two records for id 0, so kills of one monster id share a single entry;
		// this party's two are counted in it.
		Assert.Equal(2, bc.monsterParty.killedLog.Single(k => k.id == 0).count);
		int rounds = Ud.GameData.battleInfo.battleRound;
		Assert.True(rounds >= 2);
		// The turn counter trails the round counter by one: after 3 rounds, turn.count is expected
		// to be 2.
		Assert.Equal(rounds - 1, Ud.GameData.turn.count);
		// MP below its maximum shows that the second character spent MP during the automatic
		// commands.
		Assert.True(Ud.CharaData[1].status.mp.now < Ud.CharaData[1].status.mp.max);
		Assert.True(Ud.PlayerPartyData.limitBreak.limitGauge > 0);
		Assert.Contains(Ud.CharaData, c => c.status.hp.now < c.status.hp.max);

		World.Reset();
		BattleScene.Build(2);
		Assert.True(Fight(2000));
		Assert.DoesNotContain(Host.Log, l => l.StartsWith("Exception"));
		// battleResult is 1 for the win above and -1 for this loss, with every character dead and
		// the monster party still alive.
		Assert.Equal(-1, Ud.GameData.battleResult);
		Assert.All(Ud.CharaData, c => Assert.True(c.Death));
		Assert.False(BattleScene.Bc.monsterParty.CheckDeath());
	}

	[Fact]
	public void TheMonsterPartyFollowsLevelAndDifficulty()
	{
		World.Reset();
		var gd = Ud.GameData;
		// The battle info and difficulty2 are set before the BattleCalc is created, and the party
		// read off the new component is expected to follow them.
		gd.battleInfo.StartBattle(0, 1, -1);
		gd.difficulty2 = 1;
		var mp = new GameObject("battleDatas").AddComponent<BattleCalc>().monsterParty;
		Assert.Equal(new[] { 2, 1, 0, 0, 0, 0 }, mp.member.Select(m => m.monsterData.Count).ToArray());
		var gob = mp.member[0].monsterData[0];
		Assert.Equal(3, gob.level);
		// Base HP is 60 plus 6 per level, scaled with integer division: (60 + 18) * 12 / 10 = 936
		// / 10 = 93 for this level-3 monster.
		Assert.Equal((60 + 3 * 6) * 12 / 10, gob.status.hp.max);
		Assert.Equal(gob.status.hp.max, gob.status.hp.now);
		// Identifiers inside a group count from 1, not from the list index.
		Assert.Equal(new[] { 1, 2 }, mp.member[0].monsterData.Select(m => m.identifier).ToArray());
		Assert.Equal(gob.status.hp.now, mp.member[0].GetBattleHP(0));

		gd.difficulty = (int)literalDataSet.DifficultyType.HARD;
		// GenerateOne appends a third monster to group 0 under the new difficulty and leaves the
		// first two unchanged, so index 2 is the new one: 78 * 16 / 10 = 124.
		mp.member[0].GenerateOne(mp.level, gameDatas.Instance.getExtData<MonsterDataSet>(), 0);
		Assert.Equal((60 + 3 * 6) * 16 / 10, mp.member[0].monsterData[2].status.hp.max);

		// the weakest is the target; the dead go to the kill log, which gives the drops
		mp.member[0].monsterData[1].status.hp.now = 5;
		// Monster 1 was lowered to 5 HP, so the weakest-first pick in group 0 returns index 1.
		Assert.Equal(1, mp.GetTargetNo(0, 0));
		Assert.Equal(0, mp.DelMonster(0, 1));
		Assert.Equal(1, mp.DelMonster(1, 0));
		Assert.Equal(new[] { 1, 0 }, mp.killedLog.Select(k => k.id).ToArray());
		// Group 1 held a single monster (the 1 in the counts above), so it is empty after the
		// delete, and AddMonster refills it with the expected name.
		Assert.False(mp.CheckGroup(1));
		Assert.Equal(1, mp.AddMonster(0, 1, gameDatas.Instance.getExtData<MonsterDataSet>()));
		Assert.Equal("スライム", mp.member[1].monsterData[0].name);
		// Drops are drawn only from the ids in the kill log, here 0 and 1.
		Assert.All(mp.GetItem(gameDatas.Instance.getExtData<MonsterDataSet>()), t => Assert.Contains(t.id, new[] { 0, 1 }));

		// a group grows by the number asked, with its battle HP and skill records; a new generation starts them afresh
		var slimes = mp.member[1];
		Assert.Equal(0, slimes.Add(0, 1, mp.level, gameDatas.Instance.getExtData<MonsterDataSet>()));
		Assert.Equal(2, slimes.monsterData.Count);
		Assert.Equal(slimes.monsterData[1].status.hp.max, slimes.GetBattleHP(1));
		Assert.Empty(slimes.GetUseSkill(1));
		// A skill record is made first, so the empty list after Generate shows a reset rather than
		// a record never written.
		mp.member[0].AddUseSkill(0, 7);
		mp.member[0].Generate(mp.level, gameDatas.Instance.getExtData<MonsterDataSet>(), 0);
		Assert.Empty(mp.member[0].GetUseSkill(0));
	}

	[Fact]
	public void TheLimitGaugeShowsTheBattlesData()
	{
		World.Reset();
		BattleScene.Build(1);
		// Components added while the object is inactive get Awake and OnEnable only on
		// SetActive(true), so every field and child is wired before the gauge starts.
		var lg = new GameObject("LimitBar");
		lg.SetActive(false);
		var g = lg.AddComponent<LimitGauge>();
		g.txtLimitPoint = World.Child(lg, "LimitPoint-Text").AddComponent<Text>();
		lg.transform.Find("LimitPoint-Text").gameObject.AddComponent<Outline>();
		g.txtTurn = World.Child(lg, "Turn").AddComponent<Text>();
		g.txtRound = World.Child(lg, "Round").AddComponent<Text>();
		g.txtUnknown = World.Child(lg, "Backyard").AddComponent<Text>();
		g.imgDayNight = World.Child(lg, "DayNight").AddComponent<Image>();
		g.imgLimitGauge = World.Child(lg, "Gauge").AddComponent<Slider>();
		World.Child(lg, "Gauge/Fill").AddComponent<Image>();
		lg.SetActive(true);
		var lb = Ud.PlayerPartyData.limitBreak;
		lb.limitPoint = 2;
		lb.limitGauge = 40;
		// Waits up to 100 frames for command input before the limit break is used from the battle
		// menu.
		Host.RunUntil(() => BattleScene.Bc.cmdInputPlayerSwitch == 2, 100);
		BattleScene.Mm.onLimitBreak();
		g.gaugePlus(3);
		Host.Run(5);
		// Points go from 2 to 1 after onLimitBreak, and the gauge is 40 + 3 = 43.
		Assert.Equal("1/3", g.txtLimitPoint.text);
		Assert.Equal(43, g.imgLimitGauge.value);
		Assert.Equal("06:00", g.txtTurn.text);
		Assert.Equal("  1", g.txtRound.text);
		Assert.Equal(" x  0", g.txtUnknown.text);
		// Each turn is 5 minutes, so 150 turns is 12.5 hours: 06:00 becomes 18:30.
		Ud.GameData.turn.Add(150);
		Host.Run(1);
		Assert.Equal("18:30", g.txtTurn.text);
		Assert.DoesNotContain(Host.Log, l => l.StartsWith("Exception"));
	}
}
