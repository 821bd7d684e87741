/*
 * Runs the party status menu made by MenuScene.Build, then the smaller menus on their own: the
 * party selector, the side menu, the enchant panel and the item panel button. It ends by checking
 * character status numbers. Every UI test steps frames through Host after each action so easings
 * and clicks complete, and ends by checking Host.Log for exception lines. The party test follows
 * one session: cards and status, exchange drags that rewrite PlayerPartyData.member, target
 * selection for an item, and hiding the whole menu. The last two tests read character values
 * straight from gameDatas, with no UI.
 */
using System.Collections.Generic;
using CoreSystem;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

// party and status, party selector, side menu, enchant panel and item panel toggle; character status rules
public class PartyMenuTests
{
	/// <summary>
	/// Read on each access, so it always follows the current gameDatas instance.
	/// </summary>
	static userDataSet User { get { return gameDatas.Instance.userData; } }

	static void NoExceptions()
	{
		Assert.DoesNotContain(Host.Log, l => l.StartsWith("Exception"));
	}

	[Fact]
	public void PartyMenuShowsCardsStatusExchangeAndTargets()
	{
		World.Reset();
		var sword = User.userItem[1];
		// The sword goes into member 0's equipment slot 0 before the menu is built, so the status
		// panel shows it in equp0.
		User.CharaData[0].AddEquipstatus2(0, sword);
		var ms = MenuScene.Build();
		var card = ms.panels[1].GetComponent<unitBlockControl>();
		// Front cards hold members 0, 1 and 2, with -1 for empty slots; empty cards are hidden.
		// spanels holds 15 more cards for members outside the front six.
		Assert.Equal(new[] { 0, 1, 2, -1, -1, -1 }, System.Array.ConvertAll(ms.panels, p => p.GetComponent<unitBlockControl>().chardataId));
		Assert.Equal(new[] { 88d, 88d }, new[] { card.hpImage.value1, card.hpImage.max1 });
		Assert.False(ms.panels[4].GetComponent<unitBlockControl>().isShow);
		Assert.Equal(15, ms.spanels.Length);

		// a card's click opens the member's status panel
		MenuScene.Click(ms.panels[0]);
		var st = ms.StatusPanel;
		Assert.True(st.isShow);
		Assert.Equal("アレン", st.transform.Find("dataPanel/unitName").GetComponent<Text>().text);
		Assert.Equal("剣士", st.transform.Find("dataPanel/unitJob").GetComponent<Text>().text);
		Assert.Equal(21, st.transform.Find("dataPanel/Pow").GetComponent<valueStaControl>().value1);
		Assert.Same(sword, st.transform.Find("equp0").GetComponent<itemCView>().itemData);
		Assert.Null(st.transform.Find("equp3").GetComponent<itemCView>().itemData);
		Assert.Equal(0, ms.selectId);

		// right-click closes it
		ms.OnPointerClick(MenuScene.Pointer(PointerEventData.InputButton.Right));
		// After the closing easing, selectId is back to -1.
		Host.Run(30);
		Assert.False(st.isShow);
		Assert.Equal(-1, ms.selectId);

		// exchange mode: front to back, back to front, front to front
		ms.onExchengeMode();
		Host.Run(60);
		var pd = User.PlayerPartyData;
		var up = ms.transform.Find("memberPanel/memberStatusUp_Panel").gameObject;
		// Dropping front card 2 on the upper panel moves member 2 from slot 2 to index 6, past the
		// six front slots, and shows it on spanels[0].
		MenuScene.Drag(ms.panels[2], up);
		Assert.Equal(new[] { 0, 1, -1, -1, -1, -1, 2 }, pd.member.ToArray());
		Assert.Equal(2, ms.spanels[0].GetComponent<unitBlockControl>().chardataId);
		// Next the outside card fills empty front slot 4, then front slots 0 and 1 swap, giving
		// [1, 0, -1, -1, 2, -1]; spanels[0] is hidden because it no longer has a member.
		MenuScene.Drag(ms.spanels[0], ms.panels[4]);
		MenuScene.Drag(ms.panels[0], ms.panels[1]);
		Assert.Equal(new[] { 1, 0, -1, -1, 2, -1 }, pd.member.GetRange(0, 6).ToArray());
		Assert.False(ms.spanels[0].activeSelf);
		// a right-click leaves exchange mode; the toggle enters it again, cards draggable
		ms.OnPointerClick(MenuScene.Pointer(PointerEventData.InputButton.Right));
		Host.Run(60);
		ms.onExchengeMode();
		Host.Run(60);
		// viewMode 1 is exchange mode, in which cards can be dragged.
		Assert.Equal(1, ms.viewMode);
		Assert.True(ms.panels[0].GetComponent<coreDrugExpander>().enableDrag);

		// an item's target: the selectable objects shown, a click on one goes to the callback
		var got = new List<string>();
		// The callback receives the chosen selector's name; the second argument is an array of
		// three null objects.
		ms.SetSelectedSetup((s, o) => got.Add(s), new GameObject[3]);
		ms.SetStatusMode(1);
		ms.SetSelectbleShow(12);
		var front = ms.transform.Find("selectObject/selectFrontBack/frontunit").gameObject;
		Assert.True(front.activeInHierarchy);
		// Clicking the front-row selector reports its name and hides the selectors.
		ms.OnSelectedClickUnits(new coreButtonEventData(front, null, MenuScene.Pointer()));
		Assert.Equal(new[] { "frontunit" }, got.ToArray());
		Assert.False(front.activeInHierarchy);

		// the whole menu hides through its panel easing
		var hidden = new List<bool>();
		ms.GetComponent<PanelEasingPanel>().callback.AddListener(hidden.Add);
		// HideAll goes through the root's PanelEasingPanel, whose callback has already reported
		// false before any frame runs.
		ms.HideAll();
		Assert.Equal(new[] { false }, hidden.ToArray());
		NoExceptions();
	}

	[Fact]
	public void SelectorSelectsThenOpensAndClosesTheStatus()
	{
		World.Reset();
		new GameObject("EventSystem").AddComponent<EventSystem>();
		Host.AddResource("ItemPrefab", MenuScene.ItemCell());
		var root = new GameObject("select");
		root.SetActive(false);
		// The selector fills this panel with cards named by slot number, as the lookups of 1 and 3
		// below rely on.
		World.Child(root, "memberStatus_Panel");
		var sel = root.AddComponent<memberStatusSelectControl>();
		sel.prefabs = MenuScene.UnitBlock();
		sel.StatusTarget = MenuScene.StatusPanel(root);
		var picked = new List<string>();
		sel.onSelectUnit = new coreButtonExpander.coreButtonEvent();
		sel.onSelectUnit.AddListener(ev => picked.Add(ev.selectTarget.name));
		root.SetActive(true);
		Host.Run(2);
		// After start-up, slot 0 is selected.
		Assert.Equal("アレン", sel.CharTarget.name);
		// an empty slot leaves the selection as it is
		var empty = root.transform.Find("memberStatus_Panel/3").gameObject;
		MenuScene.Click(empty);
		Assert.Equal(0, sel.selectId);

		var two = root.transform.Find("memberStatus_Panel/1").gameObject;
		MenuScene.Click(two);
		Assert.Equal(1, sel.selectId);
		Assert.Equal("リナ", sel.CharTarget.name);
		Assert.False(sel.StatusTarget.isShow);
		// The selected slot's button turns red. A second click on the selected slot opens its
		// status, and a later click closes it.
		Assert.Equal(Color.red, two.GetComponent<Button>().colors.normalColor);
		MenuScene.Click(two);
		Assert.True(sel.StatusTarget.isShow);
		Assert.Equal("リナ", sel.StatusTarget.selectChar.name);
		Host.Run(30);
		// A click on an empty slot while the status is open leaves the shown character unchanged.
		MenuScene.Click(empty);
		Assert.Equal("リナ", sel.StatusTarget.selectChar.name);
		MenuScene.Click(two);
		Assert.False(sel.StatusTarget.isShow);
		// Every click fires onSelectUnit with the slot's name, empty slots included.
		Assert.Equal(new[] { "3", "1", "1", "3", "1" }, picked.ToArray());
		NoExceptions();
	}

	[Fact]
	public void SideMenuShowsGoldAndItemsSlidesAndLoadsAScene()
	{
		World.Reset();
		// The save title must begin with this name.
		gameDatas.Instance.rootManagerSave.SaveName = "王都";
		var go = new GameObject("SideMenu");
		go.AddComponent<Canvas>();
		World.Child(go, "leftMenu_Panel");
		MenuScene.Add<Text>(go, "leftMenu_Panel/SaveTitle");
		foreach (var n in new[] { "Levels", "Gold", "ItemCount" }) MenuScene.Add<valueControl>(go, "leftMenu_Panel/" + n);
		var side = go.AddComponent<SideMenuControl>();
		side.SetControlComponents();
		Host.Run(1);
		Assert.StartsWith("王都", side.SaveTitle.text);
		Assert.Equal(1000, side.Gold.value1);
		// Item count shows 2 against a limit of 100; after gold changes, OnDrawUpdate refreshes
		// the display to 400.
		Assert.Equal(new[] { 2d, 100d }, new[] { side.Items.value1, side.Items.max1 });
		User.GameData.gold = 400;
		side.OnDrawUpdate();
		Assert.Equal(400, side.Gold.value1);

		side.Show();
		Host.Run(30);
		Assert.True(side.isShow);
		// The left panel slides between x 0 when shown and -180 when hidden.
		Assert.Equal(Vector2.zero, go.transform.Find("leftMenu_Panel").GetComponent<RectTransform>().anchoredPosition);
		side.Hide();
		Host.Run(20);
		Assert.False(side.isShow);
		Assert.Equal(new Vector2(-180, 0), go.transform.Find("leftMenu_Panel").GetComponent<RectTransform>().anchoredPosition);

		// The scene switch is visible after one frame.
		side.OnLoadLevel("town");
		Host.Run(1);
		Assert.Equal("town", Host.Scene);
		NoExceptions();
	}

	[Fact]
	public void EnchantPanelShowsAndHidesOnRightClickAndItemPanelToggles()
	{
		World.Reset();
		var en = new GameObject("EnchantPanel").AddComponent<EnchantControl>();
		en.GetComponent<RectTransform>().anchoredPosition = new Vector2(500, 0);
		Host.Run(1);
		// Show places the panel at (-60, 72.5) at once; the right-click hides it and restores its
		// earlier position, (500, 0).
		en.Show();
		Assert.True(en.isShow);
		Assert.Equal(new Vector2(-60, 72.5f), en.rectTransform.anchoredPosition);
		en.OnPointerClick(MenuScene.Pointer(PointerEventData.InputButton.Right));
		Assert.False(en.isShow);
		Assert.Equal(new Vector2(500, 0), en.rectTransform.anchoredPosition);

		var panel = new GameObject("itemPanel").GetComponent<RectTransform>();
		var ic = new GameObject("itemButton").AddComponent<itemControl>();
		// Each call toggles the object named itemPanel, first to 1020 and then to 1260.
		ic.onOpneItemPanel();
		Assert.Equal(1020f, panel.anchoredPosition.x);
		ic.onOpneItemPanel();
		Assert.Equal(1260f, panel.anchoredPosition.x);
		NoExceptions();
	}

	// the status panel's EXP to the next level; a stone 61 on the equipment raises the other stones' effect once
	[Fact]
	public void NextLevelExpAndStoneEffects()
	{
		World.Reset();
		var c = User.CharaData[0];
		c.exp = 50;
		// With exp 50, the status reports 50 still needed for the next level.
		Assert.Equal(50, c.GetViewStatus().nextLevel);
		var stones = gameDatas.Instance.getExtData<ItemDataSet>()[1].sockets.mStone;
		// The stones go into item 1's socket data before it is equipped; with stone 61 present,
		// stone 59's effect comes out as 2.
		stones.Add(new MStone("", 61));
		stones.Add(new MStone("", 59));
		c.AddEquipstatus2(0, User.userItem[1]);
		Assert.Equal(2f, c.GetMstoneEffect(59));
	}

	// the getters recompute the stats they add rise/fall and the limit break to, so reading them never grows them
	[Fact]
	public void StatusReadsStayTheSameWithBuffsAndLimitBreak()
	{
		World.Reset();
		var c = User.CharaData[0];
		c.rise.data[0] = new BuffData("", 20, 2);
		c.rise.data[2] = new BuffData("", 4, 2);
		User.PlayerPartyData.limitBreak.breakCounter = 1;
		// With breakCounter 1, POW reads 25, and status.pow and the view status read afterwards
		// still give 25. Setting the counter to 0 makes POW 20, so the break's share is worked out
		// from the counter on each read.
		Assert.Equal(25, c.POW);
		Assert.Equal(152, c.HPmax);
		Assert.Equal(32, c.MPmax);
		Assert.Equal(152, c.status.hp.max);
		Assert.Equal(25, c.status.pow);
		Assert.Equal(13, c.DEF);
		Assert.Equal(25, c.GetViewStatus().status.pow);
		User.PlayerPartyData.limitBreak.breakCounter = 0;
		Assert.Equal(20, c.POW);
	}
}
