/*
 * Fills one slot button of the save and load screen. DataDraw shows a stored save's number, name,
 * level, gold, play time, date and snapshot. DataDrawInit clears the texts and hides the new mark
 * and the delete button for an empty slot.
 */
using UnityEngine;
using UnityEngine.UI;
using CoreSystem;

/// <summary>
/// セーブロード画面のスロットボタン1つ分
/// </summary>
public class saveloadButtonControl : MonoBehaviour {
	public coreButtonExpander DeleteButton;		//削除ボタン
	[SerializeField] private Text m_numberText = null;		//スロット番号
	[SerializeField] private Text m_nameText = null;		//セーブ名
	[SerializeField] private Text m_levelText = null;		//レベル
	[SerializeField] private Text m_goldText = null;		//所持金
	[SerializeField] private Text m_playTimeText = null;	//プレイ時間
	[SerializeField] private Text m_dateText = null;		//保存日時
	[SerializeField] private Image m_snapImage = null;		//画面写真
	[SerializeField] private GameObject m_newMark = null;	//最新のセーブ

	//データのあるスロット
	public void DataDraw(int n, gameDatas.SaveLoadAttach d, bool nw){
		// playTime is read as TimeSpan ticks.
		var t = new System.TimeSpan(d.datas.playTime);
		m_numberText.text = string.Format("No.{0:000}", n);
		m_nameText.text = d.datas.name;
		m_levelText.text = "Lv " + d.datas.memberLevel[0];
		m_goldText.text = d.datas.valueText[3] + " G";
		// Shows total hours, not wrapped at a day: 25 hours, 1 minute and 1 second show as
		// 25:01:01.
		m_playTimeText.text = string.Format("{0}:{1:00}:{2:00}", (int)t.TotalHours, t.Minutes, t.Seconds);
		m_dateText.text = d.datas.saveTime;
		binaryLoad.DestroyImage(m_snapImage);
		m_snapImage.sprite = null;
		if(d.image != null){
			var tex = new Texture2D(160, 90);
			tex.LoadImage(d.image);
			m_snapImage.sprite = Sprite.Create(tex, new Rect(0, 0, 160, 90), Vector2.zero);
		}
		m_newMark.SetActive(nw);
		// Only slots with data show the delete button.
		DeleteButton.gameObject.SetActive(true);
	}
	//空のスロット
	public void DataDrawInit(int n){
		m_numberText.text = string.Format("No.{0:000}", n);
		m_nameText.text = "NO DATA";
		m_levelText.text = string.Empty;
		m_goldText.text = string.Empty;
		m_playTimeText.text = string.Empty;
		m_dateText.text = string.Empty;
		binaryLoad.DestroyImage(m_snapImage);
		m_snapImage.sprite = null;
		m_newMark.SetActive(false);
		DeleteButton.gameObject.SetActive(false);
	}
}
