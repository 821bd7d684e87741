using UnityEngine;

public class itemControl : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	// アイテム確認枠の表示・非表示
	public void onOpneItemPanel()
	{

		GameObject obj = GameObject.Find ("itemPanel");

		RectTransform itempanel_RectTransf = obj.GetComponent<RectTransform>();

		// アイテム枠の開閉
		if (itempanel_RectTransf.anchoredPosition.x == 1020.0F) {
			itempanel_RectTransf.anchoredPosition = new Vector2(1260.0f, 0.0f);
		} else {
			itempanel_RectTransf.anchoredPosition = new Vector2(1020.0f, 0.0f);
		}


	}
}
