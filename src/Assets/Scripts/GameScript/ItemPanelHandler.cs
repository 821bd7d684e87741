/*
 * Shows the user's items whose count[1] is above zero in a fixed grid of 30 reused slots, filtered
 * by a category tab and split into pages of 30. categoryMove rebuilds vItems from
 * gameDatas.Instance.userData.userItem, clamps the page and calls drawItems, which binds each slot
 * to an item or hides it; pageMove only moves the page and redraws. A drag ends in OnEndDrag,
 * which either hands the item to the member status control's selection mode, or checks the delete
 * panel, the eight equipment slots and the box grid in that order. The static pages and category
 * are shared by every instance and keep the last page and tab between openings.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;
using CoreSystem;

public class ItemPanelHandler : ComponentsControlBase, IDrawUpdateHandler {
	public List<ItemDataSet> vItems;
	/// <summary>
	/// Slot objects are built once in Awake and reused for every page; 30 is also the page size
	/// used by pageMax and drawItems.
	/// </summary>
	GameObject[] viewItems = new GameObject[30];
	public valueSetControl pageText;
	public valueSetControl CntText;
	public Button bakButton;
	public ToggleGroup TabButtons;
	public Button SwapButton;
	public GameObject viewItem;
	/// <summary>
	/// Static, so the current page and tab survive closing and reopening the panel and are shared
	/// by all instances.
	/// </summary>
	static public int pages = 0;
	static public int pagesMax = 0;
	static public int category=0;
	public List<GameObject> dropObject = new List<GameObject>();
	public bool enableItemDrop = true;
	public bool enableItemExchange = true;
	bool m_enableItemToBox=true;
	bool m_enableSwap=true;
	/// <summary>
	/// -1 means no tab is locked; any other value is the tab forced by SetLockCategory.
	/// </summary>
	int m_lockCategory=-1;

	GameObject itemCount;
	public GameObject deletePanel;
	/// <summary>
	/// Reads the live user item list on each access, so count edits and removals made here act
	/// directly on the user data held by gameDatas.Instance.
	/// </summary>
	List<ItemDataSet> items{
		get{
			return gameDatas.Instance.userData.userItem;
		}
	}

	public bool enableItemToBox {
		get {
			return m_enableItemToBox;
		}
		// The setter also enables or disables bakButton, so bakButton must be resolved before this
		// is set.
		set {
			m_enableItemToBox = value;
			this.bakButton.interactable = m_enableItemToBox;
		}
	}

	public bool enableSwap  {
		get {
			return m_enableSwap;
		}
		set {
			m_enableSwap = value;
			this.SwapButton.interactable = m_enableSwap;
		}
	}

	public int lockCategory {
		get {
			return m_lockCategory;
		}
		set {
			SetLockCategory (value);
		}
				
	}

	/// <summary>
	/// Clears every reference so SetControlComponents is handed null for each one before resolving
	/// them again.
	/// </summary>
	public override void ResetControlComponents()
	{
		pageText = null;
		CntText = null;
		viewItem = null;
		deletePanel = null;
		bakButton = null;
		SwapButton = null;
		TabButtons = null;

		SetControlComponents ();
	}

	public override void SetControlComponents() {
		pageText = this.CheckComponents<valueSetControl> (pageText, "Trans/Page");
		CntText = this.CheckComponents<valueSetControl> (CntText, "Cnt");
		viewItem = CheckAttachPrefab(viewItem, "ItemPrefab");
		deletePanel = CheckGameObjects(deletePanel, "Delete");
		bakButton = this.CheckComponents<Button> (bakButton, "bakButton");
		SwapButton = this.CheckComponents<Button> (SwapButton, "Swap");
		TabButtons = this.CheckComponents<ToggleGroup> (TabButtons, "Tab");
	}

	/// <summary>
	/// Awake runs before Start, so viewItem must already be assigned here; the SetControlComponents
	/// call in Start comes too late for these Instantiate calls.
	/// </summary>
	void Awake(){
		for (int i=0;i<30;i++){
			viewItems[i]=Instantiate(viewItem);
			viewItems[i].transform.SetParent(base.gameObject.transform.FindChild("itemPanel"));
			viewItems[i].transform.localScale=Vector3.one;
			viewItems[i].name="inv"+i;

			RectTransform rc=viewItems[i].GetComponent<RectTransform>();
			// Lays slots out five per row, 60 units apart, with the top row at y=300; slot 7 lands
			// at (120, 240).
			rc.anchoredPosition=new Vector2(((i%5)*60),(300-(i/5)*60));

			// 1 is the same count index this panel filters on in categoryMove.
			viewItems[i].GetComponent<itemCView>().countView=1;

			coreDrugExpander cd = viewItems[i].GetComponent<coreDrugExpander> ();
			cd.enableClick = false;
			cd.enableEnter = true;
			cd.enableExit = true;
			cd.SetBeginDrag(OnBeginDragEvent);
			cd.SetEndDrag (OnEndDrag);
			// The slot names inv0 to inv29 are what the other panels search for when they test
			// where a drag ended.
			cd.DragData = i;

		}

	
		vItems=new List<ItemDataSet>();
	}

	void Start () {
		SetControlComponents ();
		coreDrugExpander.DrugPlane = "DrugPanel";
	}
	
	void Update () {
		
	}

	/// <summary>
	/// A value other than -1 disables every tab toggle and forces category; -1 re-enables them all.
	/// It does not redraw, so the new category shows on the next categoryMove or updateDraw.
	/// </summary>
	public void SetLockCategory(int n){
		m_lockCategory = n;
		var a = TabButtons.GetComponentsInChildren<Toggle>();
		if(m_lockCategory==-1){
			foreach(var ix in a){
				ix.interactable=true;
			}
		}else{
			foreach(var ix in a){
				ix.interactable=false;
			}
			category=m_lockCategory;
		}
	}

	public void ShowInfo(coreButtonEventData drugEvent){
	}

	public void HideInfo(coreButtonEventData drugEvent){
	}

	public void updateDraw(){
		categoryMove (category);
	}

	public void categoryMove(int n){//==> Draw
		category=n;

		// Negative tabs fall back to 0. Tabs above 4 also take the default branch, so both list
		// every item with count[1] above zero.
		if(category<0){
			category=0;
		}
		IEnumerable<ItemDataSet> q=null;

		switch(category){
		default:
			q=from x in items where x.count[1]>0 select x;
			break;
		case 1:
			// Tabs 1 to 4 cover categories 0-6, 9-22, 23, and 24 and up, so items of category 7 or
			// 8 appear only under the default tab.
			q=from x in items where (x.category>=0 && x.category<=6) && x.count[1]>0 select x;
			break;
		case 2:
			q=from x in items where (x.category>=9 && x.category<=22) && x.count[1]>0 select x;
			break;
		case 3:
			q=from x in items where (x.category==23) && x.count[1]>0 select x;
			break;
		case 4:
			q=from x in items where (x.category>=24) && x.count[1]>0 select x;
			break;
		}


		vItems.Clear();
		GameObject unit=GameObject.Find("unitStatusPanelPrefab");
		// On tabs 1 and 2, when the unit status panel exists and a character is selected, only
		// items for which CheckAddEquip(-1, item) returns 0 are listed.
		if(unit!=null && (category>=1 && category<=2) ){
			CharaDataSet ch=unit.GetComponent<midStatusControl>().selectChar;
			if(ch!=null){
				foreach(var ix in q){
					if(ch.CheckAddEquip(-1,ix)==0){
						vItems.Add (ix);
					}
				}
			}else{
				vItems.AddRange(q);
			}
		}else{
			vItems.AddRange(q);
		}

		// The list may have shrunk, so the page is pulled back to the last one; with 31 items
		// while on page 3, pageMax is 1 and pages becomes 1.
		if(pages>pageMax){
			pages=(int)pageMax;
		}
		pageText.Set ((double)pages,pageMax);

		CntText.Set (inventoryControl.itemMaxCount(),gameDatas.Instance.userData.GameData.item);

		// Syncs the tab toggles with category, which may have been clamped or locked.
		coreToggleExpander.SetToggleGroup (TabButtons,category);
		drawItems();//Draw
	}

	/// <summary>
	/// Highest zero-based page index. Count/30 is integer division, and an exact multiple of 30
	/// loses one: 60 items give 1, 61 give 2, and 0 items give -1, which is clamped to 0.
	/// </summary>
	public double pageMax
	{
		get{
			float n=Mathf.Floor((float)(vItems.Count/30));
			if((vItems.Count%30)==0){
				n--;
			}
			if(n<0){
				n=0;
			}
			return n;
		}
	}
	/// <summary>
	/// Steps from -998 to 998 move relative to the current page and are clamped to 0..pageMax;
	/// anything outside that range jumps straight to the first or last page.
	/// </summary>
	public void pageMove(int n){
		if(-999<n && n<999){
			pages+=n;
			if(pages<0){
				pages=0;
			}
			if(pages>pageMax){
				pages=(int)pageMax;
			}
		}else{
			if(n>0){
				pages=(int)pageMax;
			}else{
				pages=0;
			}
		}

		drawItems();//Draw
		pageText.Set ((double)pages,pageMax);
	}
	public void drawItems(){

		// Index of the first item on the current page. With 35 items on page 1, page is 30, so
		// slots 0-4 show items 30-34 and slots 5-29 are hidden.
		int page=pages*30;
		for(int i=0;i<30;i++){
			if(i<vItems.Count-page){
				viewItems[i].GetComponent<itemCView>().DataDraw(vItems[page+i]);
			}else{
				viewItems[i].GetComponent<itemCView>().Hide();
			}
		}
	}

	public void OnPointerClick(coreButtonEventData ev){

	}

	/// <summary>
	/// Marks the panel shown before rebuilding, because OnDrawUpdate does nothing while the panel
	/// is hidden.
	/// </summary>
	public void Show(){
		m_isShow=true;
		OnDrawUpdate ();
	}

	public void Hide(){
		m_isShow = false;
	}

	public void OnDrawUpdate(){
		
		if (m_isShow) {
			categoryMove (category);
		}

	}

	/// <summary>
	/// Only in the member status item-use mode, maps the dragged item's skill scope to a selectable
	/// mode: 0-1 to 5, 2-3 to 4, 4-5 to 3, 6 to 2, 7-8 to 1. Other scopes leave the mode unchanged.
	/// </summary>
	public void OnBeginDragEvent(coreButtonEventData ev){
		var ms=sceneMemuManager.GetComponent<memberStatusControl>();
		if(ms.enableItemUsedMode){
			var ic=ev.selectTarget.GetComponent<itemCView>();
			print(ic.itemData.name+ ":"+ic.itemData.GetSkill().scope);
			switch(ic.itemData.GetSkill().scope){
				case 0:
				case 1:
					ms.SetSelectableMode(5);
					break;
				case 2:
				case 3:
					ms.SetSelectableMode(4);
					break;
				case 4:
				case 5:
					ms.SetSelectableMode(3);
					break;
				case 6:
					ms.SetSelectableMode(2);
					break;
				case 7:
				case 8:
					ms.SetSelectableMode(1);
					break;
			}
		}
	}
	public void OnEndDrag(coreButtonEventData ev){
		var ms=sceneMemuManager.GetComponent<memberStatusControl>();
		var sm=ms.selectableMode;
		print (deletePanel+","+ev.selectTarget+","+ev.selectTargetDrop);


		// A selectable mode set by OnBeginDragEvent takes precedence, and the drop is passed to
		// OnSelectedUnits with the drop target's name and the item.
		if(sm>0){
			var sobj=sceneMemuManager.GetComponent<memberStatusControl>().GetSelectableObjects();
			var mk=coreDrugExpander.GetDropGameObject(sobj,ev);
			if(mk!=null){
				var dk=ev.selectTarget.GetComponent<itemCView>();
				print("select stock= "+dk);
				sceneMemuManager.GetComponent<memberStatusControl>().OnSelectedUnits(ev.selectTargetDrop.name,dk.itemData);
			}
		}else{
			//装備パネルにドロップされたかどうか調べる用
			var testDrop=new List<GameObject>();
			testDrop.Add(GameObject.Find("unitStatusPanelPrefab/equp0"));
			testDrop.Add(GameObject.Find("unitStatusPanelPrefab/equp1"));
			testDrop.Add(GameObject.Find("unitStatusPanelPrefab/equp2"));
			testDrop.Add(GameObject.Find("unitStatusPanelPrefab/equp3"));
			testDrop.Add(GameObject.Find("unitStatusPanelPrefab/equp4"));
			testDrop.Add(GameObject.Find("unitStatusPanelPrefab/equp5"));
			testDrop.Add(GameObject.Find("unitStatusPanelPrefab/equp6"));
			testDrop.Add(GameObject.Find("unitStatusPanelPrefab/equp7"));

			var stockDrop=new List<GameObject>();
			for(int i=0;i<30;i++){
				stockDrop.Add(GameObject.Find("ItembakPanel/itemPanel/inv"+i));
			}


			// Only the first matching target acts (delete panel, then equipment slots, then box
			// slots), and each is also gated by its enable flag.
			if(coreDrugExpander.GetDropGameObject(deletePanel,ev)!=null && enableItemDrop){
				var dk=ev.selectTarget.GetComponent<itemCView>();
				print("delete item= "+dk);
				// Deleting clears only count[1]. The entry leaves userItem only when count[2] is
				// also zero, so box stock survives.
				dk.itemData.count[1]=0;
				if(dk.itemData.count[2]==0){
					gameDatas.Instance.userData.userItem.Remove(dk.itemData);
				}
				// Redraws only this panel, whereas the equip and box moves below call
				// CallDrawUpdate.
				OnDrawUpdate();
			}else
			if(coreDrugExpander.GetDropGameObject(testDrop,ev)!=null && enableItemExchange){
				var p=GameObject.Find("unitStatusPanelPrefab");
				if(p!=null){
					var ckb=p.GetComponent<midStatusControl>();
					var dk=ev.selectTarget.GetComponent<itemCView>();
					var item=dk.itemData;
					if(item!=null && ckb.selectChar!=null){
						// The equipment slot index comes from the drop target's name; for example,
						// "equp3" gives 3.
						int eo=int.Parse(ev.selectTargetDrop.name.Replace("equp",string.Empty));
						print(ckb.selectChar.CheckAddEquip(eo,item));
						// Equips only when CheckAddEquip returns 0, but redraws in either case.
						if(ckb.selectChar.CheckAddEquip(eo,item)==0){
							ckb.selectChar.AddEquipstatus2(eo,item);
						}
						sceneMemuManager.CallDrawUpdate ();
					}
				}
			}else
			if(coreDrugExpander.GetDropGameObject(stockDrop,ev)!=null && enableItemToBox){
				var dk=ev.selectTarget.GetComponent<itemCView>();
				print("move stock= "+dk);
				// Moves the whole count[1] into count[2]. The entry stays in userItem and drops
				// out of this panel on the redraw.
				dk.itemData.count[2]+=dk.itemData.count[1];
				dk.itemData.count[1]=0;
				sceneMemuManager.CallDrawUpdate ();
			}
		}
	}
}
