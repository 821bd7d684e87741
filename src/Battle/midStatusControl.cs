/*
 * Drives a character status panel: it binds its UI widgets by child path, fills them from the
 * selected CharaDataSet, and lets equipment be removed or moved by drag or double-click. Start
 * binds the widgets and builds eight equipment views from a prefab. Show and Hide slide the panel
 * vertically while the event system is locked. setSelects and setSelects2 swap the shown character
 * with a scale-and-fade effect. Every display path runs updateStatus, which reads selectChar, so
 * selectChar must be assigned before any of them is called.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using System;
using CoreSystem;
using System.Linq;

/// <summary>
/// ステータス画面ビュー制御
/// </summary>
public class midStatusControl : ComponentsControlBase,IDrawUpdateHandler
{


    [SerializeField]
    private GameObject viewItem=null;

    /// <summary>
    /// Index into the user's character list; setSelects2 clamps it to that list, while Show reuses
    /// it unchanged when the panel is already open.
    /// </summary>
    public int selectId=0;         //選択中キャラクター
    /// <summary>
    /// Character that updateStatus displays; Show and setSelects2 assign it, but setSelects only
    /// refreshes whatever is already here.
    /// </summary>
    public CharaDataSet selectChar = null;
    public int testz = 0;

    /// <summary>
    /// Taken from the unit portrait in Start; setSelects and setSelects2 scale it, so they need
    /// Start to have run first.
    /// </summary>
    private RectTransform m_rectObj = null;
    private IEnumerator panelmove;

    /// <summary>
    /// Filled in Start; entry i is named "equp" + i and carries i as drag data, tying it to
    /// selectChar.equip[i].
    /// </summary>
    GameObject[] viewItems = new GameObject[8];


    [SerializeField]
    private Text midStatusA_name = null;

    [SerializeField]
    private valueControl midStatusA_lv = null;

    [SerializeField]
    private Text midStatusA_job = null;

    [SerializeField]
    private valueBarControl midStatusA_expImage = null;
    [SerializeField]
    private valueBarControl midStatusA_hpImage = null;
    [SerializeField]
    private valueBarControl midStatusA_mpImage = null;
    [SerializeField]
    private valueSpControl midStatusA_spImage = null;

    [SerializeField]
    private valueControl midStatusA_skp = null;
    [SerializeField]
    private valueStaControl midStatusA_pow = null;
    [SerializeField]
    private valueStaControl midStatusA_def = null;
    [SerializeField]
    private valueStaControl midStatusA_agi = null;
    [SerializeField]
    private valueStaControl midStatusA_tec = null;
    [SerializeField]
    private valueStaControl midStatusA_mag = null;
    [SerializeField]
    private valueStaControl midStatusA_res = null;

    /// <summary>
    /// Twelve resistance cells, which updateStatus fills from selectChar.resist[6] through
    /// resist[17].
    /// </summary>
    [SerializeField]
    private valueClassControl[] midStatusA_ress = new valueClassControl[12];

    /// <summary>
    /// Indices 0-5 show selectChar.raid[0..5] and 6-11 show resist[0..5].
    /// </summary>
    [SerializeField]
    private valueClassControl[] midStatusA_tags = new valueClassControl[12];

    /// <summary>
    /// Filled left to right from selectChar.buff.data by updateStatus; unused slots are hidden.
    /// </summary>
    [SerializeField]
    private Image[] m_buffImage = new Image[6];
    [SerializeField]
    private Image[] m_debuffImage = new Image[6];
    public  Image midStatusA_unitImage = null;

    public Button sklButton = null;
    public Button excButton = null;


    private bool m_enableItemExchange = false;
    /// <summary>
    /// ステータス画面からのアイテム交換を許可するか
    /// </summary>
    public bool enableItemExchange
    {
        get
        {
            return m_enableItemExchange;
        }
        set
        {
            m_enableItemExchange = value;
            // Applies the flag to every equipment view, so it needs the views Start creates;
            // before Start the entries are still null.
            foreach (var view in viewItems)
            {
                view.GetComponent<coreDrugExpander>().enableDrag = m_enableItemExchange;
            }
        }
    }

    /// <summary>
    /// コンポーネント情報を再チェックして取得する
    /// </summary>
    public override void ResetControlComponents()
    {
        //当たり前かも知れないがGameObject単位で値を入れていかないとnullチェックで引っかかる
        midStatusA_unitImage = null;
        // Every reference is cleared so that each CheckComponents call in SetControlComponents
        // starts from null rather than from the old value.
        midStatusA_name = null;
        midStatusA_lv = null;
        midStatusA_job = null;

        midStatusA_expImage = null;
        midStatusA_hpImage = null;
        midStatusA_mpImage = null;
        midStatusA_spImage = null;

        midStatusA_skp = null;

        midStatusA_pow = null;
        midStatusA_def = null;
        midStatusA_agi = null;
        midStatusA_tec = null;
        midStatusA_mag = null;
        midStatusA_res = null;

        viewItem = null;
        for (int i = 0; i < 12; i++)
        {
            midStatusA_ress[i] = null;
        }

        for (int i = 0; i < 12; i++)
        {
            midStatusA_tags[i] = null;
        }

        for (int i = 0; i < 6; i++)
        {
            m_buffImage[i] = null;
            m_debuffImage[i] = null;
        }
        sklButton = null;
        excButton = null;


        // Rebinds everything through the same path lookup that Start uses.
        SetControlComponents();
    }

    /// <summary>
    /// コンポーネントをセットしていく
    /// </summary>
    public override void SetControlComponents()
    {
        // Each widget is matched to a child by relative path; renaming a child in the prefab
        // breaks its binding here.
        midStatusA_unitImage = this.CheckComponents<Image>(midStatusA_unitImage, "unitImage");
        midStatusA_name = this.CheckComponents<Text>(midStatusA_name, "dataPanel/unitName");
        midStatusA_lv = this.CheckComponents<valueControl>(midStatusA_lv, "dataPanel/unitLevel");
        midStatusA_job = this.CheckComponents<Text>(midStatusA_job, "dataPanel/unitJob");

        midStatusA_expImage = this.CheckComponents<valueBarControl>(midStatusA_expImage, "dataPanel/expImage");
        midStatusA_hpImage = this.CheckComponents<valueBarControl>(midStatusA_hpImage, "dataPanel/hpImage");
        midStatusA_mpImage = this.CheckComponents<valueBarControl>(midStatusA_mpImage, "dataPanel/mpImage");
        midStatusA_spImage = this.CheckComponents<valueSpControl>(midStatusA_spImage, "dataPanel/spImage");

        midStatusA_skp = this.CheckComponents<valueControl>(midStatusA_skp, "dataPanel/Skp");

        midStatusA_pow = this.CheckComponents<valueStaControl>(midStatusA_pow, "dataPanel/Pow");
        midStatusA_def = this.CheckComponents<valueStaControl>(midStatusA_def, "dataPanel/Def");
        midStatusA_agi = this.CheckComponents<valueStaControl>(midStatusA_agi, "dataPanel/Agi");
        midStatusA_tec = this.CheckComponents<valueStaControl>(midStatusA_tec, "dataPanel/Tec");
        midStatusA_mag = this.CheckComponents<valueStaControl>(midStatusA_mag, "dataPanel/Mag");
        midStatusA_res = this.CheckComponents<valueStaControl>(midStatusA_res, "dataPanel/Res");

        // The prefab that Start clones eight times for the equipment views.
        viewItem = this.CheckAttachPrefab(viewItem, "ItemPrefab");

        // The index order walks the first digit of the name fastest: res00, res10, res20, res30,
        // then res01, and so on, so index 4 is res01.
        midStatusA_ress[0] = this.CheckComponents<valueClassControl>(midStatusA_ress[0], "dataPanel/midStatusA_res00");
        midStatusA_ress[1] = this.CheckComponents<valueClassControl>(midStatusA_ress[1], "dataPanel/midStatusA_res10");
        midStatusA_ress[2] = this.CheckComponents<valueClassControl>(midStatusA_ress[2], "dataPanel/midStatusA_res20");
        midStatusA_ress[3] = this.CheckComponents<valueClassControl>(midStatusA_ress[3], "dataPanel/midStatusA_res30");
        midStatusA_ress[4] = this.CheckComponents<valueClassControl>(midStatusA_ress[4], "dataPanel/midStatusA_res01");
        midStatusA_ress[5] = this.CheckComponents<valueClassControl>(midStatusA_ress[5], "dataPanel/midStatusA_res11");
        midStatusA_ress[6] = this.CheckComponents<valueClassControl>(midStatusA_ress[6], "dataPanel/midStatusA_res21");
        midStatusA_ress[7] = this.CheckComponents<valueClassControl>(midStatusA_ress[7], "dataPanel/midStatusA_res31");
        midStatusA_ress[8] = this.CheckComponents<valueClassControl>(midStatusA_ress[8], "dataPanel/midStatusA_res02");
        midStatusA_ress[9] = this.CheckComponents<valueClassControl>(midStatusA_ress[9], "dataPanel/midStatusA_res12");
        midStatusA_ress[10] = this.CheckComponents<valueClassControl>(midStatusA_ress[10], "dataPanel/midStatusA_res22");
        midStatusA_ress[11] = this.CheckComponents<valueClassControl>(midStatusA_ress[11], "dataPanel/midStatusA_res32");

        // Same ordering as above with six per row: tag00 through tag50 are indices 0-5, and tag01
        // through tag51 are indices 6-11.
        midStatusA_tags[0] = this.CheckComponents<valueClassControl>(midStatusA_tags[0], "dataPanel/midStatusA_tag00");
        midStatusA_tags[1] = this.CheckComponents<valueClassControl>(midStatusA_tags[1], "dataPanel/midStatusA_tag10");
        midStatusA_tags[2] = this.CheckComponents<valueClassControl>(midStatusA_tags[2], "dataPanel/midStatusA_tag20");
        midStatusA_tags[3] = this.CheckComponents<valueClassControl>(midStatusA_tags[3], "dataPanel/midStatusA_tag30");
        midStatusA_tags[4] = this.CheckComponents<valueClassControl>(midStatusA_tags[4], "dataPanel/midStatusA_tag40");
        midStatusA_tags[5] = this.CheckComponents<valueClassControl>(midStatusA_tags[5], "dataPanel/midStatusA_tag50");
        midStatusA_tags[6] = this.CheckComponents<valueClassControl>(midStatusA_tags[6], "dataPanel/midStatusA_tag01");
        midStatusA_tags[7] = this.CheckComponents<valueClassControl>(midStatusA_tags[7], "dataPanel/midStatusA_tag11");
        midStatusA_tags[8] = this.CheckComponents<valueClassControl>(midStatusA_tags[8], "dataPanel/midStatusA_tag21");
        midStatusA_tags[9] = this.CheckComponents<valueClassControl>(midStatusA_tags[9], "dataPanel/midStatusA_tag31");
        midStatusA_tags[10] = this.CheckComponents<valueClassControl>(midStatusA_tags[10], "dataPanel/midStatusA_tag41");
        midStatusA_tags[11] = this.CheckComponents<valueClassControl>(midStatusA_tags[11], "dataPanel/midStatusA_tag51");

        // Children are named buffImage0 to buffImage5 and debuffImage0 to debuffImage5.
        for (int i = 0; i < 6; i++)
        {
            m_buffImage[i] = this.CheckComponents<Image>(m_buffImage[i], "dataPanel/buffImage" + i);
            m_debuffImage[i] = this.CheckComponents<Image>(m_debuffImage[i], "dataPanel/debuffImage" + i);
        }

        sklButton= this.CheckComponents<Button>(sklButton, "sklButton");
        excButton= this.CheckComponents<Button>(excButton, "excButton");
    }

    private PanelEasingMove panelEasingMove;

    void Awake()
    {
        panelEasingMove = this.GetComponent<PanelEasingMove>();
    }

    // Use this for initialization
    void Start()
    {
        // Widgets are bound before the portrait transform is read and before the view prefab is
        // cloned.
        SetControlComponents();
        if (midStatusA_unitImage != null)
        {
            m_rectObj = midStatusA_unitImage.GetComponent<RectTransform>();
        }

        // Anchored x,y pairs, two floats per equipment view: view 0 goes to (540,372), view 1 to
        // (540,307), and view 2 to (690,432).
        float[] ss = { 540, 372, 540, 307, 690, 432,
                        660, 307, 725, 277,
                        660, 182, 725, 182,
                        725, 117
                    };

        int sis = 0;
        for ( int ii = 0; ii < 8; ii++)
        {
            // Each clone is parented to this panel with its scale reset to one, so the anchored
            // positions below are relative to the panel.
            viewItems[ii] = Instantiate(viewItem);
            viewItems[ii].gameObject.transform.SetParent(this.gameObject.transform);
            viewItems[ii].gameObject.transform.localScale = Vector3.one;
            viewItems[ii].gameObject.name = "equp" + ii;
            RectTransform rectTransform = viewItems[ii].GetComponent<RectTransform>();
            rectTransform.anchoredPosition = new Vector2(ss[sis], ss[sis+1]);
            coreDrugExpander drugExpander = viewItems[ii].GetComponent<coreDrugExpander>();
            drugExpander.enableDrag = true;
            drugExpander.enableClick = true;
            // The drag data is the slot index, and the end-drag callback routes the drop to
            // OnEndDrag.
            drugExpander.DragData = ii;
            drugExpander.SetEndDrag(OnEndDrag);

            // Advances to the next x,y pair; eight views use all sixteen floats.
            sis += 2;
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// カーソル変更時の表示処理
    /// </summary>
    public void updateStatus()
    {
        // Level, exp, hp, mp, sp and stats come from this computed view; name, job, skill points,
        // raid, resist, buffs and equipment are read from selectChar directly.
        CharaDataSet.LevelStatusReturn ReST = selectChar.GetViewStatus();

        midStatusA_name.text = selectChar.name;
        midStatusA_lv.Set(ReST.level);
        midStatusA_job.text = selectChar.job;

        midStatusA_expImage.Set(ReST.exp, ReST.nextLevel);
        midStatusA_hpImage.Set(ReST.status.hp.now, ReST.status.hp.max);
        midStatusA_mpImage.Set(ReST.status.mp.now, ReST.status.mp.max);
        midStatusA_spImage.Set(ReST.sp.now, ReST.sp.max);

        midStatusA_skp.Set(selectChar.skillPoint);

        midStatusA_pow.Set(ReST.status.pow);
        midStatusA_def.Set(ReST.status.def);
        midStatusA_agi.Set(ReST.status.agi);
        midStatusA_tec.Set(ReST.status.tec);
        // The Mag widget shows the mnd stat and the Res widget shows she.
        midStatusA_mag.Set(ReST.status.mnd);
        midStatusA_res.Set(ReST.status.she);

        // The first row of tag cells shows raid values 0-5.
        midStatusA_tags[0].Set(selectChar.raid[0]);
        midStatusA_tags[1].Set(selectChar.raid[1]);
        midStatusA_tags[2].Set(selectChar.raid[2]);
        midStatusA_tags[3].Set(selectChar.raid[3]);
        midStatusA_tags[4].Set(selectChar.raid[4]);
        midStatusA_tags[5].Set(selectChar.raid[5]);

        // The second row of tag cells shows resist 0-5; the remaining resist entries continue in
        // the ress grid below.
        midStatusA_tags[6].Set(selectChar.resist[0]);
        midStatusA_tags[7].Set(selectChar.resist[1]);
        midStatusA_tags[8].Set(selectChar.resist[2]);
        midStatusA_tags[9].Set(selectChar.resist[3]);
        midStatusA_tags[10].Set(selectChar.resist[4]);
        midStatusA_tags[11].Set(selectChar.resist[5]);

        // Resist entries 6 to 17 map in order onto ress cells 0 to 11.
        midStatusA_ress[0].Set(selectChar.resist[6]);
        midStatusA_ress[1].Set(selectChar.resist[7]);
        midStatusA_ress[2].Set(selectChar.resist[8]);
        midStatusA_ress[3].Set(selectChar.resist[9]);
        midStatusA_ress[4].Set(selectChar.resist[10]);
        midStatusA_ress[5].Set(selectChar.resist[11]);
        midStatusA_ress[6].Set(selectChar.resist[12]);
        midStatusA_ress[7].Set(selectChar.resist[13]);
        midStatusA_ress[8].Set(selectChar.resist[14]);
        midStatusA_ress[9].Set(selectChar.resist[15]);
        midStatusA_ress[10].Set(selectChar.resist[16]);
        midStatusA_ress[11].Set(selectChar.resist[17]);

        // Each slot is hidden first and is only shown if a buff exists at that index and names an
        // icon; with two buffs, slots 0 and 1 show and slots 2 to 5 stay hidden.
        for (int n = 0; n < 6; n++)
        {
            m_buffImage[n].enabled = false;
            if (n < selectChar.buff.data.Count)
            {
                string name = selectChar.buff.data[n].getPanelName();
                if (name != null)
                {
                    m_buffImage[n].sprite = Resources.Load<Sprite>("skillIcon/" + name);
                    m_buffImage[n].enabled = true;
                }
            }
        }



        // The portrait is loaded from the second entry of the character's image paths.
        midStatusA_unitImage.sprite = Resources.Load<Sprite>(selectChar.image[1]);

        // Equipment slot i is drawn in view i for all eight slots.
        for (int i = 0; i < 8; i++)
        {
            SetViewItems(i, i);
        }

    }

    /// <summary>
    /// ビューアイテムのセット
    /// </summary>
    /// <param name="v">ビューアイテム番号</param>
    /// <param name="n">装備番号</param>
    void SetViewItems(int v, int n)
    {
        // The equipped entry is only used for its id; what gets drawn is the matching item from
        // the user's inventory.
        if (selectChar.equip[n] != null)
        {
            // The first inventory item with the same id is taken.
            ItemDataSet find = gameDatas.Instance.userData.userItem.FirstOrDefault(eitems => eitems.id == selectChar.equip[n].id);
            if (find != null)
            {
                viewItems[v].GetComponent<itemCView>().DataDraw(find);
            }
            else
            {
                viewItems[v].GetComponent<itemCView>().Hide();
            }
        }
    }

    /// <summary>
    /// パネルの表示/非表示演出が完了した際に呼ばれる処理
    /// </summary>
    void onCompleteHandler()
    {
        this.GetComponent<GUITexture>().enabled = false;
    }

    /// <summary>
    /// ステータス画面呼び出し
    /// </summary>
    /// <param name="nu"></param>
    public void Show(CharaDataSet nu)
    {
        // selectChar is replaced even when the panel is already open, so the else branch below
        // shows the new character.
        selectChar = nu;
            // The first call slides the panel in; later calls while it is open only refresh it
            // with the swap effect.
            if (!m_isShow)
        {
            updateStatus();
            m_isShow = true;

            coreButtonExpander.LockEventSystem();
            // Starts at y 287.5 and eases down to -287.5 over 0.5 s; input stays locked until the
            // tween completes.
            GetComponent<RectTransform>().anchoredPosition = new Vector2(580, 287.5f);
            GetComponent<RectTransform>().DOAnchorPos(new Vector2(580, -287.5f), 0.5f).SetEase(Ease.OutCubic).OnComplete(coreButtonExpander.UnlockEventSystem);
        }
        else
        {
            // Refreshes with the new selectChar; selectId is passed along unchanged.
            setSelects(selectId);
        }
    }

    /// <summary>
    /// ステータス画面削除
    /// </summary>
    public void Hide()
    {
        // Hide does nothing when the panel is already hidden, so repeated calls are harmless.
        if (m_isShow)
        {
            m_isShow = false;
            coreButtonExpander.LockEventSystem();
            // Mirrors Show: the panel moves from y -287.5 back up to 287.5 over 0.3 s with input
            // locked.
            GetComponent<RectTransform>().anchoredPosition = new Vector2(580, -287.5f);
            GetComponent<RectTransform>().DOAnchorPos(new Vector2(580, 287.5f), 0.3f).SetEase(Ease.OutCubic).OnComplete(coreButtonExpander.UnlockEventSystem);
        }
    }


    /// <summary>
    /// 選択中メンバー切り替え処理
    /// </summary>
    /// <param name="nu">セットするID</param>
    public void setSelects(int nu)
    {
        selectId= nu;

        // Running tweens are stopped so that a quick reselect restarts the effect from the reset
        // scale and alpha instead of stacking tweens.
        m_rectObj.DOKill(false);
        midStatusA_unitImage.DOKill(true);
        // The portrait starts at 98% scale and fully transparent, then grows back to full size
        // over 0.5 s and fades in over 0.3 s.
        m_rectObj.localScale = new Vector3(0.98f, 0.98f, 1f);
        midStatusA_unitImage.color = new Color(1, 1, 1, 0);

        updateStatus();

        m_rectObj.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutCubic);
        midStatusA_unitImage.DOFade(1f, 0.3f).SetEase(Ease.Linear);
    }
    /// <summary>
    /// 選択中メンバー切り替え処理
    /// </summary>
    /// <param name="nu">セットするIDの変更量</param>
    public void setSelects2(int nu)
    {
        // nu is a step: with selectId 0 and nu -1 the result clamps to 0, and with 4 characters,
        // selectId 3 plus 1 clamps to 3.
        selectId += nu;

        if (selectId < 0){
            selectId = 0;
        }
        if (selectId >= gameDatas.Instance.userData.CharaData.Count){
            selectId = gameDatas.Instance.userData.CharaData.Count - 1;
        }
        selectChar = gameDatas.Instance.userData.CharaData[selectId];

        // Tweens are completed rather than killed, so the reset below starts from their final
        // values.
        m_rectObj.DOComplete(true);
        midStatusA_unitImage.DOComplete(true);
        // This path starts from 95% scale, a slightly larger pop than setSelects.
        m_rectObj.localScale = new Vector3(0.95f, 0.95f, 1f);
        midStatusA_unitImage.color = new Color(1, 1, 1, 0);

        updateStatus();

        m_rectObj.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutCubic);
        midStatusA_unitImage.DOFade(1f, 0.3f).SetEase(Ease.Linear);
    }


    public void OnExchange()
    {
        // Looks the canvas up by object name and does nothing if it is not in the scene.
        GameObject mem = GameObject.Find("statusCanvasPrefab");
        if (mem != null)
        {
            mem.GetComponent<memberStatusControl>().onExchengeMode();
        }
    }

    /// <summary>
    /// ステータス画面の表示更新
    /// </summary>
    public void OnDrawUpdate()
    {
        // Redraws only while the panel is open; broadcasts that arrive while it is hidden are
        // ignored.
        if (m_isShow)
        {
            updateStatus();
        }
    }

    public void OnPointerDoubleClick(CoreSystem.coreButtonEventData ev)
    {
        Debug.Log("item=" + ev.selectTarget.name);
        // The slot number is read from the name after its first four characters, so "item3" gives
        // slot 3.
        if (ev.selectTarget.name.IndexOf("item") >= 0)
        {

            int ss = int.Parse(ev.selectTarget.name.Substring(4));

            // The equipped item's id is matched against the inventory, and the slot is cleared
            // only when a match is found.
            string itemID = selectChar.equip[ss].id;
            ItemDataSet find = gameDatas.Instance.userData.userItem.FirstOrDefault(eitems => eitems.id == itemID);

            if (find != null)
            {
                selectChar.SubEquipstatus(ss);
                find.count[1] = 1;
                Debug.Log("item=" + ev.selectTarget.name+ " -> " + selectChar.equip[ss]);
            }
            // Sends OnDrawUpdate to the IDrawUpdateHandler components on this object, which
            // triggers this panel's own refresh.
            ExecuteEvents.Execute<IDrawUpdateHandler>(this.gameObject, null,
                                                                 (x, y) => x.OnDrawUpdate()
                                                                );
        }
    }

    public void OnEndDrag(CoreSystem.coreButtonEventData ev)
    {
        int mode = sceneMemuManager.GetComponent<memberStatusControl>().selectableMode;

        // Drop targets are the first two equipment views plus inventory slots inv0 to inv29, all
        // found by scene path.
        List<GameObject> targets = new List<GameObject>();
        targets.Add(GameObject.Find("unitStatusPanelPrefab/equp0"));
        targets.Add(GameObject.Find("unitStatusPanelPrefab/equp1"));

        for (int i=0;i<30;i++)
            targets.Add(GameObject.Find("ItemPanel/itemPanel/inv" + i));


        GameObject dropGameObject = coreDrugExpander.GetDropGameObject(targets, ev);
        // Nothing changes unless the drop landed on a target and exchange is enabled.
        if (dropGameObject != null && enableItemExchange)
        {
            itemCView itemView = ev.selectTarget.GetComponent<itemCView>();
            ItemDataSet swapItemData = itemView.itemData;
            if (swapItemData != null)
            {
                // Moving between the first two slots works only for items whose equipment value is
                // "両装"; any other item dragged between them is left in place.
                if (ev.selectTarget.name == "equp0" && ev.selectTargetDrop.name == "equp1")
                {
                    if (swapItemData.equipment == "両装")
                    {
                        selectChar.SubEquipstatus(0);
                        selectChar.AddEquipstatus2(1, swapItemData);
                    }
                }
                else if (ev.selectTarget.name == "equp1" && ev.selectTargetDrop.name == "equp0")
                {
                    if (swapItemData.equipment == "両装")
                    {
                        selectChar.SubEquipstatus(1);
                        selectChar.AddEquipstatus2(0, swapItemData);
                    }
                }
                else
                {
                    // Any other drop unequips the dragged slot, whose number comes from its name:
                    // "equp5" gives 5.
                    int ss = Convert.ToInt32(ev.selectTarget.name.Replace("equp", String.Empty));
                    selectChar.SubEquipstatus(ss);
                }
                // Asks the scene menu manager to redraw after the equipment change.
                sceneMemuManager.CallDrawUpdate();
            }
        }
    }
}
