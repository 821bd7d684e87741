/*
 * Popup that asks for a count of a stackable item. Show must run first; it stores the data and
 * callback, displays the count and activates the popup. OnDecide hides it and passes the same data
 * object to the callback.
 */
using UnityEngine;
using UnityEngine.Events;
using CoreSystem;

// 重ねられるアイテムの個数を聞く
public class itemCountControl : MonoBehaviour {

	public class itemCountData {
		public int count;
		public object objects;

		public itemCountData ( int c, object o ){
			count = c;
			objects = o;
		}
	}

	public valueControl TextCount;

	itemCountData m_data;
	UnityAction<itemCountData> m_callback;

	public void Show ( itemCountData data, UnityAction<itemCountData> callback ){
		m_data = data;
		m_callback = callback;
		TextCount.Set(m_data.count);
		gameObject.SetActive (true);
	}

	// 個数の増減ボタン
	public void AddCount ( int n ){
		// The count is clamped to 1 to 999. For example, 998 plus 5 gives 999, and 3 minus 10
		// gives 1.
		m_data.count += n;
		if (m_data.count < 1) {
			m_data.count = 1;
		}
		if (m_data.count > 999) {
			m_data.count = 999;
		}
		TextCount.Set(m_data.count);
	}

	// 決定ボタン
	public void OnDecide (){
		gameObject.SetActive (false);
		m_callback.Invoke (m_data);
	}
}
