/*
 * Builds six clickable party slots, shows each party member in its slot and tracks which slot is
 * selected. Awake creates the slots, and Start takes a copy of the party list and selects slot 0.
 * Clicks and submits go through SetSelect, which redraws every slot, and then raise onSelectUnit.
 * Clicking the slot that is already selected toggles the detail view in StatusTarget. Clicking
 * another slot while that view is open moves the view to the newly chosen character.
 */
using UnityEngine;




using UnityEngine.UI;

using DG.Tweening;

using UnityEngine.EventSystems;

using CoreSystem;



public class memberStatusSelectControl : MonoBehaviour
{
	[SerializeField]
	public GameObject prefabs;
	GameObject[] panels;
	int[] member;

	public coreButtonExpander.coreButtonEvent onSelectUnit;

	[SerializeField]
	public CharaDataSet CharTarget;

	void Awake ()
	{
		panels =new GameObject[6];
		for(int i=0;i<6;i++){
			panels[i]=Instantiate(prefabs);
			panels[i].transform.SetParent(this.gameObject.transform.FindChild("memberStatus_Panel"));
			panels[i].transform.localScale =Vector3.one;
			// The slot's index is stored as its name because both click handlers read it back with
			// int.Parse to know which slot was hit.
			panels[i].name=i.ToString();
		
			RectTransform rt=panels [i].GetComponent<RectTransform> ();
			// Slots sit 210 units apart starting at x 125, so slot 2 lands at 545.
			rt.anchoredPosition =new Vector2 (125+(210*i), 0);


			coreDrugUnitExpander mcon=panels[i].GetComponent<coreDrugUnitExpander>();

			mcon.enableDrag = false;
			mcon.enableEnter = false;
			mcon.enableExit = false;
			mcon.enableClick = true;
			mcon.SetClick (new UnityEngine.Events.UnityAction<CoreSystem.coreButtonEventData>( OnPointerClick));
			mcon.SetSumit (new UnityEngine.Events.UnityAction<CoreSystem.coreButtonEventData>( OnPointerSubmit));
			mcon.SetChainTarget (panels [0]);

		}
	}


	public int selectId=-1;
	public midStatusControl StatusTarget;

	// Use this for initialization
	void Start ()
	{
		PlayerPartyDataSet ps= gameDatas.Instance.userData.PlayerPartyData;
		// updateStatus draws from the copy taken here, while SetSelect and the click handlers read
		// the live party list.
		member=ps.member.ToArray ();
		for(int i=0;i<6;i++){

			panels[i].GetComponent<unitBlockControl>().allReset();
		}
		SetSelect (0);
	}


	// Update is called once per frame
	void Update ()
	{
	

	}
	public void updateStatus(){
		PlayerPartyDataSet ps= gameDatas.Instance.userData.PlayerPartyData;


		for (int i = 0; i < 6; i++) {
			unitBlockControl com = panels [i].GetComponent<unitBlockControl> ();
			if (member [i] != -1) {
				CharaDataSet ch = gameDatas.Instance.userData.CharaData [member [i]];
				com.show (ch, ps.limitBreak);
			} else {
				com.hide ();

			}
		}

	}

	public void SetSelect(int cn){

	
		// An empty slot (-1) or a second pick of the current slot leaves the selection unchanged,
		// but the panels are still redrawn.
		if (selectId != cn && gameDatas.Instance.userData.PlayerPartyData.member[cn] != -1) {

			selectId = cn;
			PlayerPartyDataSet ps= gameDatas.Instance.userData.PlayerPartyData;
			CharTarget= gameDatas.Instance.userData.CharaData [ps.member[selectId]];

		}
		updateStatus ();
	}



	public void OnPointerClick(CoreSystem.coreButtonEventData ev){
		if (!ev.eventData.dragging) {
			if (ev.eventData.button == PointerEventData.InputButton.Left) {
				int sel=int.Parse (ev.selectTarget.name);
		
				if (selectId != -1 && selectId == sel) {
					PlayerPartyDataSet ps = gameDatas.Instance.userData.PlayerPartyData;
					if (!StatusTarget.isShow) {
						StatusTarget.Show (gameDatas.Instance.userData.CharaData [ps.member [selectId]]);
					} else {
						StatusTarget.Hide ();
					}
				} else {
					if (StatusTarget.isShow && gameDatas.Instance.userData.PlayerPartyData.member[sel] != -1){
						PlayerPartyDataSet ps= gameDatas.Instance.userData.PlayerPartyData;
						StatusTarget.Show (gameDatas.Instance.userData.CharaData [ps.member [sel]]);
					}
				}
				SetSelect (sel);

				onSelectUnit.Invoke (ev);
			}
		}
	}
	public void OnPointerSubmit(CoreSystem.coreButtonEventData ev){
		SetSelect (int.Parse (ev.selectTarget.name));
		onSelectUnit.Invoke (ev);
	}

	public void OnDrawUpdateHandler(GameObject obj) {
	}
}
