/*
 * Builds the menu through MenuScene and the shop as a hand-made canvas, then drives both with
 * simulated drags and clicks, checking the shared user item list and what each cell shows. Items
 * keep two counts, count[1] in the bag and count[2] in storage, and hangar is -1 while unequipped
 * and 0 once equipped on the first character. Cell and Shown read the itemCView of cell i under a
 * panel's itemPanel, and Item copies a master entry with CreateItem2 and sets its bag count. The
 * last test checks the numeric codes CheckAddEquip returns.
 */
using System.Collections.Generic;
using System.Linq;
using CoreSystem;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

// bag and storage, loot box, shop; equip refusal codes
public class ItemTests
{
	static userDataSet User { get { return gameDatas.Instance.userData; } }
	static List<ItemDataSet> Master { get { return gameDatas.Instance.getExtData<ItemDataSet>(); } }

	static GameObject Cell(Component panel, int i)
	{
		return panel.transform.Find("itemPanel/inv" + i).gameObject;
	}

	static ItemDataSet Shown(Component panel, int i)
	{
		return Cell(panel, i).GetComponent<itemCView>().itemData;
	}

	/// <summary>
	/// Only the bag count is set; the other counts stay as CreateItem2 leaves them.
	/// </summary>
	static ItemDataSet Item(int master, int count)
	{
		var it = Master[master].CreateItem2();
		it.count[1] = count;
		return it;
	}

	[Fact]
	public void BagAndStorageByTabAndPageEquipMoveAndDelete()
	{
		World.Reset();
		var potion = User.userItem[0];
		var sword = User.userItem[1];
		// The potion gets 2 in storage as well; the bag cell still shows its bag count of 3.
		potion.count[2] = 2;
		var ms = MenuScene.Build();
		// no member's status shown yet: an item dropped on an equipment slot stays in the bag
		ms.inventoryPanel.Show(-1);
		MenuScene.Drag(Cell(ms.inventoryPanel.ItemPanel, 1), ms.StatusPanel.transform.Find("equp0").gameObject);
		Assert.Equal(new[] { 1, -1 }, new[] { sword.count[1], sword.hangar });
		// Clicking the first panel shows the first member's status, after which equipment drops
		// are handled.
		MenuScene.Click(ms.panels[0]);
		var bag = ms.inventoryPanel.ItemPanel;
		var box = ms.inventoryPanel.ItembakPanel;
		var st = ms.StatusPanel.transform;
		Assert.Equal(new[] { potion, sword, null }, new[] { Shown(bag, 0), Shown(bag, 1), Shown(bag, 2) });
		Assert.Equal(3, Cell(bag, 0).GetComponent<itemCView>().TextCount.value1);
		// CntText counts item entries, 2 of a maximum of 100, not the stacked amounts.
		Assert.Equal(new[] { 2d, 100d }, new[] { bag.CntText.value1, bag.CntText.max1 });

		// tabs (what the member can equip, consumables), pages of 30
		bag.categoryMove(1);
		// The sword is listed under tab 1 and the potion under tab 3.
		Assert.Equal(new[] { sword, null }, new[] { Shown(bag, 0), Shown(bag, 1) });
		bag.categoryMove(3);
		Assert.Equal(new[] { potion, null }, new[] { Shown(bag, 0), Shown(bag, 1) });
		for (int i = 0; i < 30; i++) User.userItem.Add(Item(2, 1));
		bag.categoryMove(0);
		bag.pageMove(1);
		// 32 entries at 30 per page leave the last two armors on page 1; pageText counts pages
		// from 0, so it reads 1 of maximum 1.
		Assert.Equal(new[] { 1d, 1d }, new[] { bag.pageText.value1, bag.pageText.max1 });
		Assert.Equal(new[] { "革の鎧", "革の鎧", null }, new[] { Shown(bag, 0).name, Shown(bag, 1).name, Shown(bag, 2)?.name });
		// Goes back to the first page before the added armors are removed and the list is rebuilt
		// by categoryMove(0).
		bag.pageMove(-999);
		User.userItem.RemoveRange(2, 30);
		bag.categoryMove(0);

		// onto an equipment slot: refused with its code, or equipped; dragged back out of the slot
		Host.Log.Clear();
		MenuScene.Drag(Cell(bag, 0), st.Find("equp2").gameObject);
		// The potion on slot 2 is refused with code 10, which is logged, and the slot stays empty.
		Assert.Contains("10", Host.Log);
		Assert.Equal("", User.CharaData[0].equip[2].id);
		MenuScene.Drag(Cell(bag, 1), st.Find("equp0").gameObject);
		Assert.Equal(new Vector2(60f, 300f), Cell(bag, 1).GetComponent<RectTransform>().anchoredPosition);
		// Equipping takes the sword out of the bag count and sets hangar to 0, and the status
		// panel's Pow rises to 21.
		Assert.Equal(new[] { 0, 0 }, new[] { sword.count[1], sword.hangar });
		Assert.Same(sword, st.Find("equp0").GetComponent<itemCView>().itemData);
		Assert.Equal(21, st.Find("dataPanel/Pow").GetComponent<valueStaControl>().value1);
		Assert.Null(Shown(bag, 1));
		MenuScene.Drag(st.Find("equp0").gameObject, Cell(bag, 5));
		// Dragging out of the slot onto any bag cell unequips: the count is back to 1, hangar to
		// -1, the slot id is empty, and the sword shows at bag cell 1 even though it was dropped
		// on cell 5.
		Assert.Equal(new[] { 1, -1 }, new[] { sword.count[1], sword.hangar });
		Assert.Equal("", User.CharaData[0].equip[0].id);
		Assert.Same(sword, Shown(bag, 1));

		// an empty cell starts no drag
		MenuScene.Drag(Cell(bag, 2), Cell(box, 0));
		// blocksRaycasts stays true because no drag began on the empty cell.
		Assert.True(Cell(bag, 2).GetComponent<CanvasGroup>().blocksRaycasts);

		// between bag (count[1]) and storage (count[2]), added to what is there
		MenuScene.Drag(Cell(bag, 0), Cell(box, 0));
		// The 3 in the bag move into storage, which already held 2, so storage has 5.
		Assert.Equal(new[] { 0, 5 }, potion.count[1..]);
		box.Show();
		Host.Run(20);
		Assert.Same(potion, Shown(box, 0));
		Assert.Equal(5, Cell(box, 0).GetComponent<itemCView>().TextCount.value1);
		potion.count[1] = 1;
		MenuScene.Drag(Cell(box, 0), Cell(bag, 3));
		// The other way round: 1 in the bag plus the 5 from storage is 6, and storage is empty.
		Assert.Equal(new[] { 6, 0 }, potion.count[1..]);
		Assert.Null(Shown(box, 0));

		// onto the delete area
		MenuScene.Drag(Cell(bag, 1), bag.deletePanel);
		// The sword was only in the bag, so its entry leaves userItem, and one entry remains.
		Assert.DoesNotContain(sword, User.userItem);
		Assert.Equal(1, inventoryControl.itemMaxCount());
		// a stack in both: only the side dropped goes
		potion.count[2] = 2;
		MenuScene.Drag(Cell(bag, 0), bag.deletePanel);
		// With 6 in the bag and 2 in storage, deleting from the bag zeroes count[1] only; deleting
		// from storage then zeroes count[2], and the entry stays with the 3 put back in the bag.
		Assert.Equal(new[] { 0, 2 }, potion.count[1..]);
		potion.count[1] = 3;
		box.categoryMove(0);
		MenuScene.Drag(Cell(box, 0), box.deletePanel);
		Assert.Equal(new[] { 3, 0 }, potion.count[1..]);
		Assert.Contains(potion, User.userItem);

		// a handle dragging another panel over a 1920x1080 screen
		Screen.SetResolution(1920, 1080, false, 0);
		var dragged = new GameObject("dragged").AddComponent<CanvasGroup>();
		var handle = new GameObject("handle").AddComponent<Image>().gameObject.AddComponent<coreDrugExpander>();
		// The handle moves the object set as m_dragTarget to the pointer position and turns off
		// its blocksRaycasts during the drag, turning it back on at the end.
		World.Set(handle, "m_dragTarget", dragged.gameObject);
		handle.enableDrag = true;
		handle.OnBeginDrag(MenuScene.Pointer());
		handle.OnDrag(new PointerEventData(EventSystem.current) { position = new Vector2(1600f, 900f) });
		Assert.Equal(new Vector3(1600f, 900f, 0f), dragged.transform.position);
		Assert.False(dragged.blocksRaycasts);
		handle.OnEndDrag(MenuScene.Pointer());
		Assert.True(dragged.blocksRaycasts);
		Assert.DoesNotContain(Host.Log, l => l.StartsWith("Exception"));
	}

	[Fact]
	public void LootBoxMovesOneOrAllToTheBagOrDeletesAll()
	{
		World.Reset();
		var ms = MenuScene.Build();
		var loot = ms.inventoryPanel.ItemTempPanel;
		var bag = ms.inventoryPanel.ItemPanel;
		var drop = Item(0, 4);
		var armor = Item(2, 1);
		// as the battle result hands its drops over
		loot.items.Clear();
		loot.items.Add(drop);
		loot.items.Add(armor);
		ms.SetSelectedSetup((s, o) => { }, new GameObject[3]);
		ms.SetStatusMode(4);
		ms.SetSelectbleShow(3);
		Host.Run(20);
		Assert.True(loot.isShow && bag.isShow);
		Assert.Same(drop, Shown(loot, 0));
		// CntText counts the two loot entries.
		Assert.Equal(2, loot.CntText.value1);

		// one onto the bag: merged with the same id, capped at 999
		User.userItem[0].count[1] = 998;
		// 998 plus the 4 dropped would be 1002, so the stack stops at 999 and no new entry is
		// added.
		MenuScene.Drag(Cell(loot, 0), Cell(bag, 4));
		Assert.Equal(999, User.userItem[0].count[1]);
		Assert.Equal(2, User.userItem.Count);
		// The merged drop leaves the loot list, so the armor moves up to cell 0.
		Assert.Same(armor, Shown(loot, 0));
		// one onto the delete area
		MenuScene.Drag(Cell(loot, 0), loot.deletePanel);
		Assert.DoesNotContain(armor, loot.items);

		// all to the bag: new ids added, a unique item kept apart from one of its id; all deleted
		loot.items.Add(Item(2, 1));
		var sword = Item(1, 1);
		loot.items.Add(sword);
		// The ids are taken before OnAllMove, which empties the loot list and hides the panel.
		var ids = loot.items.Select(i => i.id).Distinct().ToList();
		ms.OnAllMove();
		Assert.Empty(loot.items);
		Assert.All(ids, id => Assert.Contains(User.userItem, u => u.id == id));
		Assert.Contains(sword, User.userItem);
		Assert.False(loot.isShow);
		loot.items.Add(Item(3, 1));
		int n = User.userItem.Count;
		ms.OnAllDelet();
		Assert.Empty(loot.items);
		// OnAllDelet clears the loot without adding anything to userItem.
		Assert.Equal(n, User.userItem.Count);
		Assert.DoesNotContain(Host.Log, l => l.StartsWith("Exception"));
	}

	static shopControl Shop()
	{
		// The EventSystem comes first so EventSystem.current is set for the pointer events the
		// shop handles.
		new GameObject("EventSystem").AddComponent<EventSystem>();
		var root = new GameObject("shopCanvas");
		// The root stays inactive until its children, prefabs and count editor are set, so
		// shopControl starts with all of them in place; two frames then let it build its cells.
		root.SetActive(false);
		root.AddComponent<Canvas>();
		MenuScene.Add<valueControl>(root, "shop_Panel/shop_pageText");
		MenuScene.Add<valueControl>(root, "shop_Panel/shop_priceText");
		World.Child(root, "shop_Panel/shop_cartPanel");
		World.Child(root, "shop_Panel/shop_ItemPanel");
		var shop = root.AddComponent<shopControl>();

		var line = MenuScene.Cell<coreDrugExpander>("itemLine");
		var lv = line.AddComponent<itemLView>();
		lv.TextName = MenuScene.Add<Text>(line, "TextName");
		lv.TextPrice = MenuScene.Add<valueControl>(line, "TextPrice");
		lv.TextRank = MenuScene.Add<valueControl>(line, "TextRank");
		lv.TextRank2 = MenuScene.Add<valueControl>(line, "TextRank2");
		lv.ImageItem = MenuScene.Add<Image>(line, "ImageItem");
		lv.ImageThum = MenuScene.Add<Image>(line, "ImageThum");
		Host.Prefab(line);
		shop.viewItem = line;
		shop.cartItem = MenuScene.ItemCell();

		var info = new GameObject("itemInfo");
		foreach (var n in new[] { "TextName", "TextEquip", "TextComment" }) MenuScene.Add<Text>(info, n);
		foreach (var n in new[] { "TextHp", "TextMp", "TextPow", "TextDef", "TextAgi", "TextTec", "TextMag", "TextRes", "TextRank", "TextPrice", "TextSlot" })
			MenuScene.Add<valueControl>(info, n);
		MenuScene.Add<Image>(info, "ImageItem");
		info.AddComponent<itemInfoView>().SetControlComponents();
		Host.Prefab(info);
		shop.itemInfoPrefab = info;

		shop.itemCountEdit = MenuScene.Add<itemCountControl>(root, "itemCount");
		shop.itemCountEdit.TextCount = shop.itemCountEdit.gameObject.AddComponent<valueControl>();
		// The count editor starts hidden; dropping a stackable item on the cart shows it.
		shop.itemCountEdit.gameObject.SetActive(false);
		root.SetActive(true);
		Host.Run(2);
		return shop;
	}

	[Fact]
	public void ShopListsByCategoryAndPageFillsTheCartAndChecksOut()
	{
		World.Reset();
		// Ten copies make 14 items; with 12 cells a page, page 2 shows the last two (cell 1 named
		// "13") and the rest are inactive.
		for (int i = 0; i < 10; i++) Master.Add(new ItemDataSet(Master[2]));
		var shop = Shop();
		var cells = World.Get<GameObject[]>(shop, "viewItems");
		var carts = World.Get<GameObject[]>(shop, "cartItems");
		var info = shop.transform.Find("itemInfo(Clone)").gameObject;
		var count = shop.itemCountEdit;
		var price = shop.transform.Find("shop_Panel/shop_priceText").GetComponent<valueControl>();
		var page = shop.transform.Find("shop_Panel/shop_pageText").GetComponent<valueControl>();
		var potion = User.userItem[0];
		var cartPanel = shop.transform.Find("shop_Panel/shop_cartPanel").gameObject;
		var listPanel = shop.transform.Find("shop_Panel/shop_ItemPanel").gameObject;
		var dc = SaveLoadTests.Dialog();
		Assert.Equal(new[] { 1d, 2d }, new[] { page.value1, page.max1 });
		shop.pageMove(1);
		Assert.Equal(new[] { true, true, false }, new[] { cells[0].activeSelf, cells[1].activeSelf, cells[2].activeSelf });
		Assert.Equal("13", cells[1].name);
		// Category 8 holds the potion alone.
		shop.categoryMove(8);
		Assert.Equal("回復薬", cells[0].GetComponent<itemLView>().itemData.name);
		Assert.False(cells[1].activeSelf);
		// a category with nothing in it stays on its one empty page
		shop.categoryMove(2);
		shop.pageMove(1);
		Assert.Equal(new[] { 1d, 1d }, new[] { page.value1, page.max1 });
		Assert.False(cells[0].activeSelf);
		shop.categoryMove(0);

		// hovering shows the item's info
		cells[1].GetComponent<coreDrugExpander>().OnPointerEnter(MenuScene.Pointer());
		Assert.True(info.activeSelf);
		Assert.Equal("鉄の剣", info.transform.Find("TextName").GetComponent<Text>().text);
		cells[1].GetComponent<coreDrugExpander>().OnPointerExit(MenuScene.Pointer());
		Assert.False(info.activeSelf);

		// to the cart when dropped on it: a unique item once, a stackable one with its count asked
		MenuScene.Drag(cells[1], listPanel);
		// A drop on the list panel is not a cart drop, so the cart stays empty.
		Assert.Empty(shop.carts);
		MenuScene.Drag(cells[1], cartPanel);
		MenuScene.Drag(cells[0], cartPanel);
		Assert.True(count.gameObject.activeSelf);
		// The count starts at 1, so adding 4 makes 5.
		count.AddCount(4);
		count.OnDecide();
		MenuScene.Drag(cells[1], carts[0]);
		Assert.Equal(new[] { "IT001", "IT000" }, shop.carts.Select(c => c.id).ToArray());
		// 5 potions at 50 plus the sword at 300 make 550; the sword dropped on a cart cell is not
		// added a second time.
		Assert.Equal(550, price.value1);
		Assert.Same(shop.transform.Find("shop_Panel/shop_cartPanel"), carts[0].transform.parent);

		// a cart cell edited by a click, dragged away
		MenuScene.Click(carts[1]);
		Assert.Equal(5, count.TextCount.value1);
		count.AddCount(-2);
		count.OnDecide();
		// Cutting the potions to 3 gives 150 + 300 = 450.
		Assert.Equal(450, price.value1);
		// A drag released over nothing leaves the cart as it was; dragging the sword to the list
		// removes it, leaving 3 potions at 150, and the spare cart cell is deactivated.
		MenuScene.Drag(carts[0], null);
		Assert.Equal(450, price.value1);
		MenuScene.Drag(carts[0], listPanel);
		Assert.Equal(150, price.value1);
		Assert.False(carts[1].activeSelf);

		// checkout: gold down by the total, items up; stacks capped at 999
		shop.ExecuteCart();
		// 1000 - 150 = 850 gold, and the potion goes from 3 to 6.
		Assert.Equal(850, User.GameData.gold);
		Assert.Equal(6, potion.count[1]);
		Assert.Empty(shop.carts);
		potion.count[1] = 997;
		MenuScene.Drag(cells[0], cartPanel);
		count.AddCount(9);
		count.OnDecide();
		// The count asked is cut to the 2 that still fit under 999, so 2 potions at 50 cost 100
		// and gold goes from 850 to 750.
		Assert.Equal(100, price.value1);
		shop.ExecuteCart();
		Assert.Equal(new[] { 999, 750 }, new[] { potion.count[1], User.GameData.gold });
		// a unique item bought is one more of its own
		MenuScene.Drag(cells[1], cartPanel);
		shop.ExecuteCart();
		Assert.Equal(2, User.userItem.Count(i => i.id == "IT001"));

		// not enough gold: nothing bought, the message shown
		User.GameData.gold = 100;
		MenuScene.Drag(cells[1], cartPanel);
		// 100 gold does not cover the sword's 300, so the dialog shows the message and gold and
		// the cart stay unchanged.
		shop.ExecuteCart();
		Host.Run(20);
		Assert.Equal("お金が足りません。", SaveLoadTests.Text(dc));
		Assert.Equal(100, User.GameData.gold);
		Assert.Single(shop.carts);
		Assert.DoesNotContain(Host.Log, l => l.StartsWith("Exception"));
	}

	[Fact]
	public void EquipRefusalCodes()
	{
		World.Reset();
		var allen = User.CharaData[0];
		var sword = Item(1, 1);
		// 0 means the item may be equipped, and the sword is also accepted with slot -1.
		Assert.Equal(0, allen.CheckAddEquip(0, sword));
		Assert.Equal(0, allen.CheckAddEquip(-1, sword));
		// The sword on slot 2 gives 11, the potion 10 and the armor on slot 0 gives 15.
		Assert.Equal(11, allen.CheckAddEquip(2, sword));
		Assert.Equal(10, allen.CheckAddEquip(0, Master[0]));
		Assert.Equal(15, allen.CheckAddEquip(0, Master[2]));
		sword.equipLimit.exclusive = 1;
		Assert.Equal(1, allen.CheckAddEquip(0, sword));
		sword.equipLimit.exclusive = 255;
		// With exclusive 255 the exclusive check passes, so gender 1 is what yields code 2.
		sword.equipLimit.gender = 1;
		Assert.Equal(2, allen.CheckAddEquip(0, sword));
		// a level limit is the level needed
		sword.equipLimit.gender = -1;
		sword.equipLimit.level = allen.level;
		Assert.Equal(0, allen.CheckAddEquip(0, sword));
		sword.equipLimit.level = allen.level + 1;
		// A level limit of the current level passes, and one level above gives code 3.
		Assert.Equal(3, allen.CheckAddEquip(0, sword));
	}
}
