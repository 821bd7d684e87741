/*
 * One item cell: DataDraw keeps the item, shows its icon and the count chosen by countView, and
 * enables the button; Hide clears all of that.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using CoreSystem;

// アイテム一個分のセル（バッグ・倉庫・戦利品・装備欄・カート）
public class itemCView : MonoBehaviour {

	public Image ImageItem;
	public valueControl TextCount;

	public int countView = 1;		// 表示する個数 1:バッグ 2:倉庫

	[NonSerialized]
	public ItemDataSet itemData;

	public void DataDraw ( ItemDataSet d ){
		itemData = d;
		// The icon comes from the Resources path icons/ plus the item's first image name.
		ImageItem.sprite = Resources.Load<Sprite>("icons/"+itemData.image[0]);
		ImageItem.enabled = true;
		// countView picks the entry: 1 reads count[1], 2 reads count[2].
		TextCount.Set(itemData.count[countView]);
		GetComponent<Button>().interactable = true;
	}

	// 空き枠（ドロップ先としては残す、ドラッグはしない）
	public void Hide(){
		itemData = null;
		ImageItem.enabled = false;
		TextCount.Set(0);
		GetComponent<Button>().interactable = false;
	}
}
