/*
 * Base for screen parts that bind their child objects by path. A subclass overrides
 * SetControlComponents to fill its fields through the Check helpers, and each helper searches or
 * loads only when the field is still null, so a reference set in the inspector is kept.
 * ResetControlComponents is where a subclass nulls its fields and binds again. The sound and menu
 * managers are found in the scene once and cached, the show and hide helpers move the isShow flag,
 * and an anchored position can be stored and put back.
 */
using UnityEngine;
using UnityEngine.Audio;
using CoreSystem;

/// <summary>
/// 画面部品の基底クラス
/// 子オブジェクトの部品をパスで結び付け、表示状態と位置を持つ
/// </summary>
public class ComponentsControlBase : MonoBehaviour
{
	protected bool m_isShow = false;
	private Vector2 m_storPosition;
	private SoundManager5 m_soundManager;
	private SceneMemuManager m_sceneMemuManager;

	public bool isShow {
		get { return m_isShow; }
		set { m_isShow = value; }
	}

	public CanvasGroup canvasGroup {
		// GetComponent runs on every access and gives null when the object has no CanvasGroup.
		get { return GetComponent<CanvasGroup>(); }
	}

	public RectTransform rectTransform {
		get { return GetComponent<RectTransform>(); }
	}

	public SoundManager5 soundManager {
		get {
			// This uses Unity's null check, so a destroyed manager counts as null and is searched
			// for again.
			if (m_soundManager == null) {
				m_soundManager = FindObjectOfType<SoundManager5>();
			}
			return m_soundManager;
		}
	}

	public SceneMemuManager sceneMemuManager {
		get {
			if (m_sceneMemuManager == null) {
				m_sceneMemuManager = FindObjectOfType<SceneMemuManager>();
			}
			return m_sceneMemuManager;
		}
	}

	// フィールド初期化
	public virtual void ResetControlComponents() {
	}

	// フィールド設定
	public virtual void SetControlComponents() {
	}

	// 子オブジェクトの部品（GameObject ならそのもの）
	protected T CheckComponents<T>(T target, string path) where T : Object {
		if (target == null) {
			Transform tr = transform.Find(path);
			if (tr != null) {
				// A GameObject is not a component, so that case returns the child object itself.
				// Transform.Find also accepts slash-separated paths to deeper descendants.
				target = typeof(T) == typeof(GameObject) ? tr.gameObject as T : tr.GetComponent<T>();
			}
		}
		return target;
	}

	// 子オブジェクト
	protected GameObject CheckGameObjects(GameObject target, string path) {
		return CheckComponents<GameObject>(target, path);
	}

	// シーン内のオブジェクトの部品
	protected T CheckHierarchy<T>(T target, string name) where T : Component {
		if (target == null) {
			GameObject obj = GameObject.Find(name);
			if (obj != null) {
				target = obj.GetComponent<T>();
			}
		}
		return target;
	}

	// プレハブ
	protected GameObject CheckAttachPrefab(GameObject target, string name) {
		if (target == null) {
			target = Resources.Load<GameObject>(name);
		}
		return target;
	}

	// 画像
	protected Sprite CheckAttachSprite(Sprite target, string name) {
		if (target == null) {
			target = Resources.Load<Sprite>(name);
		}
		return target;
	}

	// ミキサー
	protected AudioMixer CheckAttachAudio(AudioMixer target, string name) {
		if (target == null) {
			target = Resources.Load<AudioMixer>(name);
		}
		return target;
	}

	/// <summary>
	/// isShow turns true when showing starts but false only when hiding ends, so it still reads
	/// true while a hide is running.
	/// </summary>
	protected void ShowInit() {
		m_isShow = true;
	}

	protected void ShowEndInit() {
	}

	protected void HideInit() {
	}

	protected void HideEndInit() {
		m_isShow = false;
	}

	// 位置の保存と復元
	protected void StorPosition() {
		// Call this before RestorPosition, or the restore puts back a zero position.
		m_storPosition = rectTransform.anchoredPosition;
	}

	protected void RestorPosition() {
		rectTransform.anchoredPosition = m_storPosition;
	}
}
