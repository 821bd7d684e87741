/*
 * Side menu that slides a panel in and out with DOTween and shows the save title, gold and item
 * counts read from the gameDatas singleton. Scene loads go through OnLoadLevel, which moves the
 * static currentScene into LastScene so the previous name survives the scene change. The canvas
 * has pixelPerfect turned off while a slide tween runs and back on in ShowEnd or HideEnd, and
 * isShow changes only when a tween finishes.
 */
using UnityEngine;

using CoreSystem;
using DG.Tweening;

using UnityEngine.UI;
public class SideMenuControl : ComponentsControlBase, IDrawUpdateHandler {
	
	/// <summary>
	/// Static so the value outlives the scene load that OnLoadLevel triggers.
	/// </summary>
	public static string currentScene;
	public static string LastScene;
	
	[SerializeField]
	private RectTransform m_menuPanel;

	public Text SaveTitle;
	public valueControl Levels;
	public valueControl Gold;
	public valueControl Items;

	public SideMenuControl() {
	}

	public override void ResetControlComponents() {

		m_menuPanel = null;

		SaveTitle = null;
		Levels = null;
		Gold = null;
		Items = null;

		SetControlComponents();
	}
	


	public override void SetControlComponents() {
		m_menuPanel = CheckComponents<RectTransform>(m_menuPanel, "leftMenu_Panel");
		SaveTitle = CheckComponents<Text>(SaveTitle, "leftMenu_Panel/SaveTitle");
		Levels = CheckComponents<valueControl>(Levels, "leftMenu_Panel/Levels");
		Gold = CheckComponents<valueControl>(Gold, "leftMenu_Panel/Gold");
		Items = CheckComponents<valueControl>(Items, "leftMenu_Panel/ItemCount");
	}


	
	// Use this for initialization
	void Start () {
		updateStatus ();
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	
	public void OnLoadLevel(string nm){
		LastScene = currentScene;
		currentScene = nm;
		
		Application.LoadLevel(currentScene);
	}
	
	
	/// <summary>
	/// Reloads the current scene only when given false; true does nothing.
	/// </summary>
	public void OnLoadLevelCallbak(bool nm){
		if (nm == false){
			
			Application.LoadLevel(currentScene);
		}
	}

	public void updateStatus(){

		userDataSet dt = gameDatas.Instance.userData;

		SaveTitle.text = gameDatas.Instance.rootManagerSave.SaveName + gameDatas.Instance.rootManagerSave.SaveSubName;
		// Levels is always set to 1, not read from the save data.
		Levels.Set (1);
		Gold.Set (dt.GameData.gold);
		// Items shows the owned item count together with dt.GameData.item.
		Items.Set (dt.userItem.Count,dt.GameData.item);
	}

	public void OnDrawUpdate ()
	{
		updateStatus ();
	}


	
	// 表示・非表示
	public void Show() {
		base.GetComponent<Canvas>().pixelPerfect = false;
		
		m_menuPanel.anchoredPosition = new Vector2 (-180, 0);
		
		m_menuPanel.DOAnchorPos (new Vector2 (0,0), 0.5F).SetEase(Ease.OutCubic)
			.OnComplete (ShowEnd);
	}
	
	public void ShowEnd() {
		base.GetComponent<Canvas>().pixelPerfect = true;
		
		isShow = true;
	}
	
	public void Hide() {
		
		
		DOTween.defaultEaseType = Ease.OutCubic;
		
		base.GetComponent<Canvas>().pixelPerfect = false;
		m_menuPanel.anchoredPosition = new Vector2 (0, 0);
		m_menuPanel.DOAnchorPos (new Vector2 (-180,0), 0.3F).SetEase(Ease.InCubic)
			.OnComplete (HideEnd);
	}
	
	
	public void HideEnd() {
		m_menuPanel.anchoredPosition = new Vector2 (-180, 0);
		base.GetComponent<Canvas>().pixelPerfect = true;
		
		isShow = false;

	}

}
