/*
 * Runs a shop screen. Start builds 12 item slots in a two-column grid and 8 cart slots in a row,
 * wires their drag, hover and click events back to this class, and loads the shop stock.
 * categoryMove filters that stock into vItems, pageMove pages through it 12 at a time, and
 * drawItems redraws the grid and the cart and recomputes the total price. Ending a drag from a
 * grid slot adds an item made by CreateItem2 to carts, with counted items capped against what the
 * player owns. ExecuteCart charges gold and merges the cart into the user's items.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CoreSystem;

public class shopControl : MonoBehaviour {

	/// <summary>
	/// items is the shop stock built in Start and vItems is the filtered list the grid pages
	/// through. carts holds what the player picked, and uitems is the user's item list that
	/// purchases are merged into.
	/// </summary>
	private List<ItemDataSet> items;
	private List<ItemDataSet> vItems;
	public List<ItemDataSet> carts = new List<ItemDataSet>();
	private List<ItemDataSet> uitems;
	private valueControl pageText;
	private valueControl priceTotal;

	public GameObject viewItem;
	public GameObject cartItem;
	public itemCountControl itemCountEdit;
	public int pages;
	public int category;
	public int priceTotalCount;
	/// <summary>
	/// Slots are reused: drawItems hides every slot, shows only those that have data, and names
	/// each one with the list index it shows, so the handlers can parse the name back into an
	/// index.
	/// </summary>
	GameObject[] viewItems = new GameObject[12];
	GameObject[] cartItems = new GameObject[8];

	//##################################################

	public GameObject itemInfoPrefab;
	GameObject itemInfo;
	void Start () {
		pageText   = base.gameObject.transform.FindChild ("shop_Panel/shop_pageText").GetComponent<valueControl>();
		priceTotal = base.gameObject.transform.FindChild ("shop_Panel/shop_priceText").GetComponent<valueControl>();

		List< GameObject > dropPanels = new List<GameObject>{
			base.gameObject.transform.FindChild ("shop_Panel/shop_cartPanel").gameObject
		};
		for ( int i = 0; i < 12; i++ ){
			viewItems[i] = GameObject.Instantiate (viewItem);
			viewItems[i].transform.SetParent (base.gameObject.transform.FindChild ("shop_Panel/shop_ItemPanel"));
			viewItems[i].transform.localScale = Vector3.one;
			RectTransform rt = viewItems[i].GetComponent<RectTransform> ();
			// The grid has two columns 240 apart, and its rows start at y 300 and step down by 60;
			// slot 5 sits at (240, 180).
			rt.anchoredPosition = new Vector2 (240*(i%2),300-60*(i/2));
			coreDrugExpander drag = viewItems[i].GetComponent<coreDrugExpander> ();
			drag.enableEnter = true;
			drag.enableExit = true;
			drag.SetEnter (ShowShopInfo);
			drag.SetExit (HideInfo);
			drag.SetEndDrag (SetCart);
			// Grid slots name the cart panel as their drop panel, and cart slots below name the
			// item panel.
			drag.SetDropPanel (dropPanels);
		}
		vItems = new List<ItemDataSet> ();

		dropPanels = new List<GameObject>{
			base.gameObject.transform.FindChild ("shop_Panel/shop_ItemPanel").gameObject
		};
		for ( int i = 0; i < 8; i++ ){
			cartItems[i] = GameObject.Instantiate (cartItem);
			cartItems[i].transform.SetParent (base.gameObject.transform.FindChild ("shop_Panel/shop_cartPanel"));
			cartItems[i].transform.localScale = Vector3.one;
			RectTransform rt = cartItems[i].GetComponent<RectTransform> ();
			// Cart slots sit in one row, 60 apart at y -135, and stay hidden until drawItems fills
			// them.
			rt.anchoredPosition = new Vector2 (60*i,-135);
			coreDrugExpander drag = cartItems[i].GetComponent<coreDrugExpander> ();
			drag.enableDrag = true;
			drag.enableEnter = true;
			drag.enableExit = true;
			drag.SetEnter (ShowCartInfo);
			drag.SetExit (HideInfo);
			drag.enableClick = true;
			drag.SetClick (EditCart);
			drag.SetEndDrag (DropCart);
			cartItems[i].SetActive (false);
			drag.SetDropPanel (dropPanels);
		}
		itemInfo = GameObject.Instantiate(itemInfoPrefab);
		itemInfo.transform.SetParent (base.gameObject.transform);
		// A high sibling index places the info panel after the slots so it draws above them; it
		// stays hidden until a hover shows it.
		itemInfo.transform.SetSiblingIndex (99);
		itemInfo.SetActive (false);

		//#################################################
		items = gameDatas.Instance.getExtData<ItemDataSet>().Where (x => x.grade == 0 && x.rank <= 9).ToList().ConvertAll(x => x.CreateItem2 (false));
		uitems = gameDatas.Instance.userData.userItem;
		// This call must come after the slot arrays, vItems and items are built, because drawItems
		// uses all of them; it also draws the first page.
		categoryMove (0);
		base.GetComponent<Canvas>().renderMode = RenderMode.ScreenSpaceOverlay;
	}
	
	void Update () {

	}

	public void ShowShopInfo ( coreButtonEventData drugEvent ){
		ShowInfo (drugEvent.selectTarget.name, vItems);
	}
	public void ShowCartInfo ( coreButtonEventData drugEvent ){
		ShowInfo (drugEvent.selectTarget.name, carts);
	}
	public void ShowInventInfo ( coreButtonEventData drugEvent ){
		ShowInfo (drugEvent.selectTarget.name, vItems);
	}

	/// <summary>
	/// st is a slot name set by drawItems, so it indexes the given list directly: vItems for grid
	/// slots, carts for cart slots.
	/// </summary>
	public void ShowInfo ( string st, List<ItemDataSet> im ){
		int i = int.Parse (st);
		ItemDataSet d = im [i];
		if ( d != null ) {
			itemInfoView infoView = itemInfo.GetComponent<itemInfoView> ();
			infoView.DataDraw (d);
			itemInfo.transform.position = new Vector2(0,200);
			itemInfo.SetActive (true);
		}
	}

	public void HideInfo ( coreButtonEventData drugEvent ){
		itemInfo.SetActive (false);
	}

	public void SetCart( coreButtonEventData drugEvent ){
		itemInfo.SetActive (false);
		int n = int.Parse (drugEvent.selectTarget.name);
		ItemDataSet newItem = vItems[n].CreateItem2 (false);
		// An item blocks the add if a cart entry with the same id has type 2, and so does a cart
		// that already holds 8 entries.
		bool d = carts.Any (eitems => eitems.id == newItem.id && eitems.type == 2);
		if (!d && carts.Count < 8) { 
			// A counted type 1 item whose count[1] is already 999 only causes a redraw. Otherwise
			// the count editor opens at 1 and AddCartCallback adds the result, while other types
			// go straight in with a count of 1.
			if (newItem.type == 1) {
				if (newItem != null && newItem.count [1] == 999) {
					drawItems ();
				} else {
					itemCountEdit.Show (new itemCountControl.itemCountData (1, newItem), AddCartCallback);
				}
			} else {
				AddCart (1, newItem);
			}
		}
	}

	public void DropCart( coreButtonEventData drugEvent ){
		int n = int.Parse (drugEvent.selectTarget.name);
		if (carts [n] != null) {
			// The count is zeroed before removal, and the later entries shift down; drawItems then
			// renames the slots to match.
			carts [n].count [1] = 0;
			carts.Remove (carts [n]);
		}
		drawItems ();
	}

	public void EditCart( coreButtonEventData drugEvent ){
		itemInfo.SetActive (false);
		int n = int.Parse (drugEvent.selectTarget.name);
		if (carts [n] != null && carts[n].type == 1 ) {
			itemCountEdit.Show (new itemCountControl.itemCountData (carts [n].count [1], carts [n]), EditCartCallback);
		}
	}

	public void EditCartCallback( itemCountControl.itemCountData da ){
		// The object passed back is the cart entry itself, so setting its count and redrawing is
		// enough and nothing is added to carts.
		ItemDataSet at = (ItemDataSet)da.objects;
		itemLimitCheck (da.count, at);
		drawItems ();
	}

	public void AddCartCallback( itemCountControl.itemCountData da ){
		ItemDataSet at = (ItemDataSet)da.objects;
		itemLimitCheck(da.count, at);
		carts.Add (at);
		drawItems ();
	}

	public void AddCart( int it, ItemDataSet newItem ){
		itemLimitCheck(it, newItem);
		carts.Add (newItem);
		drawItems ();
	}

	/// <summary>
	/// Caps a type 1 item's count so the owned count plus this count stays at or below 999: owning
	/// 990 and asking for 20 gives 9. Items the user does not own, and items of other types, take
	/// the count as given.
	/// </summary>
	public void itemLimitCheck( int it, ItemDataSet newItem ){
		ItemDataSet oitem = uitems.FirstOrDefault(eitems => eitems.id == newItem.id);
		if (oitem != null && newItem.type == 1) {
			if (it > 999-oitem.count[1]) {
				it = 999-oitem.count[1];
			}
			newItem.count [1] = it;
		} else {
			newItem.count [1] = it;
		}
	}

	public void ExecuteCart(){
		// An error only shows a dialog. Otherwise gold drops by the total that drawItems last
		// computed, each cart entry is merged into uitems, and the cart is emptied.
		string error = ErrorCheck ();
		if (error != string.Empty) {
			GameObject.Find ("dialogPrefab").GetComponent<dialogControl> ().QueueDialog (error, null, dialogControl.Mode.Check);
			return;
		}
		gameDatas.Instance.userData.GameData.gold -= priceTotalCount;
		foreach ( ItemDataSet i in carts ) {
			addUserItems (uitems, i);
		}
		carts.Clear();
		drawItems();
	}

	public void ClearCart(){
		carts.Clear ();
		drawItems ();
	}

	public void addUserItems( List<ItemDataSet> its, ItemDataSet it ){
		ItemDataSet oitem = its.FirstOrDefault(eitems => eitems.id == it.id);
		// A type 1 item the user already owns adds to the owned count, capped at 999; anything
		// else is appended as a new entry.
		if (oitem != null && it.type == 1) {
			oitem.count [1] += it.count [1];
			if (oitem.count [1] > 999) {
				oitem.count [1] = 999;
			}
		} else {
			its.Add (it);
		}
		Debug.Log( "addUserItems= " + its.Count + "/ " + it.id);

	}


	public void categoryMove(int n){
		category = n;
		// Negative values fall back to 0, and any value other than 1 to 8 uses the default filter.
		// Changing category always returns to the first page.
		if (category < 0)
			category = 0;
		
		IEnumerable<ItemDataSet> _vItems = null;

		switch (category) {
		default:
			_vItems = items.Where (x => x.grade == 0 && x.rank <= 9);
			break;
		case 1:
			_vItems = items.Where (x => x.category >= 0 && x.category <= 8 && x.grade == 0 && x.rank <= 9);
			break;
		case 2:
			_vItems = items.Where (x => x.category == 9 && x.grade == 0 && x.rank <= 9);
			break;
		case 3:
			_vItems = items.Where (x => x.equipment == "胴部" && x.grade == 0 && x.rank <= 9);
			break;
		case 4:
			_vItems = items.Where (x => x.equipment == "頭部" && x.grade == 0 && x.rank <= 9);
			break;
		case 5:
			_vItems = items.Where (x => x.equipment == "腕部" && x.grade == 0 && x.rank <= 9);
			break;
		case 6:
			_vItems = items.Where (x => x.equipment == "脚部" && x.grade == 0 && x.rank <= 9);
			break;
		case 7:
			_vItems = items.Where (x => x.equipment == "装飾" && x.grade == 0 && x.rank <= 9);
			break;
		case 8:
			_vItems = items.Where (x => x.category == 23 && x.grade == 0 && x.rank <= 9);
			break;

		}
		vItems.Clear ();
		vItems.AddRange (_vItems);
		pages = 0;
		drawItems ();
	}

	public double pageMax
	{
		get
		{
			// Gives the highest zero-based page index: whole pages minus one when the count
			// divides exactly. So 24 items give 1, 25 give 2, and 0 gives 0.
			float pageConsist = Mathf.Floor (vItems.Count / 12);
			if (vItems.Count % 12 == 0) {pageConsist--;}
			if (pageConsist < 0) {pageConsist = 0;}
			return (double)pageConsist;
		}
	}

	public void pageMove( int n ){
		// Steps by n and clamps to 0..pageMax; a value of 999 or more jumps to the last page, and
		// -999 or less jumps to the first.
		if ( -999 < n && n < 999 ){
			pages += n;
			if (pages < 0)
				pages = 0;
			if (pages > pageMax)
				pages = (int)pageMax;
		} else if (n > 0) {
			pages = (int)pageMax;
		} else {
			pages = 0;
		}
		drawItems ();
	}
	public void drawItems(){

		for (int i=0;i<12;i++){
			viewItems[i].SetActive (false);
		}
		for (int i=0;i<8;i++){
			cartItems[i].SetActive (false);
		}
		// The grid shows the vItems entries from pages*12 onward, at most 12 of them.
		int chainPoint = pages * 12;
		for (int i=0,j=chainPoint;i<12 && j < vItems.Count;i++,j++){
			viewItems [i].SetActive (true);
			viewItems [i].GetComponent<itemLView> ().DataDraw (vItems [j]);
			viewItems [i].name = (j).ToString ();
		}
		priceTotalCount = 0;
		for (int i=0;i<carts.Count;i++){
			cartItems [i].GetComponent<itemCView> ().DataDraw (carts [i]);
			cartItems [i].name = (i).ToString ();
			cartItems [i].SetActive (true);
			// Each entry adds its unit price times the quantity held in count[1].
			priceTotalCount += carts [i].priceUnique * carts [i].count [1];
		}
		priceTotal.Set (priceTotalCount);
		// Shows the one-based page and the page count; with 30 items and pages at 1 this reads 2
		// of 3.
		pageText.Set((double)(pages+1), pageMax+1d);
	}


	public void OnPointerClick ( coreButtonEventData ev ) {
	}
	/// <summary>
	/// Returns a message when gold is below the total, or when the free inventory (item capacity
	/// minus used count) is smaller than the number of cart entries. An empty string lets the
	/// purchase go ahead.
	/// </summary>
	private string ErrorCheck(){
		userDataSet user = gameDatas.Instance.userData;
		if (user.GameData.gold < priceTotalCount) {
			return "お金が足りません。";
		}
		if (user.GameData.item - user.usedItemCount < carts.Count) {
			return "インベントリがいっぱいです。";
		}
		return string.Empty;
	}
}
