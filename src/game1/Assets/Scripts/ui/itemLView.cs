/*
 * Row view for one shop item. DataDraw keeps the ItemDataSet and shows its name, price and rank,
 * and it loads the item icon and a category thumbnail through binaryLoad. OnViewItemShow and
 * OnViewItemHide pass the kept item to an itemInfoView, if one is set, and turn it on or off.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using CoreSystem;

	public class itemLView : MonoBehaviour {

	public Text TextName;
	public Text TextAdd;
	public valueControl TextPrice;
	public valueControl TextRank;
	public valueControl TextRank2;

	public Image ImageItem;
	public Image ImageRank;
	public Image ImageThum;

	private IEnumerator loadItemImageIE;


	[NonSerialized]
	public ItemDataSet itemData;
	private int[] m_itemcat = new int[]{
		0,1,2,3,4,5,0,6,7,7,7,8,8,8,9,9,11,10,10,11,12,13,13,13,13,13
	};

	//##################################################

	void Start () {
	}

	void Update () {
	}


	public void DataDraw ( ItemDataSet d ){
		itemData = d;
		TextName.text = itemData.name;
		TextPrice.Set(itemData.priceUnique);
		TextRank.Set(itemData.rank);
		TextRank2.Set(itemData.rank);

		ImageItem.sprite = null;
		string get_path = string.Format("icons/{0}.png", itemData.image[0]);
		ImageItem.sprite = binaryLoad.Load<Sprite>(get_path,binaryLoad.LoadType.Auto);
		// The item's category indexes m_itemcat, which maps 26 categories to two-digit thumbnail
		// numbers; category 7 gives 6, so the path is icons/icon_goods_type_06.png.
		get_path = string.Format ("icons/icon_goods_type_{0:00}.png", m_itemcat[itemData.category]);
		ImageThum.sprite = binaryLoad.Load<Sprite>(get_path,binaryLoad.LoadType.Auto);
	}

	public itemInfoView itemInfoview;
	public void OnViewItemShow(){
		if ( itemInfoview != null ){
			itemInfoview.DataDraw (itemData);
			itemInfoview.gameObject.SetActive (true);
		}
	}

	public void OnViewItemHide(){
		if ( itemInfoview != null ){
			itemInfoview.gameObject.SetActive (false);
		}
	}
}
