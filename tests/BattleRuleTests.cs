using System.Collections.Generic;
using System.Linq;
using BattleSystem;
using UnityEngine;
using Xunit;

// rules the battle rests on: hit and damage, buffs and walls, death, initiative, escape, limit break, monster AI
public class BattleRuleTests
{
	static userDataSet Ud { get { return gameDatas.Instance.userData; } }

	// the battle's calculations against monster party `party`, before the battle starts
	static BattleCalc Calc(int party)
	{
		World.Reset();
		Ud.GameData.battleInfo.StartBattle(0, party, -1);
		var bc = new GameObject("battleDatas").AddComponent<BattleCalc>();
		bc.Init();
		return bc;
	}

	static CommandInput Cmd(int att, int tar, int idx0, int idx1, int skill, int pattern)
	{
		var ci = new CommandInput();
		ci.Set(att, tar, idx0, idx1, 0, skill, pattern);
		return ci;
	}

	// damage of one hit of ci (the critical hit is half as much again)
	static int Hit(BattleCalc bc, CommandInput ci, int expected)
	{
		bc.SearchSkill(ci);
		Assert.True(bc.SearchChara(ci));
		bc.CalCorrect();
		bc.CalcDamage();
		// A critical hit is half as much again, rounded down by integer division: 29 becomes 43.
		return bc.valCR == 1 ? expected * 3 / 2 : expected;
	}

	[Fact]
	public void DamageFollowsPowerStatsBuffsResistAndWalls()
	{
		var bc = Calc(0);
		var allen = Ud.CharaData[0];
		var slime = bc.monsterParty.member[0].monsterData[0];
		var cut = Cmd(0, 0, 0, 0, 0, 0);
		// 斬撃 60 × 2 × pow 16 / (16 + def 50)
		Assert.Equal(Hit(bc, cut, 29), bc.lastDamage);
		allen.buff.SetBuff("BU019", 50, 3);
		// BU019 50 raises pow 16 by half to 24, so 2880 / (24 + 50) = 38.
		Assert.Equal(Hit(bc, cut, 60 * 2 * 24 / 74), bc.lastDamage);
		allen.buff.Clear();
		slime.buff.SetBuff("BU020", 100, 3);
		// BU020 100 doubles def 50 to 100, so 1920 / 116 = 16.
		Assert.Equal(Hit(bc, cut, 60 * 2 * 16 / 116), bc.lastDamage);
		slime.buff.Clear();
		slime.resist[0] = 50;
		// Resist 50 halves the hit, 29 / 2 = 14, and valResist flags that it applied.
		Assert.Equal(Hit(bc, cut, 29) / 2, bc.lastDamage);
		Assert.Equal(1, bc.valResist);
		slime.resist[0] = 0;

		// the wall takes the damage first and breaks when it is used up
		slime.buff.SetBuff("BU012", 40, 40);
		// Remain holds what is left of the wall, so a hit below 40 is fully absorbed and
		// lastDamage is 0.
		int dm = Hit(bc, cut, 29);
		Assert.Equal(0, bc.lastDamage);
		Assert.Equal(1, bc.valGuard);
		Assert.Equal(40 - dm, slime.buff.data[0].remain);
		int dm2 = Hit(bc, cut, 29);
		// The overflow passes through: 29 + 29 - 40 = 18, and the used-up wall is removed.
		Assert.Equal(dm + dm2 - 40, bc.lastDamage);
		Assert.False(slime.buff.FindBuff("BU012"));

		// heal: RE001 30 + mnd 12 / 2; supports and heals always hit, attacks by tec against agi
		var heal = Cmd(2, 2, 2, -1, 2, 10);
		bc.SearchSkill(heal);
		bc.SearchChara(heal);
		bc.CalCorrect();
		Assert.Equal(1, bc.CheckHitProc());
		bc.CalcPowRepair();
		// 30 + 12 / 2 = 36.
		Assert.Equal(36, bc.lastDamage);
		allen.basic.tec = 100;
		bc.SearchSkill(cut);
		bc.SearchChara(cut);
		// With tec 100, all 100 tries hit.
		Assert.Equal(100, Enumerable.Range(0, 100).Sum(i => bc.CheckHitProc()));
		slime.basic.agi = 5000;
		// SearchChara runs again after each stat change, before the hit checks.
		bc.SearchChara(cut);
		// With agi 5000 about half of 200 tries hit, with a wide margin for the random draw.
		Assert.InRange(Enumerable.Range(0, 200).Sum(i => bc.CheckHitProc()), 60, 140);
	}

	[Fact]
	public void BuffsLastTheirTurnsAndAbnormalStatesAreGrantedOnHits()
	{
		var bc = Calc(0);
		// 守護: the wall (BU012) of its power, defence up (BU020) for power / 10 turns
		var guard = Ud.SkillData[3].GetBuffDatas();
		// Power 50 / 10 gives the 5 turns of BU020.
		Assert.Equal(new[] { "BU012:40:40", "BU020:50:5" }, guard.data.Select(b => b.id + ":" + b.power + ":" + b.remain).ToArray());
		// a buff's turns are its power, or BU010 / 10 when the skill has it
		var sk = new SkillDataSet { level = 1 };
		sk.effect.Add(new SkillEffect("", "BU013", 2, 0));
		Assert.Equal(2, sk.GetBuffDatas().data[0].remain);
		sk.effect.Add(new SkillEffect("", "BU010", 30, 0));
		var bf = sk.GetBuffDatas();
		// BU010 30 sets the turns to 30 / 10 = 3, in place of the power 2.
		Assert.Equal(3, bf.data.Find(b => b.id == "BU013").remain);
		// Each TurnUpBuff takes one turn, so the third call removes the buff.
		bf.TurnUpBuff(true);
		bf.TurnUpBuff(true);
		bf.TurnUpBuff(true);
		Assert.Empty(bf.data);

		// 炎の息 with a sure sleep (DE001): granted on a hit for sqrt(she) + 1 turns, never on a miss
		var dragon = Cmd(0, 0, 0, 0, 5, 1);
		// Power 100 makes the sleep sure, so only the hit decides the grant.
		Ud.SkillData[5].effect[1].power = 100;
		bc.SearchSkill(dragon);
		bc.SearchChara(dragon);
		bc.CalCorrect();
		Ud.CharaData[0].basic.agi = 0;
		bc.CheckHitProc();
		bc.CheckGrantAbnormal();
		Assert.Equal("DE001", bc.damDebuff.data.Single().id);
		// For example, she 16 gives 4 + 1 = 5 turns.
		Assert.Equal((int)Mathf.Sqrt(bc.monsterParty.member[0].monsterData[0].status.she) + 1, bc.damDebuff.data[0].remain);
		Ud.CharaData[0].basic.agi = 100000;
		bc.SearchChara(dragon);
		// Even agi 100000 can be hit, so draws repeat until one misses; the grant then follows a
		// miss.
		while (bc.CheckHitProc() > 0) { }
		bc.CheckGrantAbnormal();
		Assert.Empty(bc.damDebuff.data);
	}

	[Fact]
	public void TheDeadLeaveTheOrderAndTheGroupCloses()
	{
		var bc = Calc(1);
		var pp = bc.playerPartyData;
		// battle HP: a member dies in the battle count, the party only when all have fallen
		var hit = new BtlDmgList();
		hit.hpAT.Set(2, 500);
		// 500 battle damage fells member 1 in the battle count only.
		Assert.False(pp.SubBattle(1, hit));
		Assert.False(pp.CheckBattleAlive(1));
		Assert.False(pp.CheckDeath(Cmd(0, 1, 0, 0, 4, 1)));
		// A command aimed at the fallen member is kept, and GetTarget still finds a target.
		Assert.True(pp.GetTarget(Cmd(0, 1, 0, 0, 4, 1), 1));
		Assert.False(pp.CheckDeath());
		// The party's death reads status.hp.now, not the battle count.
		Ud.CharaData.ForEach(c => c.status.hp.now = 0);
		Assert.True(pp.CheckDeath());

		// goblins 0 and 1 of group 0 fall: their turns go, goblin 2 becomes 0, aims at it follow
		var ini = new InitiativeList();
		var cim = new List<CommandInput>();
		for (int g = 0; g < 3; g++) {
			cim.Add(Cmd(0, 1, g, -1, 4, 1));
			ini.Add(1, 0, g, 0, g, 0);
		}
		var cip = new List<CommandInput> { Cmd(0, 0, -1, 2, 0, 0) };
		var dl = new DelList();
		dl.Add(0, 1, 0, 0);
		dl.Add(0, 1, 0, 1);
		dl.DeleteList(ini, cip, cim, new List<CommandInput>());
		// Fallen entries stay in the list with no -1; goblin 2's gno closes up from 2 to 0.
		Assert.Equal(new[] { "-1:0", "-1:1", "0:0" }, ini.dat.Select(d => d.no + ":" + d.gno).ToArray());
		// Monster and player commands aimed at goblin 2 are renumbered to 0 as well.
		Assert.Equal(0, cim[2].indexNo[0]);
		Assert.Equal(0, cip[0].indexNo[1]);
		Assert.Empty(dl.dat);
	}

	[Fact]
	public void InitiativeFollowsAgilityAndChainsTheAssault()
	{
		var bc = Calc(1);
		Ud.CharaData[0].basic.agi = 100;
		Ud.CharaData[2].basic.agi = 60;
		bc.cmdInputplayer = new List<CommandInput> { Cmd(0, 0, 0, 0, 0, 0), Cmd(1, 0, 1, -1, 1, 0), Cmd(2, 2, 2, -1, 2, 10) };
		bc.cmdInputmonster = new List<CommandInput> { Cmd(0, 1, 0, -1, 4, 1) };
		// CheckAssault runs before CalcInitiative so that the order can chain attacks on one
		// group.
		bc.CheckAssault();
		bc.CalcInitiative();
		// アレン 100, ガイ 60, goblin 50, リナ 11: the two attacking group 0 act one after the other
		Assert.Equal(new[] { "0:0", "0:1", "0:2", "1:0" }, bc.initiative.dat.Select(d => d.side + ":" + d.no).ToArray());

		// asleep (DE001): no turn
		Ud.CharaData[1].debuff.SetBuff("DE001", 1, 2);
		var bad = bc.CheckCmdInput(0);
		// The flag 1 marks member 1, the one asleep.
		Assert.Equal(new[] { 0, 1, 0 }, bad.ToArray());
		bc.ChangeCmdInputOne(bc.cmdInputplayer[1], bad[1]);
		bc.CalcInitiative();
		Assert.DoesNotContain(bc.initiative.dat, d => d.side == 0 && d.no == 1);
	}

	[Fact]
	public void LimitBreakRecastItemsAndEscapeComeFromTheMenu()
	{
		// round 1: a limit point reserved breaks for this round (stats x1.25, skills boosted);
		// アレン and リナ attack group 0, ガイ guards アレン (wall and defence up, recast 2)
		World.Reset();
		// HP 1000 keeps the monsters alive into later rounds.
		gameDatas.Instance.getExtData<MonsterDataSet>().ForEach(m => m.basic.hp.max = 1000);
		BattleScene.Build(1);
		var bc = BattleScene.Bc;
		var mm = BattleScene.Mm;
		var lb = Ud.PlayerPartyData.limitBreak;
		lb.limitPoint = 1;
		// before the input begins the buttons do nothing
		mm.onLimitBreak();
		mm.onSkill(0);
		mm.onItem(0);
		// The bag still holds 3, so the early item click was ignored.
		Assert.Equal(3, Ud.userItem[0].count[1]);
		Host.RunUntil(() => bc.cmdInputPlayerSwitch == 2, 100);
		mm.onLimitBreak();
		mm.onLimitBreak();
		mm.onSkill(0);
		BattleScene.Mc.selectTarget(0);
		mm.onSkill(0);
		BattleScene.Mc.selectTarget(0);
		mm.onSkill(1);
		mm.onMember(0);
		// The reserved point is spent from limitPoint.
		Assert.Equal(0, lb.limitPoint);
		Assert.True(lb.CheckLimitBreak());
		Ud.CharaData[0].SetAllStatus();
		// 16 × 1.25 = 20.
		Assert.Equal((int)(16 * 1.25f), Ud.CharaData[0].status.pow);
		bc.CheckSkillBoost();
		Assert.True(bc.skillBoostFlg);
		Assert.True(Host.RunUntil(() => bc.cmdInputPlayerSwitch == 2, 2000));
		// The break lasts only for the round it was reserved in.
		Assert.False(lb.CheckLimitBreak());
		Assert.True(Ud.CharaData[0].buff.FindBuff("BU020"));
		Assert.Equal(2, Ud.SkillData[3].recast);

		// round 2: 守護 is recasting; ガイ drinks a potion, reserved from the bag and used at his turn
		for (int p = 0; p < 2; p++) {
			mm.onSkill(0);
			BattleScene.Mc.selectTarget(bc.monsterParty.member.FindIndex(a => a.monsterData.Count > 0));
		}
		mm.onSkill(1);
		// 守護 is recasting, so onSkill(1) leaves the member without an action.
		Assert.Equal(-1, mm.IP[2].attackNo);
		mm.onItem(0);
		mm.onMember(2);
		// The potion leaves the bag when it is reserved, not when it is used.
		Assert.Equal(2, Ud.userItem[0].count[1]);
		Assert.Equal(0, mm.itemReserve[2]);
		// the input has ended: item and skill buttons do nothing
		mm.onItem(0);
		mm.onSkill(0);
		Assert.Equal(2, Ud.userItem[0].count[1]);
		Assert.True(Host.RunUntil(() => bc.cmdInputPlayerSwitch == 2, 2000));
		// After the round the reservation is cleared, and the count stays at 2.
		Assert.Equal(-1, mm.itemReserve[2]);
		// Recast goes down by one each round, from 2 to 1.
		Assert.Equal(1, Ud.SkillData[3].recast);

		// hits fill the gauge outside the break, 100 makes a point
		lb.limitGauge = lb.limitPoint = 0;
		bc.CalcLG(0, 60);
		bc.CalcLG(0, 60);
		// 60 + 60 = 120 makes one point of 100, leaving 20 in the gauge.
		Assert.Equal(1, lb.limitPoint);
		Assert.Equal(20, lb.limitGauge);

		// a quick party gets away
		Ud.CharaData.ForEach(c => c.basic.agi = 5000);
		Assert.True(Host.RunUntil(() => {
			if (bc.cmdInputPlayerSwitch == 2) BattleScene.Mm.onEscape();
			return bc.battleProc == 900;
		}, 2000));
		// Escape ends with battleResult 2 and escCheckSwitch 10; a failed escape gives 11.
		Assert.Equal(2, Ud.GameData.battleResult);
		Assert.Equal(10, bc.escCheckSwitch);

		// the dragon lets nobody go: the monsters act and the next round comes; a click after the escape takes no item
		World.Reset();
		// HP 1000 keeps the party alive through the dragon's round.
		Ud.CharaData.ForEach(c => { c.basic.hp.max = 1000; c.SetAllStatus(); c.status.hp.Max(); });
		BattleScene.Build(2);
		Host.RunUntil(() => BattleScene.Bc.cmdInputPlayerSwitch == 2, 100);
		BattleScene.Mm.onEscape();
		BattleScene.Mm.onItem(0);
		// The item click after onEscape leaves the bag at 3.
		Assert.Equal(3, Ud.userItem[0].count[1]);
		Host.RunUntil(() => BattleScene.Bc.escCheckSwitch == 11, 100);
		Assert.True(Host.RunUntil(() => BattleScene.Bc.cmdInputPlayerSwitch == 2, 2000));
		Assert.Equal(2, Ud.GameData.battleInfo.battleRound);
		Assert.Equal(0, Ud.GameData.battleResult);
		Assert.DoesNotContain(Host.Log, l => l.StartsWith("Exception"));
	}

	[Fact]
	public void MonstersChooseByTheirPatterns()
	{
		// round 1: goblins (AI 2) roar on themselves, the slime (AI 0) tackles the weakest, MP taken once
		World.Reset();
		BattleScene.Build(1);
		var bc = BattleScene.Bc;
		var mp = bc.monsterParty;
		mp.member[0].monsterData[1].personalAI = 7;
		Host.RunUntil(() => bc.cmdInputMonsteSwitch == 3, 200);
		var cim = bc.cmdInputmonster;
		Assert.Equal(new[] { 7, 6, 4 }, cim.Select(c => c.category.id).ToArray());
		Assert.Equal(new[] { "11:0:0", "11:0:1", "1:1:-1" }, cim.Select(c => c.pattern + ":" + c.targetNo + ":" + c.indexNo[1]).ToArray());
		// The 5 MP of the roar is taken once, when the command is chosen.
		Assert.Equal(mp.member[0].monsterData[0].status.mp.now - 5, mp.member[0].GetBattleMP(0));
		Assert.Equal(mp.member[0].monsterData[1].status.mp.now - 5, mp.member[0].GetBattleMP(1));

		// round 2: a hurt goblin heals itself
		Assert.True(BattleScene.Fight(() => Ud.GameData.battleInfo.battleRound == 2, 2000));
		mp.member[0].monsterData[0].status.hp.now = 1;
		Host.RunUntil(() => bc.cmdInputMonsteSwitch == 3, 200);
		Assert.Equal("6:11:0:0", cim[0].category.id + ":" + cim[0].pattern + ":" + cim[0].targetNo + ":" + cim[0].indexNo[1]);

		// random (AI 5): the dragon's two actions; the breath's 10 MP taken once each
		World.Reset();
		BattleScene.Build(2);
		Host.RunUntil(() => BattleScene.Bc.cmdInputMonsteSwitch == 3, 200);
		var drake = BattleScene.Bc.monsterParty.member[0];
		Assert.Equal(2, BattleScene.Bc.cmdInputmonster.Count);
		// 10 MP is taken for each breath among the dragon's two actions, so 0, 10 or 20.
		Assert.Equal(drake.monsterData[0].status.mp.now - 10 * BattleScene.Bc.cmdInputmonster.Count(c => c.category.id == 5), drake.GetBattleMP(0));

		// dazed (DE005) hits itself, on its own side; so does a dazed player
		var ci = Cmd(0, 0, 0, 0, 4, 1);
		BattleScene.Bc.monsterParty.SetBattleDE005(ci);
		Assert.Equal("11:0:0", ci.pattern + ":" + ci.targetNo + ":" + ci.indexNo[1]);
		ci = Cmd(1, 0, 1, 0, 1, 0);
		BattleScene.Bc.playerPartyData.SetBattleDE005(ci);
		Assert.Equal("10:1", ci.pattern + ":" + ci.targetNo);
		Assert.DoesNotContain(Host.Log, l => l.StartsWith("Exception"));

		// an asleep slime that can pay for no skill puts in no command and the round goes on
		World.Reset();
		BattleScene.Build(0);
		var sleeper = BattleScene.Bc.monsterParty.member[0].monsterData[0];
		sleeper.debuff.SetBuff("DE001", 1, 3);
		sleeper.activeM.skills[0].skillData.useMP = 99;
		Host.RunUntil(() => BattleScene.Bc.cmdInputMonsteSwitch == 3, 200);
		// Only slime 1 puts in a command; the asleep slime 0 is left out.
		Assert.Equal(new[] { 1 }, BattleScene.Bc.cmdInputmonster.Select(c => c.indexNo[0]).ToArray());
		Assert.True(BattleTests.Fight(2000));
		Assert.DoesNotContain(Host.Log, l => l.StartsWith("Exception"));
	}

	[Fact]
	public void TheExtraActionBuffActsAgain()
	{
		// BU014: the slime takes its turn twice, acting first or right after the other slime
		foreach (bool otherFirst in new[] { false, true }) {
			World.Reset();
			gameDatas.Instance.getExtData<MonsterDataSet>().ForEach(m => m.basic.hp.max = 1000);
			BattleScene.Build(0);
			var bc = BattleScene.Bc;
			var slime = bc.monsterParty.member[0].monsterData[0];
			slime.basic.agi = 5000;
			slime.buff.SetBuff("BU014", 1, 5);
			// Slime 1 at 6000 acts before slime 0 at 5000, so the extra turn must follow it.
			if (otherFirst) bc.monsterParty.member[0].monsterData[1].basic.agi = 6000;
			Assert.True(BattleScene.Fight(() => Ud.GameData.battleInfo.battleRound == 2, 2000));
			// Both turns of slime 0 are in the order, whichever slime goes first.
			Assert.Equal(2, bc.initiative.dat.Count(d => d.side == 1 && d.no == 0 && d.gno == 0));
			Assert.DoesNotContain(Host.Log, l => l.StartsWith("Exception"));
		}
	}

	[Fact]
	public void AGroupBuffReachesTheMonstersGroup()
	{
		// アレン waits at the back; the goblins roar on their whole group (scope 6) and all get its BU019
		World.Reset();
		Ud.SkillData[7].scope = 6;
		Ud.PlayerPartyData.SetMember(0, -1);
		BattleScene.Build(1);
		var bc = BattleScene.Bc;
		Assert.True(BattleScene.Fight(() => Ud.GameData.battleInfo.battleRound == 2, 2000));
		Assert.DoesNotContain(Host.Log, l => l.StartsWith("Exception"));
		Assert.All(bc.monsterParty.member[0].monsterData, m => Assert.Equal(50, m.buff.CheckBuff("BU019")));
	}

	[Fact]
	public void MonsterSkillScopesAndBuffChecks()
	{
		// 再生 heals one (self or ally): it answers the check for oneself, not the one for a group
		var mp = Calc(1).monsterParty;
		var gob = mp.member[0].monsterData[0];
		Assert.Equal(new List<int> { 6 }, gob.activeM.SelectHeal(1, 100, 145));
		Assert.Empty(gob.activeM.SelectHeal(1, 100, 18));
		// a planned skill 8 that the monster lacks is not picked
		Assert.DoesNotContain(8, gob.activeM.SetRandomSkill(3, 8, 100, 1));
		// a buff of the own group's scope is looked for in that group only
		gob.buff.SetBuff("BU019", 50, 3);
		// The buff is found in the goblin's own group, but not when another group is looked at.
		Assert.True(mp.CheckBuff(0, 1, "BU019", 18));
		Assert.False(mp.CheckBuff(1, 0, "BU019", 18));
	}
}
