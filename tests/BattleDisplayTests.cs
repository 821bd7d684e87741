using System;
using System.Linq;
using BattleSystem;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

// damage shown on the party and on the monsters, the debug window; the face, death and targeting rules
public class BattleDisplayTests
{
	static userDataSet Ud { get { return gameDatas.Instance.userData; } }
	static BattleCalc Bc { get { return BattleScene.Bc; } }
	static mainmenu Mm { get { return BattleScene.Mm; } }

	static int Count<T>() where T : Object
	{
		return Object.FindObjectsOfType<T>().Length;
	}

	// the battle scene showing its effects (display wait above the effect skip time, no click wait), first frame run
	static void Scene(int party)
	{
		World.Reset();
		BattleScene.Build(party);
		Mm.wait = 1f;
		Host.Step();
	}

	static T Find<T>(string path) where T : Component
	{
		return GameObject.Find(path).GetComponent<T>();
	}

	static bool Ended(int frames)
	{
		return Host.RunUntil(() => Bc.endDispFlg, frames);
	}

	[Fact]
	public void ThePartyShowsTheDragonsBreath()
	{
		World.Reset();
		// a fourth member (a copy of アレン)
		var fourth = CloneObj.CloneObject(Ud.CharaData[0]);
		fourth.id = 3;
		Ud.CharaData.Add(fourth);
		Ud.PlayerPartyData.member[3] = 3;
		BattleScene.Build(2);
		Mm.wait = 1f;
		Host.Step();
		var cards = Enumerable.Range(0, 4).Select(p => Find<unitBlockControl>("unit" + p)).ToArray();
		// the breath's shot over the whole screen first, then every member hit at once
		int gauge = 0, taken = 0;
		Assert.True(BattleScene.Fight(() => {
			if (Bc.battleProc == 40) {
				gauge = Bc.monsterParty.limitBreak.limitGauge;
				taken = Mm.resultData.totalDamage;
			}
			return Count<ProductEffect>() > 0;
		}, 1000));
		var hp = Ud.CharaData.Select(c => c.status.hp.now).ToArray();
		var hit = Bc.damageList.member[0].damageGroup[0];
		Assert.True(Host.RunUntil(() => Ud.CharaData.All(c => c.status.hp.now < hp[c.id]), 20));
		for (int p = 0; p < 4; p++) {
			Assert.Equal(hp[p] - hit.damage[p], Ud.CharaData[p].status.hp.now);
			Assert.Equal(Ud.CharaData[p].status.hp.now, cards[p].hpImage.value1);
			Assert.EndsWith(".02", cards[p].unitImage.overrideSprite.name);
		}
		Assert.True(Count<DamageBillboard>() >= 4);
		Assert.NotEqual(0f, cards[0].transform.localPosition.y);
		Assert.Equal(gauge + 1 + 2 + 3 + 4, Bc.monsterParty.limitBreak.limitGauge);
		Assert.Equal(taken + hit.damage.Sum(), Mm.resultData.totalDamage);
		// the shake ends with the face back; the display ends and the battle goes on; effects and numbers go by themselves
		Host.Run(30);
		Assert.Equal(0f, cards[0].transform.localPosition.y);
		Assert.Same(cards[0].unitImage.sprite, cards[0].unitImage.overrideSprite);
		Assert.True(Ended(100));
		Host.Run(200);
		Assert.Equal(0, Count<ProductEffect>() + Count<ParticleSystem>());
		Assert.True(BattleTests.Fight(3000));
		Host.Run(300);
		Assert.Equal(0, Count<DamageBillboard>() + Count<PanelBillboard>());
		Assert.All(cards, c => Assert.Equal(1, c.faceNumber));
		Assert.DoesNotContain(Host.Log, l => l.StartsWith("Exception"));
	}

	[Fact]
	public void TheMonstersShowThePartysHits()
	{
		Scene(0);
		Ud.PlayerPartyData.limitBreak.limitPoint = 1;
		Host.RunUntil(() => Bc.cmdInputPlayerSwitch == 2, 100);
		Mm.onLimitBreak();
		var face = Find<charaCutinMini2>("commandFace");
		var cut = GameObject.Find("charCutin");
		var units = new[] { GameObject.Find("G0/M00"), GameObject.Find("G0/M01") };
		var slimes = Bc.monsterParty.member[0].monsterData.ToList();
		// the party's first attack: the attacker's panel with the skill, the boosted attack's cut-in, then the hits
		Assert.True(BattleScene.Fight(() => Bc.cmdInputNow != null && Bc.cmdInputNow.GetAttack() == 0, 1000));
		int attacker = Bc.cmdInputNow.attackNo;
		var hp = slimes.Select(s => s.status.hp.now).ToArray();
		Assert.True(Host.RunUntil(() => face.inPanel && face.text.text == Bc.attSkill.name, 20));
		Assert.True(Host.RunUntil(() => cut.transform.localPosition.x == -1200f, 100));
		Assert.Equal(Ud.PlayerPartyData.member[attacker], cut.GetComponent<charaCutin>().No);
		Assert.True(Host.RunUntil(() => cut.transform.localPosition.x > -1f, 100));
		var hit = Bc.damageList2.member[0].damageGroup[0];
		Assert.True(Ended(300));
		for (int m = 0; m < 2; m++)
			Assert.Equal(Math.Max(hp[m] - hit.damage[m], 0), slimes[m].status.hp.now);
		// to the end: each slime greyed, gone from the party and logged
		bool greyed = false;
		Assert.True(BattleScene.Fight(() => {
			greyed |= units[0].GetComponent<Renderer>().material == units[0].GetComponent<unitController>().grayScale;
			return Bc.battleProc == 900;
		}, 3000));
		Assert.True(greyed);
		Assert.Empty(Bc.monsterParty.member[0].monsterData);
		Assert.Equal(2, Bc.monsterParty.killedLog.Single().count);
		Assert.Equal(2, Mm.resultData.deathMobs);
		Assert.All(units, u => Assert.False(u.GetComponent<SpriteRenderer>().enabled));
		Host.Run(300);
		Assert.Equal(0, Count<DamageBillboard>() + Count<PanelBillboard>() + Count<ParticleSystem>());
		Assert.DoesNotContain(Host.Log, l => l.StartsWith("Exception"));
	}

	// monsters' HP (the goblins of group 0, the slime of group 1), then the party's
	static int[] Hp()
	{
		return Bc.monsterParty.member.Take(2).SelectMany(g => g.monsterData).Select(m => m.status.hp.now).Concat(Ud.CharaData.Select(c => c.status.hp.now)).ToArray();
	}

	// a debug button: the window hides, the display ends (the delayed one on a click) and shows the change of HP
	static int[] Press(DebugWindow dw, Action button, bool click = false)
	{
		var hp = Hp();
		Bc.endDispFlg = false;
		button();
		Assert.False(dw.GetComponent<Canvas>().enabled);
		if (click) {
			Assert.False(Ended(300));
			Host.MouseDown(0);
		}
		Assert.True(Ended(300));
		Host.Run(100);
		return Hp().Zip(hp, (a, b) => a - b).ToArray();
	}

	[Fact]
	public void TheDebugWindowDrivesTheDisplays()
	{
		World.Reset();
		BattleScene.Build(1);
		Mm.wait = 1f;
		var dw = BattleScene.Debugger();
		// a round of the battle (the goblin's roar on its own side: the monster skill window while it moves, then its buff),
		// then the buttons while the party's orders are awaited
		var msw = Find<MobSkillWindow>("commandFace");
		var m00 = GameObject.Find("G0/M00");
		bool roared = false;
		Host.RunUntil(() => Bc.cmdInputPlayerSwitch == 2, 100);
		BattleScene.Command();
		Assert.True(Host.RunUntil(() => {
			roared |= msw.inPanel && msw.text.text == "咆哮" && m00.transform.position.y != 1f;
			return Bc.cmdInputPlayerSwitch == 2;
		}, 2000));
		Assert.True(roared);
		Assert.True(Bc.monsterParty.member[0].monsterData[0].buff.FindBuff("BU019"));
		foreach (var m in Bc.monsterParty.member.SelectMany(g => g.monsterData))
			m.status.hp.now = m.status.hp.max;
		Assert.Equal(new[] { -10, 0, 0, 0, 0, 0 }, Press(dw, dw.enemyDamageOne));
		// the delayed display: one goblin after the other, ending on a click (which shows the window again)
		var gob = Bc.monsterParty.member[0].monsterData;
		int hp0 = gob[0].status.hp.now, hp1 = gob[1].status.hp.now;
		Bc.endDispFlg = false;
		dw.enemyDamageGroupDelay();
		Assert.True(Host.RunUntil(() => gob[0].status.hp.now == hp0 - 10, 100));
		Assert.Equal(hp1, gob[1].status.hp.now);
		Assert.True(Host.RunUntil(() => gob[1].status.hp.now == hp1 - 10, 20));
		Assert.False(Ended(300));
		Host.MouseDown(0);
		Assert.True(Ended(100));
		Assert.True(dw.GetComponent<Canvas>().enabled);
		Host.Run(100);
		Assert.Equal(new[] { -10, -10, -10, 0, 0, 0 }, Press(dw, dw.enemyDamageAll));
		Assert.Equal(new[] { 0, 0, 0, -10, -10, -10 }, Press(dw, dw.playerDamageAll));
		int gauge = Bc.monsterParty.limitBreak.limitGauge;
		Assert.Equal(new[] { 0, 0, 0, -10, -10, -10 }, Press(dw, dw.playerDamageAllDelay, true));
		Assert.Equal(gauge + 1 + 2 + 3, Bc.monsterParty.limitBreak.limitGauge);
		Assert.Equal(new[] { -10, 0, 0, 10, 0, 0 }, Press(dw, dw.PlayerHealEnemyDamage));
		Mm.attackNumber = 2;
		Assert.Equal(new[] { 0, 0, -20, 0, 0, 0 }, Press(dw, dw.enemyDamageCombo, true));
		// the summons' effect over the screen, ended by itself; a click skips the display
		dw.callSummons();
		Assert.Equal(1, Count<ParticleSystem>());
		Host.MouseDown(0);
		Host.Step();
		Assert.Equal(0, Count<ParticleSystem>());
		Assert.True(Mm.clickSkip);
		Assert.Contains("難度Ⅰ：" + Ud.GameData.difficulty, Mm.debugText.text);
		Assert.Equal(Bc.initiative.dat.Count, Mm.debugText.text.Split('\n').Count(l => l.Contains("side:")));
		Assert.DoesNotContain(Host.Log, l => l.StartsWith("Exception"));
	}

	[Fact]
	public void TheCardsFaceFollowsTheHpLeft()
	{
		Scene(0);
		var card = Find<unitBlockControl>("unit0");
		var allen = Ud.CharaData[0];
		int max = allen.status.hp.max;
		foreach (var (hp, face) in new[] { (max, 4), (max / 2, 5), (max / 4, 6), (0, 1) }) {
			card.hpImage.Set(hp, max);
			Host.Step();
			Assert.Equal(face, card.faceNumber);
			Assert.Contains(string.Format("chara00.{0:D2}", face), card.unitImage.sprite.name);
		}
		allen.stoneCold = true;
		Host.Step();
		Assert.Equal(14, card.faceNumber);
		allen.stoneCold = false;
		card.hpImage.Set(max, max);
		Ud.PlayerPartyData.limitBreak.breakCounter = 1;
		Host.Step();
		Assert.Equal(9, card.faceNumber);
	}

	// a display as BattleMain starts it, watched frame by frame until it ends
	static void Shown(Action display, Action watch = null)
	{
		Bc.endDispFlg = false;
		display();
		Assert.True(Host.RunUntil(() => {
			watch?.Invoke();
			return Bc.endDispFlg;
		}, 600));
		Host.Run(100);
	}

	// アレン's skill 0 on monster group g with the look asked for: hits × 10 damage on each of the group
	static void Strike(int g, int hits, int display, Action watch = null)
	{
		Bc.cmdInputNow = new CommandInput();
		Bc.cmdInputNow.Set(0, g, 0, 0, 0, 0, 0);
		Bc.SearchSkill(Bc.cmdInputNow);
		Bc.attSkill = new SkillDataSet(Bc.attSkill) { scope = 1, hit = hits, display = display };
		Bc.damageList.member.Clear();
		Bc.damageList.member.AddRange(Mm.createDamageList(0, hits, 0, 0, 0, 0, false, false, false, true).member);
		Bc.damageList2.member.Clear();
		Bc.damageList2.member.AddRange(Mm.createDamageList(1, hits, 1, g, 1, 0, false, false, false).member);
		Shown(BattleScene.Mc.onGroupDamage, watch);
	}

	[Fact]
	public void TheDeadLeaveTheirGroupAndTheRestCloseUp()
	{
		Scene(1);
		Host.RunUntil(() => Bc.cmdInputPlayerSwitch == 2, 100);
		var gob = Bc.monsterParty.member[0].monsterData;
		var b = gob[1];
		int hp = b.status.hp.now;
		var m0 = GameObject.Find("G0/M00");
		var uc = m0.GetComponent<unitController>();
		// two hits: the first fells goblin A, goblin B closes up into its place and takes the second hit there
		gob[0].status.hp.now = 10;
		bool greyed = false, moved = false;
		Strike(0, 2, 0, () => {
			greyed |= m0.GetComponent<Renderer>().material == uc.grayScale;
			moved |= m0.transform.position.x > uc.vec.x + 0.5f;
		});
		Assert.True(greyed);
		Assert.True(moved);
		Assert.Same(b, gob.Single());
		Assert.Equal(hp - 20, b.status.hp.now);
		Assert.True(m0.GetComponent<SpriteRenderer>().enabled);
		Assert.False(GameObject.Find("G0/M01").GetComponent<SpriteRenderer>().enabled);
		Assert.Equal(uc.vec.x, m0.transform.position.x, 3);
		Assert.Same(uc.mobSprite, m0.GetComponent<Renderer>().material);
		// an overkill combo: the death is collected after the last hit, then the group is gone
		b.status.hp.now = 10;
		Strike(0, 2, 1);
		Assert.Empty(gob);
		Assert.DoesNotContain(true, BattleScene.Mc.collectFlags);
		// a later death shown at once (the slime) after a collected one
		Bc.monsterParty.member[1].monsterData[0].status.hp.now = 10;
		Strike(1, 1, 0);
		Assert.Empty(Bc.monsterParty.member[1].monsterData);
		Assert.Equal(new[] { 2, 1 }, Bc.monsterParty.killedLog.Select(k => k.count).ToArray());
		Assert.Equal(3, Mm.resultData.deathMobs);
		Assert.DoesNotContain(Host.Log, l => l.StartsWith("Exception"));
	}

	[Fact]
	public void ASkillOnBothSidesGivesEachItsOwnBuffs()
	{
		Scene(1);
		Host.RunUntil(() => Bc.cmdInputPlayerSwitch == 2, 100);
		Strike(0, 1, 0);
		Buff up = new Buff(), down = new Buff();
		up.SetBuff("BU019", 50, 3);
		down.SetBuff("DE001", 20, 2);
		Bc.damageList.member[0].damageGroup[0].SetBuff(0, up);
		Bc.damageList2.member[0].damageGroup[0].ClearDamageBuff(1);
		Bc.damageList2.member[0].damageGroup[0].SetBuff(0, down);
		var pc = Find<PlayerController>("PlayerController");
		int plates = 0;
		Shown(pc.onAllDamage, () => plates = Math.Max(plates, Count<PanelBillboard>()));
		Assert.Equal(2, plates);
		Assert.True(Ud.CharaData[0].buff.FindBuff("BU019"));
		var gob = Bc.monsterParty.member[0].monsterData[0];
		Assert.True(gob.debuff.FindBuff("DE001"));
		Assert.False(gob.buff.FindBuff("BU019"));
	}

	[Fact]
	public void APartyDisplayStartedOverAWaitingOneStillShowsAndFellsWithTheKnockoutVoice()
	{
		Scene(1);
		Host.RunUntil(() => Bc.cmdInputPlayerSwitch == 2, 100);
		Strike(0, 1, 0);
		Bc.damageList.member.Clear();
		Bc.damageList.member.AddRange(Mm.createDamageList(0, 1, 1, 0, 1, 0, false, false, false).member);
		Ud.CharaData[0].status.hp.now = 10;
		var hp = Ud.CharaData.Select(c => c.status.hp.now - 10).ToArray();
		// a display started again while the first still waits for the attacker's panel
		var pc = Find<PlayerController>("PlayerController");
		pc.onAllDamage();
		Host.Step();
		Shown(pc.onAllDamage);
		Assert.Equal(hp, Ud.CharaData.Select(c => c.status.hp.now));
		// アレン, felled, says his knockout line
		var voice = ")= voice/" + Find<MemberController>("P00").charVoiceList[1];
		Assert.Contains(Host.Log, l => l.StartsWith("Play(") && l.EndsWith(voice));
	}

	[Fact]
	public void TheLimitBreakGlowAndPlatesMadeWithoutACameraEnd()
	{
		Scene(0);
		Host.RunUntil(() => Bc.cmdInputPlayerSwitch == 2, 100);
		var m00 = GameObject.Find("G0/M00");
		var uc = m00.GetComponent<unitController>();
		Assert.True(Host.RunUntil(() => uc.existence, 300));
		// the monsters' limit break: their units glow while it lasts, then are shown as before
		Bc.monsterParty.limitBreak.breakCounter = 1;
		Host.Run(10);
		Bc.monsterParty.limitBreak.breakCounter = 0;
		Host.Run(2);
		Assert.NotNull(GameObject.Find("G0/M00"));
		Assert.Equal(Color.white, m00.GetComponent<SpriteRenderer>().color);
		// a critical hit's plate and number made while no camera is on wait for one, then go by themselves
		var cam = Camera.main;
		cam.enabled = false;
		uc.onDamage(1, 10, false, true, false, false, 1);
		Host.Run(100);
		Assert.Equal(2, Count<DamageBillboard>() + Count<PanelBillboard>());
		cam.enabled = true;
		Host.Run(300);
		Assert.Equal(0, Count<DamageBillboard>() + Count<PanelBillboard>());
	}

	[Fact]
	public void AGroupIsChosenByMouseWithItsInfoAndBars()
	{
		Scene(1);
		Host.RunUntil(() => Bc.cmdInputPlayerSwitch == 2, 100);
		var g = Enumerable.Range(0, 3).Select(i => Find<GroupSelecter>("G" + i)).ToArray();
		var slime = GameObject.Find("G1/M00").GetComponent<Renderer>();
		// アレン's attack waits for a group: the group under the mouse lights up
		Mm.onSkill(0);
		g[1].OnMouseEnter();
		Assert.Same(g[1].pMat, slime.material);
		g[1].OnMouseExit();
		Assert.Same(g[1].dMat, slime.material);
		// the enemy info window shows each group and the state of each monster
		var info = Find<MobInfoWindow>("MobInfoWindow");
		var gob = Bc.monsterParty.member[0].monsterData[0];
		gob.rise.SetBuff("ST003", 10, 3);
		gob.debuff.SetBuff("DE001", 20, 2);
		info.onShowWindow();
		Assert.True(info.GetComponent<Canvas>().enabled);
		g[1].OnMouseEnter();
		Assert.Same(g[1].dMat, slime.material);
		Func<string, GameObject> part = path => info.main.transform.Find(path).gameObject;
		Assert.Equal("ゴブリン", part("G0info/name").GetComponent<Text>().text);
		Assert.Equal("×2", part("G0info/count").GetComponent<Text>().text);
		Assert.Equal("スライム", part("G1info/name").GetComponent<Text>().text);
		Assert.False(part("G2info").activeSelf);
		Assert.Equal("Ａ", part("G0info/M00Panel/dent").GetComponent<Text>().text);
		Assert.True(part("G0info/M00Panel/Rise/POW").GetComponent<Image>().enabled);
		Assert.False(part("G0info/M00Panel/Fall/POW").GetComponent<Image>().enabled);
		Assert.True(part("G0info/M00Panel/Debuff/buff00").GetComponent<Image>().enabled);
		Assert.False(part("G0info/M01Panel/Debuff/buff00").GetComponent<Image>().enabled);
		info.onHideWindow();
		Assert.False(info.GetComponent<Canvas>().enabled);
		// a group's HP bars and name
		var bars = Find<MobHpBars>("MobHpBars0");
		bars.ShowGauge();
		Assert.Equal(new[] { true, true, false }, bars.HpBars.Take(3).Select(h => h.activeSelf).ToArray());
		Assert.Equal((float)gob.HPPer, bars.HpBars[0].GetComponent<Slider>().value);
		Assert.True(bars.namePlate.enabled);
		bars.HideGauge();
		Assert.False(bars.HpBars[0].activeSelf || bars.namePlate.enabled);
		// a click on an empty group does nothing; on the slimes it aims アレン's attack there
		g[2].OnMouseUp();
		Assert.Equal(-1, Mm.IP[0].targetNo);
		g[1].OnMouseUp();
		Assert.Equal(1, Mm.IP[0].targetNo);
		Assert.Equal(1, BattleScene.Mc.selectedGroup);
		// once the orders are in, the groups neither light up nor take clicks
		BattleScene.Command();
		Assert.True(Mm.battling);
		g[1].OnMouseEnter();
		g[1].OnMouseUp();
		Assert.Same(g[1].dMat, slime.material);
		Assert.Equal(0, BattleScene.Mc.selectedGroup);
	}
}
