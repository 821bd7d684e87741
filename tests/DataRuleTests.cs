/*
 * Tests the data rules the other tests rely on, one small object at a time: the string-keyed flag
 * store with its snapshot and typed values, the turn clock, weighted random picks with an optional
 * budget, drops, random encounters, party places and guild ranks. Each test except the turn
 * clock's begins with World.Reset, so master tables and user data are fresh. The turn clock builds
 * its own counter and needs neither.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// rules the jobs rest on: flag store, turn clock, weighted pick, drops, random encounters, party places, guild ranks
public class DataRuleTests
{
	[Fact]
	public void FlagStoreDefaultsPacksAndRestores()
	{
		World.Reset();
		var f = new gameDatasData();
		Assert.Equal(0, f.GetInt("a"));
		Assert.Null(f.GetString("s"));
		// A missing key asked for with a default stores that default, so asking again with 9 still
		// gives 5.
		Assert.Equal(5, f.GetInt("a", 5));
		Assert.Equal(5, f.GetInt("a", 9));
		// tryData returns true in both calls: with false the value stays 5, and with true 7 is
		// written.
		Assert.True(f.tryData("a", 7, false));
		Assert.Equal(5, f.GetInt("a"));
		Assert.True(f.tryData("a", 7, true));
		f.SetData("s", "x");
		// Stor takes a snapshot, so the delete that follows is undone by Restor, which brings back
		// 7 and "x".
		f.Stor();
		f.DelData("a");
		Assert.Equal(0, f.GetInt("a"));
		f.Restor();
		Assert.Equal(7, f.GetInt("a"));
		Assert.Equal("x", f.GetString("s"));

		var q = new QuestDataSet();
		q.name = "洞窟";
		// No key is passed, so each getter finds its object by the type argument alone.
		f.SetPack(q);
		f.SetJson(new LimitBreak { limitPointMax = 5 });
		var at = new userSavedataAttach();
		at.memberIds[0] = 4;
		f.SetAttache(at);
		Assert.Equal("洞窟", f.GetPack<QuestDataSet>().name);
		Assert.Equal(5, f.GetJson<LimitBreak>().limitPointMax);
		Assert.Equal(4, f.GetAttache<userSavedataAttach>().memberIds[0]);
	}

	[Fact]
	public void TurnClockRunsDayAndNight()
	{
		var t = new NTTurnCount();
		// Counting 5 minutes from 06:00, 143 steps reach 17:55 and the 144th reaches 18:00, where
		// GetDay turns false and the fourth field goes from 1 to 2.
		for (int i = 0; i < 143; i++) t.Inc();
		Assert.Equal(new double[] { 0, 17, 55, 1 }, t.GetTime()[0..4]);
		t.Inc();
		Assert.False(t.GetDay());
		Assert.Equal(new double[] { 0, 18, 0, 2 }, t.GetTime()[0..4]);
		// 18:00 plus 150 × 5 minutes passes midnight into 06:30, so the first field becomes 1 and
		// it is day again.
		t.Add(150);
		Assert.True(t.GetDay());
		Assert.Equal(1, t.GetTime()[0]);
		Assert.Equal(6, t.GetTurn());
		// UpTurn moves the first field on to 2 and keeps daytime.
		t.UpTurn(1, 1);
		Assert.True(t.GetDay());
		Assert.Equal(2, t.GetTime()[0]);
	}

	[Fact]
	public void WeightedPickFollowsTheWeights()
	{
		World.Reset();
		var seen = new int[3];
		for (int n = 0; n < 300; n++) {
			var r = new NTRandomSelect();
			r.Add(0, 1); r.Add(1, 0); r.Add(2, 1);
			// Item 1 has weight 0, so it never appears in 300 draws, and items 0 and 2 share the
			// draws; the range 100 to 200 leaves room for chance.
			seen[r.Gets(1)[0]]++;
		}
		Assert.Equal(0, seen[1]);
		Assert.InRange(seen[0], 100, 200);
		var all = new NTRandomSelect();
		all.Add(5, 1); all.Add(6, 1);
		// Asking for 3 from two items returns each of them once, with no repeat.
		var two = all.Gets(3);
		two.Sort();
		Assert.Equal(new List<int> { 5, 6 }, two);

		// with a budget (MP): what costs more than is left is never picked, and the pick stops there
		for (int n = 0; n < 20; n++) {
			var mp = new NTRandomSelect();
			mp.Add(0, 1, 5); mp.Add(1, 1, 0); mp.Add(2, 1, 3);
			// Costs 5, 0 and 3 against a budget of 4: item 0 never fits, and items 1 and 2
			// together cost 3, so both are taken.
			var got = mp.Gets(3, 4);
			got.Sort();
			Assert.Equal(new List<int> { 1, 2 }, got);
		}
		// weight 0 only: nothing
		var none = new NTRandomSelect();
		none.Add(7, 0);
		Assert.Empty(none.Gets(1));
		// Gets() with no count returns -1 when nothing can be picked, where Gets(1) returns an
		// empty list.
		Assert.Equal(-1, none.Gets());
	}

	[Fact]
	public void DropsComeFromTheBoxAndTheKillLog()
	{
		World.Reset();
		var box = new DropListDataSet();
		box.drops.tBItem.Add(new TBoxItem(3, 1));
		box.drops.tBItem.Add(new TBoxItem(4, 2));
		var got = new HashSet<int>();
		// Both box entries turn up within 50 draws, and the copy constructor keeps each entry's
		// count.
		for (int n = 0; n < 50; n++) got.Add(box.GetItem().id);
		Assert.Equal(new HashSet<int> { 3, 4 }, got);
		Assert.Equal(1, new DropListDataSet(box).drops.tBItem[0].count);

		var mp = new MonsterPartyDataSet();
		mp.killedLog.Add(new KilledLog { id = 0, count = 40 });
		var drops = mp.GetItem(gameDatas.Instance.getExtData<MonsterDataSet>());
		Assert.Single(drops);
		Assert.Equal(0, drops[0].id);
		// 40 kills of monster 0 give one drop of item 0 with a count of 10 to 30; a master drop
		// rating of 0 then leaves no drop.
		Assert.InRange(drops[0].count, 10, 30);
		gameDatas.Instance.getExtData<MonsterDataSet>()[0].itemDrops[0].rating = 0;
		Assert.Empty(mp.GetItem(gameDatas.Instance.getExtData<MonsterDataSet>()));
	}

	[Fact]
	public void EncounterRateGrowsByTurnAndResetsAfterBattle()
	{
		World.Reset();
		var q = new QuestDataSet();
		var fl = new Floors();
		fl.rndEncList.Add(new RndEncList());
		fl.rndEncList.Add(new RndEncList { encount = false });
		fl.rndEncRate = new RndEncRate { basic = 0, add = 50 };
		q.floors.Add(fl);
		q.RndEncInit(0);
		// With basic 0 the check fails right after RndEncInit, and two RndEncTurn steps of add 50
		// make it succeed.
		Assert.False(q.RndEncCheck(0, 0));
		q.RndEncTurn(0);
		q.RndEncTurn(0);
		Assert.True(q.RndEncCheck(0, 0));
		// The second argument picks the list entry, and entry 1 has encount false; floor 1 is not
		// in q.floors.
		Assert.False(q.RndEncCheck(0, 1));
		Assert.False(q.RndEncCheck(1, 0));
		q.RndEncBattleEnd(0);
		// RndEncBattleEnd brings the rate back to where the check fails again.
		Assert.False(q.RndEncCheck(0, 0));
	}

	[Fact]
	public void PartyPlacesSwapAndMoveToTheBack()
	{
		World.Reset();
		var pd = gameDatas.Instance.userData.PlayerPartyData;
		// Emptying place 0 moves character 0 to place 6, and placing that character at 3 swaps the
		// -1 from 3 into 6.
		pd.SetMember(0, -1);
		Assert.Equal(-1, pd.member[0]);
		Assert.Equal(0, pd.member[6]);
		pd.SetMember(3, pd.member[6]);
		Assert.Equal(0, pd.member[3]);
		Assert.Equal(-1, pd.member[6]);
		// Setting place 1 to character 2 swaps it with character 1, which moves to place 2.
		pd.SetMember(1, 2);
		Assert.Equal(new[] { -1, 2, 1, 0 }, pd.member.GetRange(0, 4).ToArray());
		Assert.Equal("リナ", pd.GetChara(2).name);
		// GetChara takes a place: place 2 holds character 1, and empty place 0 gives null.
		Assert.Null(pd.GetChara(0));
	}

	[Fact]
	public void GuildRanksCostPointsFromTheScoreUpToTheDifficultysMax()
	{
		World.Reset();
		var gm = gameDatas.Instance.userData.GameData;
		gm.score = 250;
		var g = new GuildDataSet();
		g.SetGuildPoint();
		// A score of 250 is expected to give 5 guild points.
		Assert.Equal(5, g.guildPoint);
		Assert.True(g.CheckAddGuildRank(1));
		g.AddGuildRank(1);
		g.AddGuildRank(1);
		// Two ranks of type 1 spend 3 of the 5 points; a third is refused with 2 left, while a
		// type 0 rank still fits.
		Assert.Equal(2, g.thiefs);
		Assert.Equal(2, g.guildPoint);
		Assert.False(g.CheckAddGuildRank(1));
		Assert.True(g.CheckAddGuildRank(0));
		Assert.Equal(9, g.AddGuildRankPoint(20));
		gm.difficulty = (int)literalDataSet.DifficultyType.MASTER;
		// The rank maximum depends on difficulty and is 15 under MASTER.
		Assert.Equal(15, g.GetGuildRankMax());
	}
}
