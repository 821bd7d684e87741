using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

// skill editing: the skills of the member on the status panel, their level, cost and the member's skill points
public class SkillEditTests
{
	[Fact]
	public void SkillEditListsPagesAndSpendsTheMembersPoints()
	{
		World.Reset();
		var user = gameDatas.Instance.userData;
		var fire = user.SkillData[1];
		// The fire skill plus eight copies: nine rows, so page 1 holds the last two.
		for (int i = 0; i < 8; i++) user.SkillData.Add(new SkillDataSet(fire) { name = "火球" + i });
		user.CharaData[0].skillPoint = 30;
		user.CharaData[1].skillPoint = 20;
		var ms = MenuScene.Build();
		// Panel 1 selects member 1, whose 20 points are shown, not member 0's 30.
		MenuScene.Click(ms.panels[1]);
		var sk = ms.SkillEditPanel;
		sk.Show();
		Host.Run(20);
		var rows = World.Get<GameObject[]>(sk, "m_SkillWidePanels");
		var row = rows[0].GetComponent<SkillWideHandler>();
		Assert.Same(fire, row.skillData);
		Assert.Equal(new[] { 5d, 2d, 1d }, new[] { row.MpText.value1, row.CostText.value1, row.LevelText.value1 });
		Assert.Equal(20, sk.SPointText.value1);

		// 7 rows a page
		sk.pageMove(1);
		Assert.Equal("火球7", rows[1].GetComponent<SkillWideHandler>().skillData.name);
		Assert.False(rows[2].activeSelf);
		// Far past the start, the page stops at 0.
		sk.pageMove(-999);
		Assert.True(rows[6].activeSelf);

		// a row's click shows it; + and - move the level with its rising cost, clear goes back
		MenuScene.Click(rows[0]);
		Assert.Equal("火球", sk.NameText.text);
		sk.SetSkillLevel(1);
		sk.SetSkillLevel(1);
		// Lv 1→2 costs 2 and 2→3 costs 3: 20 - 2 - 3 = 15. Stepping down refunds 3.
		Assert.Equal(new[] { 3d, 15d }, new[] { sk.LevelText.value1, sk.SPointText.value1 });
		sk.SetSkillLevel(-1);
		Assert.Equal(new[] { 2d, 18d }, new[] { sk.LevelText.value1, sk.SPointText.value1 });
		sk.ClearSkillLevel();
		Assert.Equal(new[] { 1d, 20d }, new[] { sk.LevelText.value1, sk.SPointText.value1 });

		// + stops at the maximum level; apply spends the shown member's points
		for (int i = 0; i < 5; i++) sk.SetSkillLevel(1);
		// 2 + 3 + 4 + 5 = 14, and 20 - 14 = 6. The fifth + does nothing past Lv 5.
		Assert.Equal(new[] { 5d, 6d }, new[] { sk.LevelText.value1, sk.SPointText.value1 });
		sk.ApplySkillLevel();
		Assert.Equal(5, fire.level);
		Assert.Equal(new[] { 30, 6 }, new[] { user.CharaData[0].skillPoint, user.CharaData[1].skillPoint });
		// A cost of -1 marks a skill at its maximum level.
		Assert.Equal(new[] { 5d, -1d }, new[] { row.LevelText.value1, row.CostText.value1 });
		// a member with no skills shows no rows
		user.SkillData[0].characters = -1;
		MenuScene.Click(ms.panels[0]);
		Assert.False(rows[0].activeSelf);

		// a right-click on the menu closes the skill panel first
		ms.OnPointerClick(MenuScene.Pointer(PointerEventData.InputButton.Right));
		Host.Run(20);
		Assert.False(sk.isShow);
		Assert.True(ms.StatusPanel.isShow);
		Assert.DoesNotContain(Host.Log, l => l.StartsWith("Exception"));
	}
}
