/*
 * Drives the party member strip: six front slots and a row of back (reserve) slots, each built
 * from one prefab, plus the selector overlays used to pick item or skill targets. Start builds the
 * slots and wires their drag, click and right-click callbacks back into this component. Each
 * slot's DragData holds its party index, front 0–5 and back 6 and up, which the drop and click
 * handlers use to edit gameDatas' PlayerPartyData. Switching between the status view (viewMode 0)
 * and the exchange view (viewMode 1) runs in three steps: onModeChange tweens the panels out,
 * showModeChange rebuilds them and tweens them in, and showModeChangeEnd unlocks the event system.
 * SetStatusMode and SetSelectableMode set the permission flags and the active selector that the
 * other handlers read.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

using LitJson;
using CoreSystem;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using DG.Tweening;

// 操作キャラ設定とキャラステータス表示
public class memberStatusControl : memberStatusViewControl, IDrawUpdateHandler,  // ドローUpdateハンドラ
    IPointerClickHandler // クリックイベント
{
	/// <summary>
	/// Selection event raised with the chosen target's name and an optional payload;
	/// SetSelectedSetup keeps at most one listener on it at a time.
	/// </summary>
	[Serializable]
	public class unitSelectCallback : UnityEvent<string, object> { }

	public midStatusControl StatusPanel;
	public SkillEditControl SkillEditPanel;
	public EnchantControl EnchantPanel;
	public inventoryControl inventoryPanel;

	public GameObject memberPanel;

	/// <summary>
	/// When true, updateDrugStatus makes occupied slots draggable, so members can be reordered or
	/// swapped.
	/// </summary>
	public bool enableExchange = false;
	/// <summary>
	/// Tracks whether the exchange view is on; onExchengeMode flips it, and right-click in viewMode
	/// 1 clears it.
	/// </summary>
	public bool isExchange = false;
	/// <summary>
	/// 0 is the status view and 1 is the exchange (drag) view. onModeChange sets it before its exit
	/// tween, so showModeChange plays the entrance for the new mode.
	/// </summary>
	public int	viewMode = 0;
	public int	statusMode = 0;
	public bool	enableItemUsedMode = false;			// 使用するのアイテム独自の機能（装備など）
	/// <summary>
	/// 0–5 pick which selector overlay is active; GetSelectableObjects reads the same codes.
	/// </summary>
	public int	selectableMode = 0;					// どこを選択可能にする
	/// <summary>
	/// Decides which handler forwards a selection: OnSelectedClickUnits when true, OnSelectedUnits
	/// when false.
	/// </summary>
	public bool	selectableClickMode = false;		// 選択のクリック

	public int inventoryPanelSetMode = 0;

	public GameObject  g_Allunit;
	public GameObject  g_selectFrontBack;
	public GameObject g_selectUnits;
	public GameObject  g_AllEnemy;
	public GameObject g_selectEnemy;

	public unitSelectCallback callbackSelected;			//  何かが選択された時に呼び出すもの

	private bool m_enableStatusView = true;                 // 操作キャラの状態可視
    public bool enableRightclick = true;
    public bool exchangeMember = true;

    /// <summary>
    /// Also turns raycast blocking on memberPanel's CanvasGroup on or off, so with false the panels
    /// stop catching pointer events. memberPanel must have a CanvasGroup.
    /// </summary>
    public bool enableStatusView
    {
        get { return m_enableStatusView; }
        set
        {
            m_enableStatusView = value;
            memberPanel.GetComponent<CanvasGroup>().blocksRaycasts = m_enableStatusView;
        }
    }


    /// <summary>
    /// Reads and writes the interactable state of the status panel's skill button, so StatusPanel
    /// must be set before it is used.
    /// </summary>
    public bool enableSkillEdit {
		get { return StatusPanel.sklButton.interactable; }
		set { StatusPanel.sklButton.interactable = value; }
	}

	/// <summary>
	/// Enemy targets for the enemy selectors and OnSelectReset. The three reset calls index slots
	/// 0–2, and SetSelectedSetup replaces the whole array.
	/// </summary>
	public GameObject[] g_callbackEnemy = new GameObject[3];
	/// <summary>
	/// Holds the character data id taken from the party member list, not a slot index; -1 means
	/// nothing is selected.
	/// </summary>
	public int selectId = -1; // 表示中のキャラのID
	/// <summary>
	/// When not -1, Start applies this status mode and runs the entrance transition for the current
	/// viewMode.
	/// </summary>
	public int startShow = -1;

	// --------------------------------
	// リセットコントロールコンポーネント
	// --------------------------------
	public override void ResetControlComponents()
	{
		// Clears the cached references so that SetControlComponents looks them up again.
		// SkillEditPanel, EnchantPanel and g_AllEnemy are not cleared, so they go in with their
		// current values.
		m_prefabs = null;
		StatusPanel = null;

		memberPanel = null;
		m_memberStatusUp_Panel = null;

		inventoryPanel = null;

		g_Allunit = null;
		g_selectFrontBack = null;
		g_selectUnits = null;
		g_selectEnemy = null;

		SetControlComponents();
	}

	// --------------------------------
	// コントロールコンポーネント設定
	// --------------------------------
	public override void SetControlComponents()
	{
		// The slot prefab and the back-row container are looked up by name; Start instantiates
		// slots from m_prefabs and parents the back ones to memberStatusUp_Panel.
		m_prefabs = CheckAttachPrefab(m_prefabs, "unitBlockPrefab");
		m_memberStatusUp_Panel = CheckGameObjects(m_memberStatusUp_Panel, "memberPanel/memberStatusUp_Panel");

		memberPanel = CheckGameObjects(memberPanel, "memberPanel");

		// The five selector overlays share one parent, selectObject; SetSelectableMode keeps at
		// most one of them active.
		g_Allunit = CheckGameObjects(g_Allunit, "selectObject/allunit");
		g_selectFrontBack = CheckGameObjects(g_selectFrontBack, "selectObject/selectFrontBack");
		g_selectUnits = CheckGameObjects(g_selectUnits, "selectObject/selectUnits");
		g_AllEnemy =  CheckGameObjects(g_AllEnemy, "selectObject/allenemy");
		g_selectEnemy = CheckGameObjects(g_selectEnemy, "selectObject/selectEnemy");

		StatusPanel = this.CheckComponents<midStatusControl>(StatusPanel, "unitStatusPanelPrefab");
		SkillEditPanel = this.CheckComponents<SkillEditControl>(SkillEditPanel, "SkillEditPanel");
		EnchantPanel = this.CheckComponents<EnchantControl>(EnchantPanel, "EnchantPanel");
		inventoryPanel = this.CheckComponents<inventoryControl>(inventoryPanel, "inventoryPanelPrefab");
	}

    // Use this for initialization
    void Awake () {

	}

	void Start () {

		// References have to be resolved first, because the slot loops below use m_prefabs and
		// memberPanel.
		SetControlComponents();

		// 制御プレイヤー設定のプレイヤーの生成
		CoreSystem.coreDrugExpander.DrugPlane = "DrugPanel";

		// Builds the six front slots, spaced 210 apart from x = 115 (115, 325, … 1165), each
		// tagged with its party index 0–5.
		for(int i = 0; i < 6 ; ++i) {
			m_panels[i] = (GameObject)Instantiate(m_prefabs);      // Canvasの子にする
            m_panels[i].transform.SetParent(memberPanel.transform);
			m_panels[i].transform.localScale = Vector3.one;

			m_panels[i].name = "front"+i;
			m_panels[i].GetComponent<coreDrugExpander>().DragData = i;		// ドラッグ用のデータを保存しておく、現在は番号
			m_panels[i].GetComponent<unitBlockControl>().anchoredPosition = new Vector2(115+210*i, 0);
			m_panels[i].GetComponent<unitBlockControl>().enableEvent = true;

			coreDrugExpander ctrl = m_panels[i].GetComponent<coreDrugExpander>();
			// Dragging starts off; SetViewMode and updateDrugStatus turn it on later for the
			// exchange view.
			ctrl.enableDrag = false;
			ctrl.enableEnter = false;
			ctrl.enableExit = false;
			ctrl.enableClick = true;
			ctrl.dragLockType = coreDrugExpander.LockType.horizontal;
			// Runs after anchoredPosition is set, so the snap position matches the slot's place in
			// the row.
			ctrl.SetSnapPos();
			// コールバックの設定
			ctrl.SetEndDrag(OnEndDragEvent);
			ctrl.SetDrag(OnDragEvent);
			ctrl.SetBeginDrag(OnBeginDragEvent);
			ctrl.SetClick(OnPointerClickEvent);
			ctrl.SetRightClick(OnPointerClick);

			m_panels[i].GetComponent<unitBlockControl>().allReset();
		}

		// 制御プレイヤー設定のプレイヤーの生成
		for(int i = 0; i < m_spanels.Length; ++i) {
			m_spanels[i] = (GameObject)Instantiate(m_prefabs);      // Canvasの子にする
            m_spanels[i].transform.SetParent(gameObject.transform.FindChild("memberPanel/memberStatusUp_Panel"));
			m_spanels[i].transform.localScale = Vector3.one;

			m_spanels[i].name = "back"+i;
			m_spanels[i].GetComponent<coreDrugExpander>().DragData = i+6;		// ドラッグ用のデータを保存しておく、現在は番号
			m_spanels[i].GetComponent<unitBlockControl>().enableEvent = true;

			coreDrugExpander ctrl = m_spanels[i].GetComponent<coreDrugExpander>();
			ctrl.enableDrag = false;
			ctrl.enableEnter = false;
			ctrl.enableExit = false;
			ctrl.enableClick = true;
			// Back slots do not return to their original position after a drag; updateDrugStatus
			// lays them out again once the drag ends.
			ctrl.retrunPos = false;
			// コールバックの設定
			ctrl.SetEndDrag(OnEndDragEvent);
			ctrl.SetDrag(OnDragEvent);
			ctrl.SetBeginDrag(OnBeginDragEvent);
			ctrl.SetClick(OnPointerClickEvent);
			ctrl.SetRightClick(OnPointerClick);

			m_spanels[i].GetComponent<unitBlockControl>().allReset();
		}

		if(startShow != -1) {
			SetStatusMode(startShow);
			showModeChange();
		}

	}

	void Update () {

	}

    // ドローUpdate
    public void OnDrawUpdate()
    {
    }

	/// <summary>
	/// Maps a screen context to permissions. 0 and 1 allow everything and differ only in the
	/// inventory mode; 2 blocks skill edit and item exchange; 3 also blocks member exchange; 4 and
	/// 9 block all of it, including status clicks. Codes not listed change only statusMode.
	/// </summary>
	public void SetStatusMode(int n)
	{
		statusMode = n;
		switch(statusMode) {
            case 0:
			    enableStatusView = true;
			    enableExchange = true;
			    enableSkillEdit = true;
			    StatusPanel.enableItemExchange = true;
			    inventoryPanel.enableItemExchange = true;
			    inventoryPanelSetMode = 0;
			    break;

            case 1:
			    enableStatusView = true;
			    enableExchange = true;
			    enableSkillEdit = true;
			    StatusPanel.enableItemExchange = true;
			    inventoryPanel.enableItemExchange = true;
			    inventoryPanelSetMode = 1;
			    break;

		    case 2: // ターン内に動くので戦闘中みたいになりますが・・
			    enableStatusView = true;
			    enableExchange = true;
			    enableSkillEdit = false;
			    StatusPanel.enableItemExchange = false;
			    inventoryPanel.enableItemExchange = false;
			    inventoryPanelSetMode = 1;
			    break;

			case 3: // 操作キャラ制御中
			    enableStatusView = true;
			    enableExchange = false;
			    enableSkillEdit = false;
			    StatusPanel.enableItemExchange = false;
			    inventoryPanel.enableItemExchange = false;
			    inventoryPanelSetMode = 1;
			    break;

		    case 4: // 制御プレイヤー設定
			    enableStatusView = false;
			    enableExchange = false;
			    enableSkillEdit = false;
			    StatusPanel.enableItemExchange = false;
			    inventoryPanel.enableItemExchange = false;
			    inventoryPanelSetMode = 0;
			    break;

			case 9: // 表示だけ
			    enableStatusView = false;
			    enableExchange = false;
			    enableSkillEdit = false;
			    StatusPanel.enableItemExchange = false;
			    inventoryPanel.enableItemExchange = false;
			    inventoryPanelSetMode = 0;
			    break;
		}

		// Applies the inventory mode picked above and then clears any selector, so every mode
		// change starts with no target overlay.
		inventoryPanel.SetMode(inventoryPanelSetMode);
		SetSelectableMode(0);
	}

    /// <summary>
    /// Cases 1–3 open the inventory in modes 2–4. Cases 10–15 map to selector modes 0–5 with click
    /// selection on; for example, 14 (single enemy) becomes SetSelectableMode(4), which shows
    /// g_AllEnemy. Case 0 and codes not listed change nothing.
    /// </summary>
    public void SetSelectbleShow(int n)
	{
		switch(n) {
		    case 0:
			    break;
      		case 1: // アイテム使用( 余りでも部院は一つにした方が良さう) ステータス、対象を選ぶ、
			    selectableClickMode = false;
			    inventoryPanel.Show(2);
			    enableItemUsedMode = true;
			    break;
			case 2: // アイテム使用対象 ステータス有り
			    selectableClickMode = true;
			    inventoryPanel.Show(3);
			    SetSelectableMode(2);
			    break;
			case 3: // アイテム使用なし（表示のみ）
			    selectableClickMode = false;
			    inventoryPanel.Show(4);
			    break;
			case 10:		// 自身
			    SetSelectableMode(0);
			    selectableClickMode = true;
			    break;
			case 11: 	// 味方単体
			    SetSelectableMode(1);
			    selectableClickMode = true;
			    break;
			case 12: 	// 味方前後
			    SetSelectableMode(2);
			    selectableClickMode = true;
			    break;
			case 13:	// 味方全体
			    SetSelectableMode(3);
			    selectableClickMode = true;
			    break;
			case 14:	// 敵単体
			    SetSelectableMode(4);
			    selectableClickMode = true;
			    break;
			case 15:	// 敵前後
			    SetSelectableMode(5);
			    selectableClickMode = true;
			    break;
		}
	}

    /// <summary>
    /// Sends pointer-exit to all six front slots and the three enemy targets to clear their
    /// highlights; SetSelectableMode calls this before each switch.
    /// </summary>
    public void OnSelectReset()
    {
		ExecuteEvents.Execute<IPointerExitHandler>(m_panels[0], new PointerEventData(EventSystem.current), ExecuteEvents.pointerExitHandler);
		ExecuteEvents.Execute<IPointerExitHandler>(m_panels[1], new PointerEventData(EventSystem.current), ExecuteEvents.pointerExitHandler);
		ExecuteEvents.Execute<IPointerExitHandler>(m_panels[2], new PointerEventData(EventSystem.current), ExecuteEvents.pointerExitHandler);
		ExecuteEvents.Execute<IPointerExitHandler>(m_panels[3], new PointerEventData(EventSystem.current), ExecuteEvents.pointerExitHandler);
		ExecuteEvents.Execute<IPointerExitHandler>(m_panels[4], new PointerEventData(EventSystem.current), ExecuteEvents.pointerExitHandler);
		ExecuteEvents.Execute<IPointerExitHandler>(m_panels[5], new PointerEventData(EventSystem.current), ExecuteEvents.pointerExitHandler);

		ExecuteEvents.Execute<IPointerExitHandler>(g_callbackEnemy[0], new PointerEventData(EventSystem.current), ExecuteEvents.pointerExitHandler);
		ExecuteEvents.Execute<IPointerExitHandler>(g_callbackEnemy[1], new PointerEventData(EventSystem.current), ExecuteEvents.pointerExitHandler);
		ExecuteEvents.Execute<IPointerExitHandler>(g_callbackEnemy[2], new PointerEventData(EventSystem.current), ExecuteEvents.pointerExitHandler);
    }

    /// <summary>
    /// Simulates pointer-enter on all six front slots so they show as highlighted together.
    /// </summary>
    public void OnSelectAll()
    {
		ExecuteEvents.Execute<IPointerEnterHandler>(m_panels[0], new PointerEventData(EventSystem.current), ExecuteEvents.pointerEnterHandler);
		ExecuteEvents.Execute<IPointerEnterHandler>(m_panels[1], new PointerEventData(EventSystem.current), ExecuteEvents.pointerEnterHandler);
		ExecuteEvents.Execute<IPointerEnterHandler>(m_panels[2], new PointerEventData(EventSystem.current), ExecuteEvents.pointerEnterHandler);
		ExecuteEvents.Execute<IPointerEnterHandler>(m_panels[3], new PointerEventData(EventSystem.current), ExecuteEvents.pointerEnterHandler);
		ExecuteEvents.Execute<IPointerEnterHandler>(m_panels[4], new PointerEventData(EventSystem.current), ExecuteEvents.pointerEnterHandler);
		ExecuteEvents.Execute<IPointerEnterHandler>(m_panels[5], new PointerEventData(EventSystem.current), ExecuteEvents.pointerEnterHandler);
    }
    /// <summary>
    /// 0 highlights front slots 0–2 and 1 highlights slots 3–5; other values do nothing.
    /// </summary>
    public void OnSelectFrontBack(int n)
    {
		switch(n) {
		    case 0:
		        ExecuteEvents.Execute<IPointerEnterHandler>(m_panels[0], new PointerEventData(EventSystem.current), ExecuteEvents.pointerEnterHandler);
		        ExecuteEvents.Execute<IPointerEnterHandler>(m_panels[1], new PointerEventData(EventSystem.current), ExecuteEvents.pointerEnterHandler);
		        ExecuteEvents.Execute<IPointerEnterHandler>(m_panels[2], new PointerEventData(EventSystem.current), ExecuteEvents.pointerEnterHandler);
		        break;
		    case 1:
		        ExecuteEvents.Execute<IPointerEnterHandler>(m_panels[3], new PointerEventData(EventSystem.current), ExecuteEvents.pointerEnterHandler);
		        ExecuteEvents.Execute<IPointerEnterHandler>(m_panels[4], new PointerEventData(EventSystem.current), ExecuteEvents.pointerEnterHandler);
		        ExecuteEvents.Execute<IPointerEnterHandler>(m_panels[5], new PointerEventData(EventSystem.current), ExecuteEvents.pointerEnterHandler);
		        break;
		}
    }
    /// <summary>
    /// n is a front slot index, 0–5.
    /// </summary>
    public void OnSelectUnits(int n)
    {
		ExecuteEvents.Execute<IPointerEnterHandler>(m_panels[n], new PointerEventData(EventSystem.current), ExecuteEvents.pointerEnterHandler);
    }
    public void OnSelectEnemyAll()
    {
		ExecuteEvents.Execute<IPointerEnterHandler>(g_callbackEnemy[0], new PointerEventData(EventSystem.current), ExecuteEvents.pointerEnterHandler);
		ExecuteEvents.Execute<IPointerEnterHandler>(g_callbackEnemy[1], new PointerEventData(EventSystem.current), ExecuteEvents.pointerEnterHandler);
		ExecuteEvents.Execute<IPointerEnterHandler>(g_callbackEnemy[2], new PointerEventData(EventSystem.current), ExecuteEvents.pointerEnterHandler);
    }

    public void OnSelectEnemyUnits(int n)
    {
		ExecuteEvents.Execute<IPointerEnterHandler>(g_callbackEnemy[n], new PointerEventData(EventSystem.current), ExecuteEvents.pointerEnterHandler);
    }

    /// <summary>
    /// Drops any earlier listener before adding c, so only the newest caller gets the selection,
    /// and takes o as the enemy target array.
    /// </summary>
    public void SetSelectedSetup(UnityAction<string, object> c, GameObject[] o)
    {
		callbackSelected.RemoveAllListeners();
		callbackSelected.AddListener(c);
		g_callbackEnemy = o;
    }

    /// <summary>
    /// Handles selection when click mode is off. It forwards the selection, closes the inventory
    /// and clears the selector; with click mode on, OnSelectedClickUnits handles it instead.
    /// </summary>
    public void OnSelectedUnits(string s, object o)			// 自体はそんなに処理無さそう
    {
		if(!selectableClickMode) {
		    callbackSelected.Invoke(s, o);
		    inventoryPanel.Hide();
		    SetSelectableMode(0);
		}

    }
    /// <summary>
    /// Handles selection when click mode is on and reports the clicked object's name with no
    /// payload.
    /// </summary>
    public void OnSelectedClickUnits(coreButtonEventData ev)			// 自体はそんなに処理無さそう
    {
		if(selectableClickMode) {
		    callbackSelected.Invoke(ev.selectTarget.name, null);
		    inventoryPanel.Hide();
		    SetSelectableMode(0);
		}
    }

    /// <summary>
    /// Passes the call on to the inventory's temporary item panel and then closes the inventory.
    /// </summary>
    public void OnAllDelet()			// 自体はそんなに処理無さそう
    {
		inventoryPanel.ItemTempPanel.OnAllDelet();
		inventoryPanel.Hide();
    }

    public void OnAllMove()			// 自体はそんなに処理無さそう
    {
		inventoryPanel.ItemTempPanel.OnAllMove();
		inventoryPanel.Hide();
    }

	/// <summary>
	/// Returns the selectable targets for the current selector mode. Modes 1 and 4 return the
	/// overlay itself; modes 2, 3 and 5 return its named children (two, six and three of them).
	/// Mode 0 returns an empty list.
	/// </summary>
	public List<GameObject> GetSelectableObjects()
	{
		List<GameObject> l = new List<GameObject>();
		l.Clear();
		switch(selectableMode) {
		    case 0:
		        break;
		    case 1:
		        l.Add(g_Allunit);
		        break;
		    case 2:
		        l.Add(g_selectFrontBack.transform.Find("frontunit").gameObject);
		        l.Add(g_selectFrontBack.transform.Find("backunit").gameObject);
		        break;
		    case 3:
		        l.Add(g_selectUnits.transform.Find("unit0").gameObject);
		        l.Add(g_selectUnits.transform.Find("unit1").gameObject);
		        l.Add(g_selectUnits.transform.Find("unit2").gameObject);
		        l.Add(g_selectUnits.transform.Find("unit3").gameObject);
		        l.Add(g_selectUnits.transform.Find("unit4").gameObject);
		        l.Add(g_selectUnits.transform.Find("unit5").gameObject);
		        break;
		    case 4:
		        l.Add(g_AllEnemy);
		        break;
		    case 5:
		        l.Add(g_selectEnemy.transform.Find("enemy0").gameObject);
		        l.Add(g_selectEnemy.transform.Find("enemy1").gameObject);
		        l.Add(g_selectEnemy.transform.Find("enemy2").gameObject);
		        break;
		}
		return l;
	}

    public void SetselectableMode(int n)
    {
    }

    /// <summary>
    /// Clears highlights, then activates the matching overlay (1 all allies, 2 front/back, 3 single
    /// ally, 4 all enemies, 5 single enemy) and hides the rest; 0 hides all five. Other values
    /// still clear the highlights but leave the overlays as they were.
    /// </summary>
    public void SetSelectableMode(int n)
    {
		OnSelectReset();
		selectableMode = n;
		switch(selectableMode) {
		    case 0:
		        g_Allunit.SetActive(false);
		        g_selectFrontBack.SetActive(false);
		        g_selectUnits.SetActive(false);
		        g_AllEnemy.SetActive(false);
		        g_selectEnemy.SetActive(false);
		        break;
		    case 1:
		        g_Allunit.SetActive(true);
		        g_selectFrontBack.SetActive(false);
		        g_selectUnits.SetActive(false);
		        g_AllEnemy.SetActive(false);
		        g_selectEnemy.SetActive(false);
		        break;
		    case 2:
		        g_Allunit.SetActive(false);
		        g_selectFrontBack.SetActive(true);
		        g_selectUnits.SetActive(false);
		        g_AllEnemy.SetActive(false);
		        g_selectEnemy.SetActive(false);
		        break;
		    case 3:
		        g_Allunit.SetActive(false);
		        g_selectFrontBack.SetActive(false);
		        g_selectUnits.SetActive(true);
		        g_AllEnemy.SetActive(false);
		        g_selectEnemy.SetActive(false);
		        break;
		    case 4:
		        g_Allunit.SetActive(false);
		        g_selectFrontBack.SetActive(false);
		        g_selectUnits.SetActive(false);
		        g_AllEnemy.SetActive(true);
		        g_selectEnemy.SetActive(false);
		        break;
		    case 5:
		        g_Allunit.SetActive(false);
		        g_selectFrontBack.SetActive(false);
		        g_selectUnits.SetActive(false);
		        g_AllEnemy.SetActive(false);
		        g_selectEnemy.SetActive(true);
		        break;
		}
    }


	/// <summary>
	/// n is a party slot index and is turned into a character id through the member list; -1 clears
	/// the selection. A slot with no member stores -1 as well.
	/// </summary>
	public void SetSelect(int n)
	{
		if(n == -1) {
		    selectId = -1;
		}
		else {
		    PlayerPartyDataSet pd = gameDatas.Instance.userData.PlayerPartyData;
		    selectId = pd.member[n];
		}
		SetSelectUpdate();
	}

	/// <summary>
	/// Marks each front and back slot whose chardataId equals selectId and unmarks the others. With
	/// selectId -1 it unmarks every slot, and each slot then refreshes its view.
	/// </summary>
	public void SetSelectUpdate()
	{
		unitBlockControl ctrl;
		if(selectId != -1) {
		    for(int i = 0; i < m_panels.Length; i++)
		    {
		        ctrl = m_panels[i].GetComponent<unitBlockControl>();
		        if(ctrl.chardataId == selectId) {
		            ctrl.selectUnits = true;
		        }
		        else {
		            ctrl.selectUnits = false;
		        }
		        ctrl.SetViewMode();
		    }
		    for(int i = 0; i < m_spanels.Length; i++)
		    {
		        ctrl = m_spanels[i].GetComponent<unitBlockControl>();
		        if(ctrl.chardataId == selectId) {
		            ctrl.selectUnits = true;
		        }
		        else {
		            ctrl.selectUnits = false;
		        }
		        ctrl.SetViewMode();
		    }
		}
		else {
		    for(int i = 0; i < m_panels.Length; i++)
		    {
		        ctrl = m_panels[i].GetComponent<unitBlockControl>();
		        ctrl.selectUnits = false;
		        ctrl.SetViewMode();
		    }
		    for(int i = 0; i < m_spanels.Length; i++)
		    {
		        ctrl = m_spanels[i].GetComponent<unitBlockControl>();
		        ctrl.selectUnits = false;
		        ctrl.SetViewMode();
		    }
		}
	}

	/// <summary>
	/// Toggles between the status view and the exchange view through the animated mode change.
	/// </summary>
	public void onExchengeMode()
	{
		if(!isExchange) {
			isExchange = true;
			onModeChange(1);
		} else {
			isExchange = false;
			onModeChange(0);
		}
	}

	/// <summary>
	/// If md is already the current mode, the view is rebuilt without animation. Otherwise the exit
	/// tween for the current mode plays and showModeChange runs when it ends. When the current mode
	/// is neither 0 nor 1, nothing happens and viewMode does not change.
	/// </summary>
	public void onModeChange(int md)
	{
		if(md == viewMode) {
			SetViewMode(viewMode);
			return;
		}
		else {
		    switch(viewMode) {
		        case 0:		// ステの時
			        viewMode = md;		//動きはじめるので
					// Exit from the status view: each front slot is set to y 0 and slides to y
					// -195 over 0.2 s.
					for(int i = 0; i < 6; ++i) {
						RectTransform r = m_panels[i].GetComponent<RectTransform>();
						Vector2 vb = r.anchoredPosition;
						Vector2 va = r.anchoredPosition;
						vb.y = 0;
						r.anchoredPosition = vb;
						va.y = -195;
						// Only the last slot's tween chains the next step, so showModeChange runs
						// once and not six times.
						if(i == 5) {
							ShortcutExtensions46.DOAnchorPos(r, va, 0.2f, false).SetEase(Ease.Linear).OnComplete(showModeChange);
						}
						else {
							ShortcutExtensions46.DOAnchorPos(r, va, 0.2f, false).SetEase(Ease.Linear);
						}
					}
			        break;
			    case 1:		// ドラッグの時
			        viewMode = md;
			        // Exit from the exchange view: the back-row strip shrinks from height 70 to 0
			        // while the front slots slide to y -70 (195 - 125).
			        RectTransform rs = m_memberStatusUp_Panel.GetComponent<RectTransform>();
			        rs.sizeDelta = new Vector2(1280, 70);
			        ShortcutExtensions46.DOSizeDelta(rs, new Vector2(1280, 0), 0.2f, false).SetEase(Ease.Linear);
			        for(int i = 0; i < 6; ++i) {
			            RectTransform r = m_panels[i].GetComponent<RectTransform>();
			            Vector2 vb = r.anchoredPosition;
			            Vector2 va = r.anchoredPosition;
			            vb.y = 0;
			            r.anchoredPosition = vb;
			            va.y = -(195-125);
						if(i == 5) {
							ShortcutExtensions46.DOAnchorPos(r, va, 0.2f, false).SetEase(Ease.Linear).OnComplete(showModeChange);
						}
						else {
							ShortcutExtensions46.DOAnchorPos(r, va, 0.2f, false).SetEase(Ease.Linear);
						}
					}
			        break;
		    }
		}
	}
    // 表示モード後のトランジション処理
    public void showModeChange()
	{
		// Rebuilds the view for the new mode, then slides the front slots up from below to y 0.
		// Each one starts 0.05 s after the one before it, so slot 5 starts at 0.25 s and lands at
		// 0.75 s, which fires showModeChangeEnd.
		switch(viewMode) {
	        case 0:		// ステの時
				SetViewMode(0);
				for(int i = 0; i < 6; ++i) {
				    RectTransform r = m_panels[i].GetComponent<RectTransform>();
				    Vector2 vb = r.anchoredPosition;
				    Vector2 va = r.anchoredPosition;
				    vb.y = -195;
				    r.anchoredPosition = vb;
				    va.y = 0;
						if(i == 5) {
							ShortcutExtensions46.DOAnchorPos(r, va, 0.5f, false).SetDelay(0.05f*i).SetEase(Ease.OutCubic).OnComplete(showModeChangeEnd);
						}
						else {
							ShortcutExtensions46.DOAnchorPos(r, va, 0.5f, false).SetDelay(0.05f*i).SetEase(Ease.OutCubic);
						}
		        }
	        	break;
		    case 1:		// ドラッグの時
		        // In the exchange view the back-row strip also grows from 0 to 70 over 1 s, which
		        // is longer than the 0.75 s it takes the slots to finish, so the unlock comes
		        // while the strip is still growing.
		        SetViewMode(1);
				    RectTransform rs = m_memberStatusUp_Panel.GetComponent<RectTransform>();
				    rs.sizeDelta = new Vector2(1280, 0);
					ShortcutExtensions46.DOSizeDelta(rs, new Vector2(1280, 70),  1, false).SetEase(Ease.OutCubic);
		        for(int i = 0; i < 6; ++i) {
		            RectTransform r = m_panels[i].GetComponent<RectTransform>();
		            Vector2 vb = r.anchoredPosition;
		            Vector2 va = r.anchoredPosition;
		            vb.y = -(125+70);
		            r.anchoredPosition = vb;
		            va.y = 0;
						if(i == 5) {
							ShortcutExtensions46.DOAnchorPos(r, va, 0.5f, false).SetDelay(0.05f*i).SetEase(Ease.OutCubic).OnComplete(showModeChangeEnd);
						}
						else {
							ShortcutExtensions46.DOAnchorPos(r, va, 0.5f, false).SetDelay(0.05f*i).SetEase(Ease.OutCubic);
						}
				}
				break;
		}
	}
	public void showModeChangeEnd()
	{
		// Ends the transition by releasing the event system lock through coreButtonExpander, so
		// input works again.
		CoreSystem.coreButtonExpander.UnlockEventSystem ();
	}

    public void endModeChange()
    {
    }

	/// <summary>
	/// Mode 0 makes the front slots transparent and click-only, locked to horizontal drag, places
	/// the back-row strip at y -50, and hides the back slots through updateStatus. Mode 1 makes
	/// both rows opaque and unlocked, lets back slots be dragged, and places the strip at y 105.
	/// The alpha is set on the color read from the back slot at the same index, so m_spanels needs
	/// at least six entries.
	/// </summary>
	public void SetViewMode(int md)
	{
		switch(md) {
		    case 0:
		        for(int i = 0; i < 6; ++i) {
		            Color c = m_spanels[i].GetComponent<Image>().color;
		            c.a = 0;
		            m_panels[i].GetComponent<Image>().color = c;
		            coreDrugExpander ctrl = m_panels[i].GetComponent<coreDrugExpander>();
		            ctrl.enableDrag = false;
		            ctrl.enableEnter = false;
		            ctrl.enableExit = false;
		            ctrl.enableClick = true;
		            ctrl.dragLockType = coreDrugExpander.LockType.horizontal;
		            m_panels[i].GetComponent<unitBlockControl>().SetViewMode(1);
		        }
		        m_memberStatusUp_Panel.GetComponent<RectTransform>().anchoredPosition = new Vector2(0,-50);
		        updateStatus();
		        break;
		    case 1:
		        for(int i = 0; i < 6; ++i) {
		            Color c = m_spanels[i].GetComponent<Image>().color;
		            c.a = 1.0f;
		            m_panels[i].GetComponent<Image>().color = c;
		            coreDrugExpander ctrl = m_panels[i].GetComponent<coreDrugExpander>();
		            ctrl.enableDrag = false;
		            ctrl.enableEnter = false;
		            ctrl.enableExit = false;
		            ctrl.enableClick = true;
		            ctrl.dragLockType = coreDrugExpander.LockType.none;
		            m_panels[i].GetComponent<unitBlockControl>().SetViewMode(2);
		        }
		        for(int i = 0; i < m_spanels.Length; ++i) {
		            Color c = m_spanels[i].GetComponent<Image>().color;
		            c.a = 1.0f;
		            m_spanels[i].GetComponent<Image>().color = c;
		            coreDrugExpander ctrl = m_spanels[i].GetComponent<coreDrugExpander>();
		            ctrl.enableDrag = true;
		            ctrl.enableEnter = false;
		            ctrl.enableExit = false;
		            ctrl.enableClick = true;
		            ctrl.dragLockType = coreDrugExpander.LockType.none;
		            m_spanels[i].GetComponent<unitBlockControl>().SetViewMode(3);
		        }
		        m_memberStatusUp_Panel.GetComponent<RectTransform>().anchoredPosition = new Vector2(0,105);
		        updateDrugStatus();
		        break;
		    case 2:
		        break;
		}
	}

	/// <summary>
	/// Rebuilds the exchange view. setBackMember runs first, and then each front slot shows its
	/// member or is hidden. Drag follows enableExchange and click follows the status-view flag, and
	/// empty slots get neither.
	/// </summary>
	public void updateDrugStatus()
	{
		setBackMember();

		PlayerPartyDataSet pd = gameDatas.Instance.userData.PlayerPartyData;
		for(int i = 0; i < 6; ++i) {
		    coreDrugExpander ctrl = m_panels[i].GetComponent<coreDrugExpander>();
		    if(pd.member[i] != -1) {
		        CharaDataSet cd = gameDatas.Instance.userData.CharaData[pd.member[i]];
		        m_panels[i].GetComponent<unitBlockControl>().show(cd, pd.limitBreak);
		        ctrl.enableDrag = enableExchange;
		        ctrl.enableClick = m_enableStatusView;
		    }
		    else {
		        m_panels[i].GetComponent<unitBlockControl>().hide();
		        ctrl.enableDrag = false;
		        ctrl.enableClick = false;
		    }
		    m_panels[i].SetActive(true);
		}

		// バックメンバーの個数調べ
		int bc = 0;
		// Counts the filled back entries, from member index 6 onward, so the back row can be
		// centered.
		for(int i = 6; i < pd.member.Count; ++i) {
		    if(pd.member[i] != -1) {
		        ++bc;
		    }
		}
		int j = 0;
		int k = 6;
		for(int i = 0; i < m_spanels.Length; ++i)
		{
			if(m_spanels[i] != null) {
				// Back slot i stands for member index k = i + 6. Slots past the end of the member
				// list are hidden.
				if(k < pd.member.Count) {
				    // Centers slots 80 apart on a 1280-wide strip. With bc = 3 the start is (1280
				    // - 240) / 2 = 520, so the slots sit at 520, 600 and 680.
				    float retnum = ((1280-80*(float)bc)/2) + 80*j;
				    m_spanels[i].GetComponent<unitBlockControl>().anchoredPosition = new Vector2(retnum, 2.5f);

				    CharaDataSet cd = gameDatas.Instance.userData.CharaData[pd.member[k]];
				    m_spanels[i].GetComponent<unitBlockControl>().show(cd, pd.limitBreak);
		    		m_spanels[i].SetActive(true);
		            m_spanels[i].GetComponent<coreDrugExpander>().enableDrag = enableExchange;
		            m_spanels[i].GetComponent<coreDrugExpander>().enableClick = m_enableStatusView;
				} else {
					m_spanels[i].SetActive(false);
				}
		    }
		    ++j;
		    ++k;
		}
	}


	/// <summary>
	/// Status view refresh: shows or hides each front slot by whether its party entry is -1, and
	/// hides every back slot.
	/// </summary>
	public void updateStatus()
	{
		PlayerPartyDataSet pd = gameDatas.Instance.userData.PlayerPartyData;
		for(int i = 0; i < 6; ++i) {
		    if(pd.member[i] != -1) {
		        CharaDataSet cd = gameDatas.Instance.userData.CharaData[pd.member[i]];
		        m_panels[i].GetComponent<unitBlockControl>().show(cd, pd.limitBreak);
		    }
		    else {
		        m_panels[i].GetComponent<unitBlockControl>().hide();
		    }
		}
		for(int i = 0; i < m_spanels.Length; ++i)
		{
			m_spanels[i].SetActive(false);
		}
	}

	/// <summary>
	/// Opens the status panel for the member in slot cn. It does nothing for an empty slot or for
	/// the member already selected, so a second click on the same member changes nothing. The
	/// selection is updated even when StatusPanel is null.
	/// </summary>
	public void ShowStatus(int cn)
	{
		PlayerPartyDataSet pd = gameDatas.Instance.userData.PlayerPartyData;
		if(selectId != pd.member[cn] && pd.member[cn] != -1) {
		    if(StatusPanel != null) {
		        CharaDataSet cd = gameDatas.Instance.userData.CharaData[pd.member[cn]];
				unitBlockControl.selectUnitsMode = true;
		        StatusPanel.Show(cd);
		        inventoryPanel.Show(-1);
		        // ドローUpdateに登録
		        sceneMemuManager.CallDrawUpdate();
		    }
		    SetSelect(cn);
		}
		return;

	}

	/// <summary>
	/// Closes the status and inventory panels, goes back to the status view (with no animation if
	/// it is already showing) and clears the selection.
	/// </summary>
	public void HideStatus()
	{
	    if(StatusPanel != null) {
			unitBlockControl.selectUnitsMode = false;
		    StatusPanel.Hide();
		    inventoryPanel.Hide();
		    onModeChange(0);
		    SetSelect(-1);
		}
	}
	/// <summary>
	/// 画編集中のことを考えると下位ビューもステータスパネルは完全消しちゃダメ
	/// 隠すだけならパーティ周りだけの方が良くないかな？
	/// </summary>
	public void HideAll()
	{
		// Closes the status panel and then eases out this whole panel through its PanelEasingBase
		// component, which has to be on this GameObject.
		if(StatusPanel != null) {
		    StatusPanel.Hide();
		}
		PanelEasingBase hc = gameObject.GetComponent<PanelEasingBase>();
		hc.Hide();
	}

	/// <summary>
	/// Drop targets are the six front slots, the back slots that are currently active, and the
	/// back-row strip itself.
	/// </summary>
	public void OnEndDragEvent(coreButtonEventData ev)
	{
		// ドロップ先の生成
		List<GameObject> dropGameObject = new List<GameObject>();
		dropGameObject.AddRange(m_panels);
		for(int i = 0; i < m_spanels.Length; ++i) {
			if(m_spanels[i].activeSelf == true) {
		    	dropGameObject.Add(m_spanels[i]);
		    }
		}

		dropGameObject.Add(m_memberStatusUp_Panel);

		PlayerPartyDataSet pd = gameDatas.Instance.userData.PlayerPartyData;
		ev.selectTargetDrop = coreDrugExpander.GetDropGameObject(dropGameObject, ev.selectTargetDrop);
		if(ev.selectTargetDrop != null) {
		    // o is the party index of the dragged slot. d is the index of the drop target, or 99
		    // when the drop lands on the back-row strip, so the strip counts as a back position.
		    int o = (int)ev.selectTarget.GetComponent<coreDrugExpander>().DragData;
		    int d = 99;
		    if(!ev.selectTargetDrop.Equals(m_memberStatusUp_Panel)) {
		        d = (int)ev.selectTargetDrop.GetComponent<coreDrugExpander>().DragData;
		    }

		    // A front slot dropped on the back row clears that front entry. Front to front swaps
		    // the two entries. Back to front writes the back member into the front slot. Back to
		    // back changes nothing. For example, o = 2 dropped on the slot with DragData 7 sets
		    // member 2 to -1.
		    if(d >= 6 && o  < 6) {				// 制御三人から後ろに下げる
		        // 編成を変更後ドラッグして戻る場合を考える
		        pd.SetMember(o, -1);
		    }
		    else if(d < 6 && o < 6) {
		        // 編成メンバーの位置交換
		        pd.ChangeMember(o, d);
		    }
		    else if(d < 6 && o >= 6) {
		        // 後ろメンバーから取ってきて前に変更
		        pd.SetMember(d, pd.member[o]);
		    }
		}
		// Always redraws and restores the selection marks, even when the drop changed nothing,
		// which puts dragged slots back in their laid-out places.
		updateDrugStatus();
		SetSelectUpdate();
	}


	public void OnBeginDragEvent(coreButtonEventData ev)
	{
	}
	public void OnDragEvent(coreButtonEventData ev)
	{
	}

	public void OnPointerClickEvent(coreButtonEventData ev)
	{
		// Acts only on a left click that did not end a drag. DragData is the party index, so
		// clicking a back slot opens member index 6 or higher.
		if(!ev.eventData.dragging) {
		    if(ev.eventData.button == PointerEventData.InputButton.Left) {
		        ShowStatus((int)ev.selectTarget.GetComponent<coreDrugExpander>().DragData);
		    }
		}
	}

	/// <summary>
	/// When right-click is enabled, a right click closes the top layer first: skill edit, then
	/// enchant. If neither is open, it closes the status view in viewMode 0 or leaves exchange in
	/// viewMode 1.
	/// </summary>
	public void OnPointerClick(PointerEventData eventData)
    {
		if(enableRightclick) {
		    if(eventData.button == PointerEventData.InputButton.Right) {
				if(SkillEditPanel.isShow == true) {
					SkillEditPanel.Hide();
				}
				else if(EnchantPanel.isShow == true) {
					EnchantPanel.Hide();
				}
				else
				if(viewMode == 0) {
					HideStatus();
				}
				else if(viewMode == 1) {
		        	isExchange = false;
		        	onModeChange(0);
				}
		    }
		}

    }
}
