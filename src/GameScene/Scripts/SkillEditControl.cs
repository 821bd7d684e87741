/*
 * Skill editing window that lists a character's skills in seven pooled rows with paging and lets
 * the user change a selected skill's level on a clone before committing it. Clicking a row stores
 * the skill in selectSkill and a clone in selectSkillTemp; SetSkillLevel changes only the clone
 * while summing the point cost in subSp, and ApplySkillLevel deducts subSp from the character and
 * copies the level back. OnDrawUpdate reloads the skill list, fills the rows of the current page
 * and shows points minus subSp, and does nothing while m_isShow is false.
 */
using UnityEngine;

using System.Collections.Generic;
using CoreSystem;
using DG.Tweening;

using UnityEngine.EventSystems;

using UnityEngine.UI;

public class SkillEditControl :ComponentsControlBase,IDrawUpdateHandler,IPointerClickHandler { 

	[SerializeField]
	private GameObject SkillWidePrefab;
	[SerializeField]
	private GameObject SkillLinePrefab;

	public int selectId;
	public int skillPages;
	public int skillCategory;
	public int addLevel;
	public int maxLevel;
	public int subSp;

	public Text NameText;
	public Text MemoText;
	public valueSetControl PowerText;
	public valueSetControl MpText;
	public valueSetControl RtText;
	public valueSetControl LevelText;
	public valueSetControl SPointText;

	public SkillEditControl() {
	}
	
	public override void ResetControlComponents() {
		
		NameText = null;
		MemoText = null;
		PowerText = null;
		MpText = null;
		RtText = null;
		LevelText = null;
		SPointText = null;


		SetControlComponents();
	}
	


	public override void SetControlComponents() {
		NameText = CheckComponents<Text>(NameText, "DataPanel/NameText");
		MemoText = CheckComponents<Text>(MemoText, "DataPanel/MemoText");
		PowerText = CheckComponents<valueSetControl>(PowerText, "DataPanel/PowerText");
		MpText = CheckComponents<valueSetControl>(MpText, "DataPanel/MpText");
		RtText = CheckComponents<valueSetControl>(RtText, "DataPanel/RtText");
		LevelText = CheckComponents<valueSetControl>(LevelText, "LevelText");
		SPointText = CheckComponents<valueSetControl>(SPointText, "SPointText");
	}
	

	/// <summary>
	/// Fixed pool of seven rows; the count 7 is repeated in Start, pageMax and OnDrawUpdate, so
	/// they must change together.
	/// </summary>
	private GameObject[]  m_SkillWidePanels = new GameObject[7]; // スクロールの更新


	// Use this for initialization
	void Start () {

		StorPosition ();
		coreDrugExpander.DrugPlane = "DrugPanel";
		
		// Each row sits 44 units below the previous one, e.g. row 3 at y = -132, and gets its
		// index as DragData; drag, enter and exit are off so only clicks reach
		// OnPointerClickEvent.
		for (int i = 0; i < 7; i++) {
			m_SkillWidePanels[i] = Instantiate(SkillWidePrefab);
			m_SkillWidePanels[i].transform.SetParent(base.gameObject.transform.FindChild("SkillWideList"));
			m_SkillWidePanels[i].transform.localScale = Vector3.one;
			m_SkillWidePanels[i].name = "wide" + i.ToString ();
			m_SkillWidePanels [i].GetComponent<coreDrugExpander> ().DragData = i;
			m_SkillWidePanels [i].GetComponent<RectTransform>().anchoredPosition = new Vector2(0,-44*i);
			coreDrugExpander ste1 = m_SkillWidePanels [i].GetComponent<coreDrugExpander> ();
			ste1.enableDrag = false;
			ste1.enableEnter = false;
			ste1.enableExit = false;
			ste1.enableClick = true;
			
			ste1.dragLockType = coreDrugExpander.LockType.horizontal;
			
			ste1.SetSnapPos ();
			ste1.SetClick(OnPointerClickEvent);
		}

		GetSkillData (selectId,0);
		OnDrawUpdate ();

	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// The n argument is replaced by the id of the character selected on the unitStatusPanelPrefab
	/// object when both exist, and selectId takes that id too.
	/// </summary>
	public void GetSkillData(int n,int m){
		
		GameObject pobj = GameObject.Find ("unitStatusPanelPrefab");
		if( pobj != null ){
			CharaDataSet cdt = pobj.GetComponent<midStatusControl> ().selectChar;
			if( cdt != null ){
				n = selectId = cdt.id;
			}
		}
		
		vSkill.Clear ();
		
		List<SkillDataSet> t = null;
		
		// m must be 0, 1 or 2, since t is used unchecked by the loop below.
		switch (m) {
		case 0:
			t = gameDatas.Instance.userData.SkillData.FindAll(a=> 
				a.characters == n &&
				a.classification == 0
				);
			break;
		case 1:
			t = gameDatas.Instance.userData.SkillData.FindAll(a=> 
				a.characters == n &&
				a.classification == 1
				);
			break;
		case 2:
			t = gameDatas.Instance.userData.SkillData.FindAll(a=> 
				a.characters == n &&
				a.classification == 2
				);
			break;
		}
		
		foreach (SkillDataSet sd in t) {
			if(sd != null){
				vSkill.Add(sd);
			}
		}

		Debug.Log ("vSkill=" + vSkill.Count);
	}

	public List<SkillDataSet> vSkill = new List<SkillDataSet>();

	public SkillDataSet selectSkill;
	public SkillDataSet selectSkillTemp;


	public void ClearSkillLevel(){
		// Discards pending changes by re-cloning the committed skill and zeroing subSp;
		// selectSkill must already be set.
		selectSkillTemp = CloneObj.CloneObject(selectSkill);
		subSp = 0;

		addLevel = selectSkill.level;
		maxLevel = selectSkill.maxLevel;

		OnDrawUpdate ();
		
		ShowStatus (selectSkillTemp);
	}
	
	public void ApplySkillLevel(){

		gameDatas.Instance.userData.CharaData [selectId].skillPoint = gameDatas.Instance.userData.CharaData [selectId].skillPoint - subSp;

		subSp = 0;

		selectSkill.level = selectSkillTemp.level;
		OnDrawUpdate ();
	}
	
	public void SetSkillLevel(int n){
		
		int nextPoint = selectSkillTemp != null ? selectSkillTemp.CheckLevelUpUsePoint () : 0;
		
		Debug.Log ("SetSkillLevel=" + nextPoint);
		
		if (selectSkillTemp != null) {
			
			// Raising adds the cost read before the level goes up, and lowering subtracts the cost
			// read after it goes down, so going from level 2 to 3 and back adds and removes the
			// same level-2 cost.
			if(n > 0 && selectSkillTemp.CheckLevelUp () == true){

				subSp = subSp + selectSkillTemp.CheckLevelUpUsePoint ();

				addLevel = addLevel + 1;
				selectSkillTemp.level = addLevel;
			}
			else if (n < 0 && addLevel > 0) {
				addLevel = addLevel - 1;
				selectSkillTemp.level = addLevel;
				subSp = subSp - selectSkillTemp.CheckLevelUpUsePoint ();
			}
		}
		
		OnDrawUpdate ();
		
		ShowStatus (selectSkillTemp);
	}

	
	/// <summary>
	/// Zero-based index of the last page: 14 skills give 14/7 = 2, reduced to 1 because the count
	/// divides evenly; 15 skills give 2; 0 skills give -1, clamped to 0.
	/// </summary>
	public double pageMax {
		get { 
			
			float AmountMin = Mathf.Floor( vSkill.Count / 7);
			if( vSkill.Count % 7 == 0 ){
				AmountMin -= 1;
			}
			
			if( AmountMin < 0){
				AmountMin = 0;
			}
			
			return AmountMin;
		}
	}

	//ページ送り
	public void pageMove(int n){
		
		// Steps from -998 to 998 move relative and clamp to 0..pageMax; larger magnitudes jump to
		// the last page if positive or to the first otherwise.
		if((-999 < n && n < 999)){
			skillPages = skillPages + n;
			
			if(skillPages < 0 ){
				skillPages = 0;
			}
			
			if(skillPages > pageMax){
				skillPages = (int)pageMax;
			}
		} else{
			
			if(n>0){
				skillPages = (int)pageMax;
			}else{
				skillPages = 0;
			}
		}
		
		OnDrawUpdate ();
		
	}


	
	public void OnDrawUpdate ()
	{

		if( m_isShow == true ){
			GetSkillData(0,0);

				if (vSkill.Count > 0) {
					// Rows show skills from skillPages*7 onward; on page 1 with 10 skills, rows 0
					// to 2 show skills 7 to 9 and rows 3 to 6 are hidden.
					int currnetpage = skillPages * 7;

					for (int i = 0; i < 7; i++) {

						if (i < vSkill.Count - currnetpage) {
							m_SkillWidePanels [i].GetComponent<SkillWideHandler> ().DataDraw (vSkill [currnetpage + i]);
							m_SkillWidePanels [i].SetActive (true);
						} else {
							m_SkillWidePanels [i].SetActive (false);
						}
					}
				} else {
					foreach (GameObject panel in m_SkillWidePanels) {
						panel.SetActive (false);
					}
				}

			LevelText.Set (addLevel,maxLevel);

			int point = gameDatas.Instance.userData.CharaData [selectId].skillPoint;

			SPointText.Set(point - subSp);
		}
	}

	public void ShowStatus(SkillDataSet sk){
	
		if( sk != null ){
			NameText.text = sk.name;
			MemoText.text = sk.comment;
		
			PowerText.Set(0);
			MpText.Set(sk.useMP);
			RtText.Set(sk.recastBasic);
		
			LevelText.Set(sk.level);
		}
	}

	public void OnPointerClickEvent( coreButtonEventData ev ){
		// ドラック時は無効
		if (ev.eventData.dragging == false) {
			selectSkill = ev.selectTarget.GetComponent<SkillWideHandler> ().skillData;
			// subSp is left as is here; only ClearSkillLevel and ApplySkillLevel reset it.
			selectSkillTemp = CloneObj.CloneObject(selectSkill);
			
			addLevel = selectSkill.level;
			maxLevel = selectSkill.maxLevel;
			
			ShowStatus (selectSkillTemp);
		}

	}

	public void Show() {
		coreButtonExpander.LockEventSystem();
		
		m_isShow = true;
		OnDrawUpdate ();

		rectTransform.anchoredPosition = new Vector3 (-60F, 72.5f, 0);
		GetComponent<CanvasGroup> ().alpha = 0F;
		
		GetComponent<CanvasGroup>().DOFade(1.0F,0.3F).SetEase(Ease.Linear).OnComplete( EndShow );
	}
	
	public void EndShow() {
		coreButtonExpander.UnlockEventSystem();
	}
	
	public void Hide() {
		
		m_isShow = false;
		
		GetComponent<CanvasGroup>().DOFade(0.0F,0.2F).SetEase(Ease.Linear).OnComplete( EndHide );
	}

	public void EndHide() {
		
		RestorPosition ();
	}

	
	public void OnPointerClick(UnityEngine.EventSystems.PointerEventData eventData)
	{
		if (eventData.button ==  UnityEngine.EventSystems.PointerEventData.InputButton.Right) {
			Hide ();
		}
	}
	

}
