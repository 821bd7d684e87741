/*
 * Shows the party's first six members in fixed blocks and any further members in a centered row of
 * smaller slots. Start resolves the prefab, builds the six blocks and draws them through
 * updateStatus, which OnDrawUpdate repeats on demand. setBackMember rebuilds the party list so
 * that the first six entries are followed by the id of every other character whose state is above
 * zero.
 */
using UnityEngine;

using System;


using System.Collections.Generic;

using UnityEngine.UI;

using DG.Tweening;


public class memberStatusViewControl : ComponentsControlBase {
	[SerializeField]
	protected bool m_testPt=false;

	[SerializeField]
	protected GameObject m_prefabs;

	[SerializeField]
	protected GameObject m_memberStatusUp_Panel;


	protected GameObject[] m_panels =new GameObject[6];
	protected GameObject[] m_spanels =new GameObject[15];

	public GameObject[] panels{get{return m_panels;}}
	public GameObject[] spanels{get{return m_spanels;}}

	public override void ResetControlComponents(){
		m_prefabs=null;
		m_memberStatusUp_Panel = null;
		SetControlComponents ();
	}
	public override void SetControlComponents(){
		m_prefabs=CheckAttachPrefab(m_prefabs,"unitBlockPrefab");
		m_memberStatusUp_Panel = CheckGameObjects (m_memberStatusUp_Panel, "memberStatus_Panel/memberStatusUp_Panel");
	}

	void Awake () {
	}

	// Use this for initialization
	void Start ()
	{
		SetControlComponents ();
		// In test mode, party slots 0–5 get characters 0–5 and the first 14 characters get state
		// 1, which needs at least 14 character entries.
		if (m_testPt) {
			PlayerPartyDataSet ps = gameDatas.Instance.userData.PlayerPartyData;
			for (int i = 0; i < 6; i++) {
				ps.member [i] = i;
			}
			for (int k = 0; k < 14; k++) {
				gameDatas.Instance.userData.CharaData [k].state = 1;
			}
		}
		for(int i=0;i<6;i++){
			m_panels[i]=Instantiate(m_prefabs);
			m_panels[i].transform.SetParent(this.gameObject.transform.FindChild("memberStatus_Panel"));
			m_panels[i].transform.localScale =Vector3.one;
			m_panels[i].name="unit"+i.ToString();
			m_panels [i].GetComponent<unitBlockControl> ().anchoredPosition3D =new Vector3  ( 115f + (210*i) , 0f, 0f);
			m_panels [i].GetComponent<unitBlockControl> ().enableEvent = false;
			m_panels [i].GetComponent<unitBlockControl> ().viewMode = 1;
			m_panels [i].GetComponent<unitBlockControl> ().selectUnits = true;
			m_panels[i].GetComponent<unitBlockControl>().allReset();
			// Clearing the alpha hides the block's own background image while its child panels
			// still draw.
			m_panels[i].GetComponent<Image>().color=new Color(1,1,1,0);
		}
		for(int i=0;i<m_spanels.Length;i++){
			if(m_spanels[i]!=null){
				m_spanels[i].GetComponent<unitBlockControl>().allReset();
			}
		}
		// Turning the shared mode off before drawing keeps every block at full colour in
		// SetViewMode.
		unitBlockControl.selectUnitsMode = false;
		updateStatus ();
	}
	
	// Update is called once per frame
	void Update ()
	{
	

	}
	public void updateStatus(){
		PlayerPartyDataSet ps=gameDatas.Instance.userData.PlayerPartyData;

		for (int i = 0; i < 6; i++) {
			if (ps.member [i] != -1) {
				CharaDataSet ch=gameDatas.Instance.userData.CharaData[ps.member [i]];
				m_panels[i].GetComponent<unitBlockControl>().show(ch,ps.limitBreak);
			} else {
				m_panels[i].GetComponent<unitBlockControl>().hide();

			}
			//表示
			m_panels[i].SetActive(true);
		}
		int ncou = 0;
		// Counts the filled entries past slot 5 so that the extra row can be centered on a
		// 1280-wide span.
		for (int j = 6; j < ps.member.Count; j++) {
			if (ps.member [j] != -1) {
				ncou++;
			}
		}

		float set =0;
		int co2 = 6;
		// Slot i of m_spanels shows member entry 6+i. co2 advances even for null slots, which
		// keeps that pairing.
		for (int i = 0; i < m_spanels.Length; i++) {
			if(m_spanels[i]!=null){
				if (co2 < ps.member.Count && ps.member [co2] != -1) {
					// Each filled entry is 80 wide. With three of them the row starts at
					// (1280-240)/2 = 520, giving 520, 600 and 680.
					float nxt = (1280 -(80*ncou)) / 2 + (80 * set);
					m_spanels [i].GetComponent<unitBlockControl> ().anchoredPosition =new Vector2 (nxt,2.5f);
					CharaDataSet ch = gameDatas.Instance.userData.CharaData [ps.member [co2]];
					m_spanels [i].GetComponent<unitBlockControl> ().show (ch, ps.limitBreak);
					m_spanels [i].SetActive (true);
					set++;
				} else {
					m_spanels [i].GetComponent<unitBlockControl> ().hide ();
					m_spanels [i].SetActive (false);
				}
			}
			co2++;
		}

	

	}

	public void OnDrawUpdate() {
		updateStatus ();
	}

	public void setBackMember()
	{		
		List<CharaDataSet> allchar = gameDatas.Instance.userData.CharaData;
		List<int> member = gameDatas.Instance.userData.PlayerPartyData.member;


		List<int> backSelectChar = new List<int> ();
		for (int i = 0; i < 6; i++) {
			backSelectChar.Add (member [i]);
		}

		List<int> pastMemberCharId = new List<int> ( backSelectChar );

		for ( int i = 0; i < allchar.Count; i++ ) {
			// Skipping ids already in the first six keeps a front member from being listed twice.
			// Any -1 entries in the first six are kept as they are.
			if ( !pastMemberCharId.Contains( allchar[i].id ) && allchar[i].state >0 ) {
				backSelectChar.Add (allchar[i].id);
			}

		}

		gameDatas.Instance.userData.PlayerPartyData.member=backSelectChar;
	}
}
