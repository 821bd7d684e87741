/*
 * Drives a menu screen with three panels looked up by name in Start: a character panel that slides
 * in from the left, an item panel that slides in from the right, and a status panel that opens and
 * closes by scaling its width. The "pre" handlers nudge a parked panel 20 units into view as a
 * peek. The full open and close handlers tween with iTween over 0.5 s, and a bool flag per panel
 * makes repeated calls do nothing. Picking a character index toggles the status panel and loads
 * that index's sprite into it.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class MainMenuControl : MonoBehaviour {

	private GameObject charPanel;
	private GameObject itemPanel;
	private GameObject statusPanel;

	private RectTransform rTransform;

	/// <summary>
	/// These flags are set when a tween starts, not when it ends, so a second call during the
	/// animation is ignored.
	/// </summary>
	public bool charPanelOpne = false;
	public bool itemPanelOpne = false;
	public bool statusOpne = false;

	/// <summary>
	/// -1 means no character is selected; any other value is an index into statusDraw's array, 0 to
	/// 5.
	/// </summary>
	public int selectChar = -1;
	// Use this for initialization
	void Awake(){
		
	}
	void Start () {
		charPanel = GameObject.Find("charPanel");
		itemPanel = GameObject.Find("itemPanel");
		statusPanel = GameObject.Find("statusPanel");
		// The panel starts at zero width, which hides it until onOpneStatusPanel scales x back to
		// 1.
		statusPanel.GetComponent<RectTransform>().localScale = new Vector3(0,1,1);
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	//タイトルに戻る
	public void onTest(){
		Application.LoadLevel("TitleScene");
	}

	//キャラパネル開閉(pre)
	public void onOpneCharPanelpre(bool n){
		var obj = charPanel.GetComponent<RectTransform>();
		// Acts only while the panel is parked left of -300 (closed is -320, open is 0): true peeks
		// it to -300, false returns it to -320.
		if (obj.anchoredPosition.x < -300){
			if(n){
				obj.anchoredPosition = new Vector2(-300,0);
			}else{
				obj.anchoredPosition = new Vector2(-320,0);
			}
		}
	}
	//キャラパネル開閉
	public void onOpneCharPanel(bool n){
		if(n){
			if(!charPanelOpne){
				iTween.MoveTo(charPanel, new Vector2(0,0),0.5f);
				charPanelOpne = true;
			}
		}else{
			if(charPanelOpne){
				iTween.MoveTo(charPanel, new Vector2(-320,0),0.5f);
				charPanelOpne = false;
			}
		}
	}
	//キャラ情報開閉
	public void onOpneStatusPanel(int n){
		// Clicking the selected index again closes the panel; a different index swaps the image,
		// and only tweens open if the panel was closed.
		if(selectChar == n){
			selectChar = -1;
			statusOpne = false;
			iTween.ScaleTo(statusPanel, new Vector3(0,1,1),0.5f);
		}else{
			selectChar = n;
			statusDraw(selectChar);
			if(!statusOpne){
				statusOpne = true;
				iTween.ScaleTo(statusPanel, new Vector3(1,1,1),0.5f);
			}
		}
	}
	//ステータスの中身
	public void statusDraw(int n){
		var array = new string[]{"cn03_110","cn04_110","cn05_110","cn06_110","cn07_110","cn08_110"};
		GameObject cardImage = GameObject.Find("charImage");
		// n outside 0..5 throws IndexOutOfRangeException; SetNativeSize then resizes the Image to
		// the sprite's pixel size.
		cardImage.GetComponent<Image>().sprite = Resources.Load<Sprite>(array[n]);
		cardImage.GetComponent<Image>().SetNativeSize();
	}

	//アイテムパネル開閉(pre)
	public void onOpneitemPanelPre(bool n){
		var obj = itemPanel.GetComponent<RectTransform>();
		// Mirrors the character panel on the right: closed is 1280, open is 1020, peek is 1260.
		if (obj.anchoredPosition.x > 1020){
			if(n){
				obj.anchoredPosition = new Vector2(1260,0);
			}else{
				obj.anchoredPosition = new Vector2(1280,0);
			}
		}
	}
	//アイテムパネル開閉
	public void onOpneitemPanel(bool n){
		if(n){
			if(!itemPanelOpne){
				iTween.MoveTo(itemPanel, new Vector2(1020,0),0.5f);
				itemPanelOpne = true;
			}
		}else{
			if(itemPanelOpne){
				iTween.MoveTo(itemPanel, new Vector2(1280,0),0.5f);
				itemPanelOpne = false;
			}
		}
	}
}
