/*
 * Holds its own temporary item list, separate from the user's items, and shows it unfiltered in a
 * 30-slot grid that slides in from the side when shown. Items leave the list either by deletion or
 * by being moved into gameDatas.Instance.userData.userItem through SetItemMove. That happens one
 * at a time by dragging onto a slot of the main item grid, or all at once with OnAllMove. Paging
 * works as in the other item panels, with a page size of 30.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using CoreSystem;

public class ItemTempPanelHandler : ComponentsControlBase, IDrawUpdateHandler {
	List<ItemDataSet> vItems;
	GameObject[] viewItems = new GameObject[30];
	public valueSetControl CntText;
	public GameObject viewItem;
	static public int pages = 0;
	static public int pagesMax = 0;
	static public int category=0;
	/// <summary>
	/// Owned by this panel; within this code only SetItemMove carries its entries into the user
	/// data.
	/// </summary>
	public List<ItemDataSet> items=new List<ItemDataSet>();

	GameObject itemCount;
	public ToggleGroup Buttons;
	public GameObject deletePanel;

	public override void ResetControlComponents()
	{
		CntText = null;
		viewItem = null;
		deletePanel = null;

		SetControlComponents ();
	}

	public override void SetControlComponents() {
		CntText = this.CheckComponents<valueSetControl> (CntText, "Cnt");
		viewItem = CheckAttachPrefab(viewItem, "ItemPrefab");
		deletePanel = CheckGameObjects(deletePanel, "Delete");
	}

	void Awake(){
		for (int i=0;i<30;i++){
			viewItems[i]=Instantiate(viewItem);
			viewItems[i].transform.SetParent(base.gameObject.transform.FindChild("itemPanel"));
			viewItems[i].transform.localScale=Vector3.one;
			viewItems[i].name="inv"+i;

			RectTransform rc=viewItems[i].GetComponent<RectTransform>();
			rc.anchoredPosition=new Vector2(((i%5)*60),(300-(i/5)*60));

			viewItems[i].GetComponent<itemCView>().countView=1;
			coreDrugExpander cd = viewItems[i].GetComponent<coreDrugExpander> ();
			cd.enableClick = false;
			cd.enableEnter = true;
			cd.enableExit = true;
			// Only the end of a drag is hooked; this panel registers no begin-drag handler.
			cd.SetEndDrag (OnEndDrag);
			cd.DragData = i;
		}
		vItems=new List<ItemDataSet>();
	}

	void Start () {
		SetControlComponents ();
	}
	
	void Update () {
		
	}


	public void Show () {

		m_isShow = true;
		categoryMove (category);

		// A DOTween slide to x=-300 over 0.3 s with an overshooting ease; Hide slides back to the
		// origin.
		GetComponent<RectTransform> ().DOAnchorPos (new Vector2 (-300, 0), 0.3f).SetEase (Ease.OutBack);

	}

	public void Hide(){
		m_isShow = false;
		GetComponent<RectTransform> ().DOAnchorPos (new Vector2 (0, 0), 0.3f).SetEase (Ease.OutBack);
	}

	/// <summary>
	/// n is ignored: the whole list is shown, and the count text reads items.Count against a fixed
	/// 30.
	/// </summary>
	public void categoryMove(int n){
		vItems.Clear();
		vItems.AddRange(items);

		CntText.Set (items.Count,30);
		drawItems();
	}

	public bool checkEauipSet(CharaDataSet ch,ItemDataSet it){
		// The job bit is 2^(8-jobType): jobType 3 gives 32, while jobType above 8 gives a fraction
		// that casts to 0 and is replaced by 1. The item's exclusive mask must contain that bit;
		// gender -1 accepts anyone and level 0 means no minimum.
		int classtype=(int)Mathf.Pow(2,8-ch.jobType);
		if(classtype==0){
			classtype=1;
		}
		if((classtype & it.equipLimit.exclusive)==0){
			return false;
		}

		if(ch.gender!=it.equipLimit.gender && it.equipLimit.gender!=-1){
			return false;
		}
		if(ch.level<it.equipLimit.level && it.equipLimit.level!=0){
			return false;
		}
		return true;
	}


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

		drawItems();
	}
	public void drawItems(){

		int page=pages*30;
		for(int i=0;i<30;i++){
			if(i<vItems.Count-page){
				viewItems[i].GetComponent<itemCView>().DataDraw(vItems[page+i]);
			}else{
				viewItems[i].GetComponent<itemCView>().Hide();
			}
		}
	}
	public void OnAllDelet(){
		items.Clear ();
		sceneMemuManager.CallDrawUpdate ();
	}
	public void OnAllMove(){
		// The count is fixed before the loop and items[0] is taken each time, because SetItemMove
		// removes the moved item. Since SetItemMove returns true on every path, the loop empties
		// the list.
		for(int a=items.Count,b=0;b<a;b++){
			if(SetItemMove(items[0])==false){
				break;
			}
		}
		sceneMemuManager.CallDrawUpdate ();
	}

	public bool SetItemMove(ItemDataSet it){
		var bi=gameDatas.Instance.userData.userItem;
		ItemDataSet sk=bi.Find(a=>a.id==it.id);
		// Merges only when an entry with the same id exists and the incoming item has type 1,
		// adding count[1] capped at 999 (995 + 10 gives 999). Otherwise the object itself is
		// appended, even if its id is already present.
		if(sk!=null && it.type==1){
			Debug.Log("itm= " + sk.name);
			sk.count[1]+=it.count[1];
			if(sk.count[1]>999){
				sk.count[1]=999;
			}
		}else{
			bi.Add(it);
		}
		items.Remove(it);
		return true;
	}

	public void OnPointerClick(coreButtonEventData ev){

	}
	public void OnEndDrag(coreButtonEventData ev){

		List<GameObject> stockDrop=new List<GameObject>();
		for(int i=0;i<30;i++){
			// The targets are the slots of the main item grid, named inv0 to inv29 under
			// ItemPanel/itemPanel.
			stockDrop.Add(GameObject.Find("ItemPanel/itemPanel/inv"+i));
		}
		if(coreDrugExpander.GetDropGameObject(deletePanel,ev)!=null){
			var dk=ev.selectTarget.GetComponent<itemCView>();
			print("delete item= "+dk);
			// Deleting only drops the item from the temporary list; user data is not touched.
			items.Remove(dk.itemData);

			OnDrawUpdate();
		}else
		if(coreDrugExpander.GetDropGameObject(stockDrop,ev)!=null){
			var dk=ev.selectTarget.GetComponent<itemCView>();
			SetItemMove(dk.itemData);
			sceneMemuManager.CallDrawUpdate ();
		}

	}
	public void OnDrawUpdate(){
		if (m_isShow) {
			categoryMove(0);
		}
	}
}
