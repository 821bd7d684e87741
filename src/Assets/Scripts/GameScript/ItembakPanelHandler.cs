/*
 * Shows the box stock, meaning the user items whose count[2] is above zero, in a 30-slot grid with
 * category tabs and pages of 30, and slides in and out with DOTween. Data flows as in the main
 * item panel: categoryMove filters gameDatas.Instance.userData.userItem into vItems, clamps the
 * page and calls drawItems. Dragging a slot onto the delete panel clears count[2], and dragging it
 * onto the main item grid moves count[2] back into count[1]. The static pages and category are
 * shared across instances and kept between openings.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using CoreSystem;

public class ItembakPanelHandler : ComponentsControlBase, IDrawUpdateHandler {
	List<ItemDataSet> items{
		get{
		return gameDatas.Instance.userData.userItem;
	}
	}

	List<ItemDataSet> vItems;
	GameObject[] viewItems = new GameObject[30];
	public valueSetControl pageText;
	public valueSetControl CntText;
	public GameObject viewItem;

	static public int pages = 0;
	static public int pagesMax = 0;

	static public int category=0;
	public ToggleGroup TabButtons;
	public GameObject deletePanel;
	public bool enableItemDrop=true;

	public override void ResetControlComponents()
	{
		pageText = null;
		CntText = null;
		viewItem = null;
		deletePanel = null;
		TabButtons = null;

		SetControlComponents ();
	}

	public override void SetControlComponents() {
		pageText = this.CheckComponents<valueSetControl> (pageText, "Trans/Page");
		CntText = this.CheckComponents<valueSetControl> (CntText, "Cnt");
		viewItem = CheckAttachPrefab(viewItem, "ItemPrefab");
		deletePanel = CheckGameObjects(deletePanel, "Delete");
		TabButtons = this.CheckComponents<ToggleGroup> (TabButtons, "Tab");
	}

	void Awake(){
		for (int i=0;i<30;i++){
			viewItems[i]=Instantiate(viewItem);
			viewItems[i].transform.SetParent(base.gameObject.transform.FindChild("itemPanel"));
			viewItems[i].transform.localScale=Vector3.one;
			viewItems[i].name="inv"+i;

			RectTransform rc=viewItems[i].GetComponent<RectTransform>();
			rc.anchoredPosition=new Vector2(((i%5)*60),(300-(i/5)*60));

			// 2 is the same count index this panel filters on in categoryMove.
			viewItems[i].GetComponent<itemCView>().countView=2;
			coreDrugExpander cd = viewItems[i].GetComponent<coreDrugExpander> ();
			cd.enableClick = false;
			cd.enableEnter = true;
			cd.enableExit = true;
			cd.SetEndDrag (OnEndDrag);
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


	public void Show () {
		m_isShow = true;
		// Input is locked for the 0.3 s slide and unlocked in OnComplete; Hide does the same, so
		// each lock is paired with an unlock when its tween finishes.
		coreButtonExpander.LockEventSystem ();
		categoryMove (category);
		GetComponent<RectTransform> ().DOAnchorPos (new Vector2 (-300, 0), 0.3f).SetEase (Ease.OutBack).OnComplete(()=>coreButtonExpander.UnlockEventSystem());

	}

	public void Hide(){
		m_isShow = false;
		coreButtonExpander.LockEventSystem ();
		GetComponent<RectTransform> ().DOAnchorPos (new Vector2 (0, 0), 0.3f).SetEase (Ease.OutBack).OnComplete (()=>coreButtonExpander.UnlockEventSystem ());
	}

	public void categoryMove(int n){
		category=n;

		// Uses the same tab mapping as the main item panel but on count[2]. Negative tabs and tabs
		// above 4 list everything, categories 7 and 8 appear only there, and no per-character
		// equipment filter is applied.
		if(category<0){
			category=0;
		}
		IEnumerable<ItemDataSet> q=null;

		switch(category){
		default:
			q=from x in items where x.count[2]>0 select x;
			break;
		case 1:
			q=from x in items where (x.category>=0 && x.category<=6) && x.count[2]>0 select x;
			break;
		case 2:
			q=from x in items where (x.category>=9 && x.category<=22) && x.count[2]>0 select x;
			break;
		case 3:
			q=from x in items where (x.category==23) && x.count[2]>0 select x;
			break;
		case 4:
			q=from x in items where (x.category>=24) && x.count[2]>0 select x;
			break;
		}


		vItems.Clear();
		vItems.AddRange(q);


		// Pulls the page back if the list shrank; with 25 items left while on page 2, the page
		// becomes 0.
		if(pages>pageMax){
			pages=(int)pageMax;
		}
		pageText.Set (pages,pageMax);

		CntText.Set (inventoryControl.itemMaxCount(),gameDatas.Instance.userData.GameData.item);

		coreToggleExpander.SetToggleGroup (TabButtons,category);


		drawItems();
	}

	public bool checkEauipSet(CharaDataSet ch,ItemDataSet it){
		// Same check as in the temporary panel. The bit 2^(8-jobType), with 1 replacing a zero
		// result, must be set in exclusive, and gender -1 and level 0 lift those limits.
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
	/// <summary>
	/// Relative steps within -998..998 are clamped to 0..pageMax; larger magnitudes jump to the
	/// first or last page.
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
		pageText.Set (pages,pageMax);
	}
	public void drawItems(){

		// Index of the first item on the page; slots past the end of vItems are hidden.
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

	public void OnEndDrag(coreButtonEventData ev){
		List<GameObject> stockDrop=new List<GameObject>();
		for(int i=0;i<30;i++){
			// The drop targets are the slots of the main item grid.
			stockDrop.Add(GameObject.Find("ItemPanel/itemPanel/inv"+i));
		}
		if(coreDrugExpander.GetDropGameObject(deletePanel,ev)!=null && enableItemDrop){
			var dk=ev.selectTarget.GetComponent<itemCView>();
			print("delete item= "+dk);
			// Clears only the box count. The entry is removed from userItem only if count[1] is
			// also zero.
			dk.itemData.count[2]=0;
			if(dk.itemData.count[1]==0){
				gameDatas.Instance.userData.userItem.Remove(dk.itemData);
			}
			OnDrawUpdate();
		}else
		if(coreDrugExpander.GetDropGameObject(stockDrop,ev)!=null){
			var it=ev.selectTarget.GetComponent<itemCView>();
			// Moves the whole box count into count[1] (3 in hand and 5 in the box give 8 and 0),
			// then redraws through CallDrawUpdate.
			it.itemData.count [1] += it.itemData.count [2];
			it.itemData.count [2] = 0;
			sceneMemuManager.CallDrawUpdate ();
		}

	}

	/// <summary>
	/// Rebuilds only while shown; Show rebuilds the list itself when the panel opens.
	/// </summary>
	public void OnDrawUpdate(){
		if (m_isShow) {
			categoryMove(category);
		}
	}
}
