/*
 * Builds the status menu's object tree and prefabs in code for the menu tests, and supplies
 * helpers that call the pointer handlers directly. Build is the entry point: it registers the item
 * and unit-card prefabs, assembles the status, skill edit, enchant and inventory panels under an
 * inactive root, sets inspector fields, and then activates the root so every component's Awake
 * sees a finished tree. It then runs 60 frames for Start and the opening easing. Click and Drag
 * pass PointerEventData to the expanders and step 2 frames so the events run. The other tests also
 * use ItemCell, UnitBlock, StatusPanel and Add on their own.
 */
using CoreSystem;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// The status menu as its scene holds it: "statusCanvasPrefab" (SceneMemuManager + memberStatusControl) with the status,
// skill edit, enchant and inventory panels under it by the paths the scripts look up; prefabs registered by the names
// they are loaded by; fields the inspector holds set before Awake. Clicks and drags call the handlers as the EventSystem would.
static class MenuScene
{
	/// <summary>
	/// Attaches T to the object that World.Child gives for the path under root.
	/// </summary>
	public static T Add<T>(GameObject root, string path) where T : Component
	{
		return World.Child(root, path).AddComponent<T>();
	}

	// a draggable cell: Image, CanvasGroup and a drag expander dragging itself
	public static GameObject Cell<T>(string name) where T : coreDrugExpander
	{
		var go = new GameObject(name);
		go.AddComponent<Image>();
		go.AddComponent<CanvasGroup>();
		var d = go.AddComponent<T>();
		// The private m_dragTarget is pointed at the cell itself, so a drag moves the cell;
		// enableDrag is switched on as well.
		World.Set(d, "m_dragTarget", go);
		d.enableDrag = true;
		return go;
	}

	public static GameObject ItemCell()
	{
		// The view's image and count display are wired through its fields, then the object is
		// passed to Host.Prefab before Build registers it as a resource.
		var go = Cell<coreDrugExpander>("ItemPrefab");
		var v = go.AddComponent<itemCView>();
		v.ImageItem = Add<Image>(go, "Image");
		v.TextCount = Add<valueSetControl>(go, "Count");
		Host.Prefab(go);
		return go;
	}

	public static GameObject UnitBlock()
	{
		var go = Cell<coreDrugUnitExpander>("unitBlockPrefab");
		go.AddComponent<coreButtonGroupUnitExpander>();
		// These four image paths sit under Panel; unitImage itself gets its Image separately, with
		// the memberFace/none sprite.
		foreach (var p in new[] { "unitPanel/unitImage/unitImage2", "memberStatus_sub/subImage", "memberStatus_sub/subHpBack", "memberStatus_sub/subHp" })
			Add<Image>(go, "Panel/" + p);
		go.transform.Find("Panel/unitPanel/unitImage").gameObject.AddComponent<Image>().sprite = Resources.Load<Sprite>("memberFace/none");
		var hp = Add<valueBarControl>(go, "Panel/memberStatus_numPanel/hpImage");
		// The HP bar's private m_ImageTarget1 is its own Image, the one whose fillAmount a bar
		// sets.
		World.Set(hp, "m_ImageTarget1", hp.gameObject.AddComponent<Image>());
		Add<valueBarControl>(go, "Panel/memberStatus_numPanel/mpImage");
		Add<valueSpControl>(go, "Panel/memberStatus_numPanel/spImage");
		// Twelve condition icons: Image0 to Image5 go under memberStatus_staPanelB, Image6 to
		// Image11 under memberStatus_staPanelU.
		for (int i = 0; i < 12; i++) Add<Image>(go, "Panel/staPanel/memberStatus_staPanel" + (i < 6 ? "B" : "U") + "/Image" + i);
		// SetControlComponents runs only after the whole tree exists, so its path lookups find
		// every child.
		go.AddComponent<unitBlockControl>().SetControlComponents();
		Host.Prefab(go);
		return go;
	}

	public static midStatusControl StatusPanel(GameObject parent)
	{
		var p = World.Child(parent, "unitStatusPanelPrefab");
		Add<Image>(p, "unitImage");
		Add<Text>(p, "dataPanel/unitName");
		Add<Text>(p, "dataPanel/unitJob");
		foreach (var n in new[] { "unitLevel", "Skp" }) Add<valueControl>(p, "dataPanel/" + n);
		foreach (var n in new[] { "expImage", "hpImage", "mpImage" }) Add<valueBarControl>(p, "dataPanel/" + n);
		Add<valueSpControl>(p, "dataPanel/spImage");
		foreach (var n in new[] { "Pow", "Def", "Agi", "Tec", "Mag", "Res" }) Add<valueStaControl>(p, "dataPanel/" + n);
		for (int i = 0; i < 12; i++) {
			// % and / bind before +, so the two indexes are appended as separate digits. For
			// example, i = 9 gives "res" + 1 + 2 = res12 and "tag" + 3 + 1 = tag31, so res00 to
			// res32 and tag00 to tag51 are all created.
			Add<valueClassControl>(p, "dataPanel/midStatusA_res" + i % 4 + i / 4);
			Add<valueClassControl>(p, "dataPanel/midStatusA_tag" + i % 6 + i / 6);
		}
		for (int i = 0; i < 6; i++) {
			Add<Image>(p, "dataPanel/buffImage" + i);
			Add<Image>(p, "dataPanel/debuffImage" + i);
		}
		Add<Button>(p, "sklButton");
		Add<Button>(p, "excButton");
		var c = p.AddComponent<midStatusControl>();
		c.SetControlComponents();
		return c;
	}

	static void SkillEdit(GameObject parent)
	{
		// The skill row prefab is built and registered first.
		var w = Cell<coreDrugExpander>("SkillWidePrefab");
		Add<Image>(w, "Panel/Image");
		Add<Image>(w, "Panel/IconImage");
		Add<Text>(w, "NameText");
		Add<Text>(w, "MemoText");
		foreach (var n in new[] { "PowerText", "MpText", "CostText", "RtText", "LevelText" }) Add<valueSetControl>(w, n);
		w.AddComponent<SkillWideHandler>().SetControlComponents();
		Host.Prefab(w);

		var p = World.Child(parent, "SkillEditPanel");
		p.AddComponent<CanvasGroup>();
		World.Child(p, "SkillWideList");
		Add<Text>(p, "DataPanel/NameText");
		Add<Text>(p, "DataPanel/MemoText");
		foreach (var n in new[] { "DataPanel/PowerText", "DataPanel/MpText", "DataPanel/RtText", "LevelText", "SPointText" }) Add<valueSetControl>(p, n);
		var s = p.AddComponent<SkillEditControl>();
		s.SetControlComponents();
		// The row prefab goes into the private SkillWidePrefab field after SetControlComponents
		// has run.
		World.Set(s, "SkillWidePrefab", w);
	}

	/// <summary>
	/// The three item panels share one child layout; only the handler type differs.
	/// </summary>
	static void ItemPanel<T>(GameObject parent, string name) where T : ComponentsControlBase
	{
		var p = World.Child(parent, name);
		World.Child(p, "itemPanel");
		World.Child(p, "Delete");
		Add<valueSetControl>(p, "Trans/Page");
		Add<valueSetControl>(p, "Cnt");
		Add<Button>(p, "bakButton");
		Add<Button>(p, "Swap");
		Add<ToggleGroup>(p, "Tab");
		p.AddComponent<T>().SetControlComponents();
	}

	// the EventSystem and drag plane of the scene, then the menu; runs its Start (startShow: the inspector's first status mode)
	public static memberStatusControl Build(int startShow = 0)
	{
		// Pointer reads EventSystem.current, so an EventSystem has to exist before any click or
		// drag.
		new GameObject("EventSystem").AddComponent<EventSystem>();
		new GameObject("DrugPanel");
		Host.AddResource("ItemPrefab", ItemCell());
		Host.AddResource("unitBlockPrefab", UnitBlock());
		// in the battle scene the menu sits on the battle's status canvas
		var root = GameObject.Find("statusCanvasPrefab") ?? new GameObject("statusCanvasPrefab");
		// Deactivating first holds back every added component's Awake until SetActive(true) below,
		// by which time the tree and inspector fields are in place; a reused battle canvas is
		// deactivated the same way.
		root.SetActive(false);
		World.Child(root, "memberPanel").AddComponent<CanvasGroup>();
		World.Child(root, "memberPanel/memberStatusUp_Panel");
		foreach (var n in new[] { "allunit", "selectFrontBack/frontunit", "selectFrontBack/backunit", "allenemy", "selectEnemy/enemy0", "selectEnemy/enemy1", "selectEnemy/enemy2" })
			World.Child(root, "selectObject/" + n);
		// Six single-unit selectors, unit0 to unit5.
		for (int i = 0; i < 6; i++) World.Child(root, "selectObject/selectUnits/unit" + i);
		StatusPanel(root);
		SkillEdit(root);
		World.Child(root, "EnchantPanel").AddComponent<EnchantControl>();
		var inv = World.Child(root, "inventoryPanelPrefab");
		ItemPanel<ItemPanelHandler>(inv, "ItemPanel");
		ItemPanel<ItembakPanelHandler>(inv, "ItembakPanel");
		ItemPanel<ItemTempPanelHandler>(inv, "ItemTempPanel");
		inv.AddComponent<inventoryControl>();
		// The root's PanelEasingPanel moves the root itself; its callback gets an event object so
		// tests can add listeners to it.
		var pe = root.AddComponent<PanelEasingPanel>();
		pe.targetObject0 = root;
		pe.callback = new PanelEasingBase.PanelEasingEvent();
		root.AddComponent<SceneMemuManager>();
		var ms = root.AddComponent<memberStatusControl>();
		// Both are inspector fields, so they are set before activation.
		ms.startShow = startShow;
		ms.callbackSelected = new memberStatusControl.unitSelectCallback();
		ms.SetControlComponents();
		root.SetActive(true);
		// 60 frames cover Start and the opening easing.
		Host.Run(60);
		return ms;
	}

	public static PointerEventData Pointer(PointerEventData.InputButton button = PointerEventData.InputButton.Left, GameObject over = null)
	{
		// Only the button and the raycast's gameObject are filled in; over is what a drop handler
		// reads as the object under the pointer.
		return new PointerEventData(EventSystem.current) { button = button, pointerCurrentRaycast = new RaycastResult { gameObject = over } };
	}

	// a left click on a button expander; its event runs a frame later
	public static void Click(GameObject go)
	{
		go.GetComponent<coreButtonExpander>().OnPointerClick(Pointer());
		Host.Run(2);
	}

	public static void Drag(GameObject from, GameObject to)
	{
		var d = from.GetComponent<coreDrugExpander>();
		d.OnBeginDrag(Pointer());
		// The drop target is given only through the end event's raycast, so the drag goes straight
		// from begin to end on 'to'.
		d.OnEndDrag(Pointer(PointerEventData.InputButton.Left, to));
		Host.Run(2);
	}
}
