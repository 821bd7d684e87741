/*
 * Detail panel for one item. DataDraw writes an ItemDataSet's name, equipment slot, comment, stat
 * bonuses, rank, price and socket count into text fields and value controls, and loads the item
 * icon. The component fields are filled by passing each one, with its own name, to the base
 * class's CheckComponents, and ResetControlComponents nulls them all before doing the same. Show
 * moves the panel to a fixed anchored spot, and Hide returns it to the position that Start saved.
 */
using UnityEngine;
using UnityEngine.UI;
using CoreSystem;

public class itemInfoView : ComponentsControlBase, IDrawUpdateHandler {

	public Text TextName;
	public Text TextEquip;
	public Text TextRocFx;
	public Text TextSpFx;
	public Text TextComment;
	public valueControl TextHp;
	public valueControl TextMp;
	public valueControl TextPow;
	public valueControl TextDef;
	public valueControl TextAgi;
	public valueControl TextTec;
	public valueControl TextMag;
	public valueControl TextRes;
	public valueControl TextRank;
	public valueControl TextPrice;
	public valueControl TextAddUp;
	public valueControl TextSlot;

	public Image ImageItem;
	public Image ImageRank;


	//ComponentsControlBase
	public override void ResetControlComponents(){
		// 変数リセット処理
		TextName = null;
		TextEquip = null;
		TextRocFx = null;
		TextSpFx = null;
		TextComment = null;
		TextHp = null;
		TextMp = null;
		TextPow = null;
		TextDef = null;
		TextAgi = null;
		TextTec = null;
		TextMag = null;
		TextRes = null;
		TextRank = null;
		TextPrice = null;
		TextAddUp = null;
		TextSlot = null;

		ImageItem = null;
		ImageRank = null;

		// Each field reaches CheckComponents as null here rather than with the reference it held
		// before the reset.
		SetControlComponents();
	}
	/// <summary>
	/// ##CS:基本設定のみ
	/// </summary>
	public override void SetControlComponents(){
		// publicにする変数に対する処理
		TextName = this.CheckComponents (TextName, "TextName");
		TextEquip = this.CheckComponents (TextEquip, "TextEquip");
		TextRocFx = this.CheckComponents (TextRocFx, "TextRocFx");
		TextSpFx = this.CheckComponents (TextSpFx, "TextSpFx");
		TextComment = this.CheckComponents (TextComment, "TextComment");
		TextHp = this.CheckComponents (TextHp, "TextHp");
		TextMp = this.CheckComponents (TextMp, "TextMp");
		TextPow = this.CheckComponents (TextPow, "TextPow");
		TextDef = this.CheckComponents (TextDef, "TextDef");
		TextAgi = this.CheckComponents (TextAgi, "TextAgi");
		TextTec = this.CheckComponents (TextTec, "TextTec");
		TextMag = this.CheckComponents (TextMag, "TextMag");
		TextRes = this.CheckComponents (TextRes, "TextRes");
		TextRank = this.CheckComponents (TextRank, "TextRank");
		TextPrice = this.CheckComponents (TextPrice, "TextPrice");
		TextAddUp = this.CheckComponents (TextAddUp, "TextAddUp");
		TextSlot = this.CheckComponents (TextSlot, "TextSlot");

		ImageItem = this.CheckComponents (ImageItem, "ImageItem");
		ImageRank = this.CheckComponents (ImageRank, "ImageRank");
	}

	//##################################################

	public void DataDraw ( ItemDataSet d ){
		TextName.text = d.name;
		TextEquip.text = d.equipment;
		TextComment.text = d.comment;
		// Only the max values of hp and mp are shown, and TextMag and TextRes take the mnd and she
		// bonuses.
		TextHp.Set(d.addStatus.hp.max);
		TextMp.Set(d.addStatus.mp.max);
		TextPow.Set(d.addStatus.pow);
		TextDef.Set(d.addStatus.def);
		TextAgi.Set(d.addStatus.agi);
		TextTec.Set(d.addStatus.tec);
		TextMag.Set(d.addStatus.mnd);
		TextRes.Set(d.addStatus.she);
		TextRank.Set(d.rank);
		TextPrice.Set(d.priceUnique);
		TextSlot.Set(d.sockets.count);

		string get_path = string.Format("icons/{0}.png", d.image[0]);
		// Only the first entry of d.image is used, so it must hold at least one entry. The sprite
		// is loaded from Resources under icons, with no file extension in the path.
		ImageItem.sprite = Resources.Load<Sprite>("icons/"+d.image[0]);
	}

	public void Show(){
		// Show does not change whether the panel is active; it only moves it to anchored position
		// (35, 215).
		this.GetComponent<RectTransform>().anchoredPosition = new Vector2(35, 215);
	}

	public void Hide(){
		// Hide depends on StorPosition having run in Start first.
		RestorPosition();
	}

	void Start () {
		StorPosition();
	}
	
	void Update () {
	}
	public void OnDrawUpdate(){

	}
}
