/*
 * Ties together the bag, storage and loot panels. Awake resolves the three panel references. Show
 * opens the bag and, for mode 4, the loot panel. Hide closes the bag and whichever of the other
 * two is open.
 */
using UnityEngine;
using System.Linq;

// 所持品パネル（バッグ・倉庫・戦利品）のまとめ
public class inventoryControl : ComponentsControlBase {

	public ItemPanelHandler ItemPanel;
	public ItembakPanelHandler ItembakPanel;
	public ItemTempPanelHandler ItemTempPanel;

	private bool m_enableItemExchange = false;
	// バッグから装備への交換を許可するか
	public bool enableItemExchange {
		get { return m_enableItemExchange; }
		set {
			m_enableItemExchange = value;
			ItemPanel.enableItemExchange = m_enableItemExchange;
		}
	}

	public override void SetControlComponents() {
		ItemPanel = CheckComponents<ItemPanelHandler>(ItemPanel, "ItemPanel");
		ItembakPanel = CheckComponents<ItembakPanelHandler>(ItembakPanel, "ItembakPanel");
		ItemTempPanel = CheckComponents<ItemTempPanelHandler>(ItemTempPanel, "ItemTempPanel");
	}

	void Awake () {
		SetControlComponents();
	}

	// バッグで使っている枠の数
	public static int itemMaxCount() {
		// Counts item entries with count[1] above 0, the count itemCView shows for the bag;
		// entries with none in the bag are not counted.
		return gameDatas.Instance.userData.userItem.Count(x => x.count[1] > 0);
	}

	// 0:倉庫を使える 1:使えない
	public void SetMode(int n) {
		// Any value other than 0 blocks moving items to storage.
		ItemPanel.enableItemToBox = (n == 0);
	}

	// 4:戦利品も表示
	public void Show(int n) {
		m_isShow = true;
		ItemPanel.Show();
		if (n == 4) {
			ItemTempPanel.Show();
		}
	}

	public void Hide() {
		m_isShow = false;
		ItemPanel.Hide();
		if (ItembakPanel.isShow) {
			ItembakPanel.Hide();
		}
		if (ItemTempPanel.isShow) {
			ItemTempPanel.Hide();
		}
	}
}
