/*
 * Draws one character block: the portrait, the HP, MP and SP bars, up to six buff icons and six
 * debuff icons. show stores a character and its limit-break state, applies the layout for viewMode
 * and redraws. hide and allReset drop the character. Update calls faceUpdate every frame, so the
 * portrait follows the HP bar's fill and the character's status without further calls. The rest
 * position cached by the anchoredPosition setters is what the shake coroutine jitters around and
 * returns to.
 */
using UnityEngine;

using System;

using System.Collections;

using System.Collections.Generic;

using UnityEngine.UI;

using DG.Tweening;

using CoreSystem;


public class unitBlockControl : ComponentsControlBase {

	private CharaDataSet m_chardata=null;
	private LimitBreak m_limitBreak;

	public bool isShow = false;
	[SerializeField]
	private GameObject m_showPanel;
	public GameObject unitImageMask;
	public Image unitImage;
	public Image unitImage2;
	public GameObject subImagePt;
	public Image subImage;
	public Image subHpBack;
	public Image subHp;
	public valueBarControl hpImage;
	public valueBarControl mpImage;
	public valueSpControl spImage;

	public GameObject staPanle;
	public GameObject numPanel;

	[SerializeField]
	private Image[]  m_ImageU= new Image[12];

	Coroutine m_task;

	public bool selectUnits =false;
	public bool selected = false;

	public int faceNumber = 4;

	public int chardataId {get {
			// -1 stands for no character shown.
			return m_chardata == null ? -1 : m_chardata.id;
		}
	}


	private bool m_enableEvent;
	public bool enableEvent {
		get { return m_enableEvent; }
		set {
			m_enableEvent = value;
			// The overlay image and the Button are switched together, so a block with events off
			// shows neither.
			if (m_enableEvent) {
				unitImage2.enabled = true;
				button.enabled = true;
			} else {
				unitImage2.enabled = false;
				button.enabled = false;
			}
		}
	}
	public Button button {get{return GetComponent<Button>();}}

	private Vector3 m_anchoredPosition;
	private Vector3 m_ImagePosition;

	/// <summary>
	/// The setter moves the RectTransform and then caches the resulting localPosition, not the
	/// anchored value. The getter returns that cache, which startShake and stopShake use as the
	/// rest point.
	/// </summary>
	public Vector2 anchoredPosition { get { return m_anchoredPosition; } set { GetComponent<RectTransform>().anchoredPosition = new Vector2(value.x, value.y); m_anchoredPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, transform.localPosition.z); } }
	public Vector3 anchoredPosition3D { get { return m_anchoredPosition; } set { GetComponent<RectTransform>().anchoredPosition3D = new Vector3(value.x, value.y, value.z); m_anchoredPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, transform.localPosition.z); } }

	[SerializeField]
	public int viewMode = 1;

	/// <summary>
	/// Shared by every block: while it is true, any block whose selectUnits is false is greyed in
	/// SetViewMode.
	/// </summary>
	public static bool selectUnitsMode = false;

	void Awake () {
	}

	public override void ResetControlComponents(){
		m_showPanel = null;
		unitImage = null;
		unitImage2 = null;
		unitImageMask = null;
		subImagePt = null;
		subImage = null;
		subHpBack = null;
		subHp = null;
		hpImage = null;
		mpImage = null;
		spImage = null;
		staPanle = null;

		for(int i = 0; i < 12; i++) {m_ImageU[i] = null;}
		SetControlComponents ();
	}

	public override void SetControlComponents(){
		unitImage = CheckComponents<Image> (unitImage, "Panel/unitPanel/unitImage");
		unitImage2 = CheckComponents<Image>(unitImage2, "Panel/unitPanel/unitImage/unitImage2");
		unitImageMask = CheckGameObjects (unitImageMask, "Panel/unitPanel");
		m_showPanel = CheckGameObjects (m_showPanel, "Panel");
		subImagePt = CheckGameObjects (subImagePt, "Panel/memberStatus_sub");
		subImage = CheckComponents<Image> (subImage, "Panel/memberStatus_sub/subImage");
		subHpBack = CheckComponents<Image>(subHpBack, "Panel/memberStatus_sub/subHpBack");
		subHp = CheckComponents<Image>(subHp, "Panel/memberStatus_sub/subHp");
		hpImage =CheckComponents<valueBarControl>(hpImage, "Panel/memberStatus_numPanel/hpImage");
		mpImage =CheckComponents<valueBarControl>(mpImage, "Panel/memberStatus_numPanel/mpImage");
		spImage =CheckComponents<valueSpControl>(spImage, "Panel/memberStatus_numPanel/spImage");
		staPanle= CheckGameObjects (staPanle, "Panel/staPanel");
		numPanel= CheckGameObjects (numPanel, "Panel/memberStatus_numPanel");

		for(int i = 0; i < 6; i++) {
			m_ImageU [i] = CheckComponents<Image> (m_ImageU [i], "Panel/staPanel/memberStatus_staPanelB/Image" + i);
		}
		for(int i = 6; i < 12; i++) {
			m_ImageU [i] = CheckComponents<Image> (m_ImageU [i], "Panel/staPanel/memberStatus_staPanelU/Image" + i);
		}
	}


	void Start () {
		SetControlComponents ();
		SetViewMode ();
	}

	void Update ()
	{
		faceUpdate ();

	}

	public void SetViewMode(int n){
		this.viewMode = n;
		SetViewMode ();
	}

	public void SetViewMode ()
	{
		// The portrait turns grey (0.6) only when the global mode is on and this block is not a
		// selectable unit. Otherwise it stays full white.
		if ( selectUnitsMode) {
			if ( selectUnits ) {
				//ユニット選択
				unitImage.color = new Color(1.0f, 1.0f, 1.0f, 1f);
			} else {
				unitImage.color = new Color(0.6f, 0.6f, 0.6f, 1f);
			}
		} else {
			unitImage.color = new Color(1.0f, 1.0f, 1.0f, 1f);
		}
		
		// Modes 0 and 1 differ only in the portrait's vertical offset. Mode 2 is a short 65-high
		// row without the status panel, and mode 3 is a portrait-only 80×65 tile. Any other value
		// leaves the layout untouched.
		switch (viewMode) {
		case 0:
			GetComponent<RectTransform> ().sizeDelta =new Vector2 (210, 160);
			unitImage.GetComponent<RectTransform> ().anchoredPosition =new Vector2 (0, -20);
			unitImageMask.GetComponent<RectTransform> ().sizeDelta =new Vector2 (110, 160);
			unitImageMask.SetActive (true);
			staPanle.SetActive (true);
			numPanel.SetActive (true);
			subImagePt.SetActive (false);
			break;
		case 1:
			GetComponent<RectTransform> ().sizeDelta =new Vector2 (210, 160);
			unitImage.GetComponent<RectTransform> ().anchoredPosition =new Vector2 (0, -40);
			unitImageMask.GetComponent<RectTransform> ().sizeDelta =new Vector2 (110, 160);
			unitImageMask.SetActive (true);
			staPanle.SetActive (true);
			numPanel.SetActive (true);
			subImagePt.SetActive (false);
			break;
		case 2:
			GetComponent<RectTransform> ().sizeDelta =new Vector2 (210, 65);
			unitImage.GetComponent<RectTransform> ().anchoredPosition =new Vector2 (0, -60);
			unitImageMask.GetComponent<RectTransform> ().sizeDelta =new Vector2 (110, 65);
			unitImageMask.SetActive (true);
			staPanle.SetActive (false);
			numPanel.SetActive (true);
			subImagePt.SetActive (false);
			break;
		case 3:
			GetComponent<RectTransform> ().sizeDelta =new Vector2 (80, 65);
			unitImage.GetComponent<RectTransform> ().anchoredPosition =new Vector2 (-22.5f, -60);
			unitImageMask.GetComponent<RectTransform> ().sizeDelta =new Vector2 (80, 65);
			unitImageMask.SetActive (true);
			staPanle.SetActive (false);
			numPanel.SetActive (false);
			subImagePt.SetActive (false);
			break;

		}
	}
	public void allReset(){

		m_chardata = null;
		isShow = false;
		selected = true;
		subImagePt.SetActive (false);
	}

	public void show(CharaDataSet c,LimitBreak lb)
	{
		// The layout is reapplied on every show, so changes to viewMode or selectUnitsMode made
		// before the call take effect.
		this.SetViewMode();
		m_chardata = c;
		m_limitBreak = lb;

		drawUpdate();
		// Passing a null character hides the block just as hide does, but the new limit-break
		// value is kept.
		if(m_chardata!=null){
			showhide (true);
		}else{
			showhide (false);
		}
	}


	public void hide(){
		m_chardata = null;
		showhide (false);

	}

	public void showhide(bool b)
	{
		isShow = b;
		m_showPanel.SetActive(b);
	}

	public void drawUpdate(){
		if (m_chardata != null) {
			Debug.Log("m_chardata="+m_chardata.HPmax);
			hpImage.Set (m_chardata.HP, m_chardata.HPmax);
			mpImage.Set (m_chardata.MP, m_chardata.MPmax);
			spImage.Set (m_chardata.sp.now, m_chardata.sp.max);
			//バフ
			for(int i=0;i<6;i++){
				m_ImageU [i].enabled = false;
				// Only the first six buffs get icons, loaded from Resources under skillIcon. An
				// entry whose getPanelName is null leaves its slot disabled.
				if(i<m_chardata.buff.data.Count){
					string str = m_chardata.buff.data [i].getPanelName ();
					if (str != null) {
						m_ImageU [i].sprite = Resources.Load<Sprite>("skillIcon/"+str);
						m_ImageU [i].enabled = true;
					}
				}

			}
			// Debuffs fill slots 6–11 by the same rule.
			for (int i = 0; i < 6; i++) {
				m_ImageU [i + 6].enabled = false;
				if(i<m_chardata.debuff.data.Count){
					string str = m_chardata.debuff.data [i].getPanelName ();
					if (str != null) {
						m_ImageU [i + 6].sprite = Resources.Load<Sprite>("skillIcon/"+str);
						m_ImageU [i + 6].enabled = true;
					}
				}
			}
		}
	}



	//SubImage使用時に色を変更する。
	public void SetColor(Color c){
		unitImage.color = c;
		subImage.color = c;
		subHpBack.color = c;
		subHp.color = c;
	}


	public void SetFaceSwap(int n){
		//顔チェンジ
		//n == -1 デフォ
		if (m_chardata != null) {
			// -1 clears the override so that the sprite set by faceUpdate shows again. Any other n
			// loads a path such as memberFace/<image[0]>.07 for n 7, which the Image draws in
			// place of its sprite.
			if (n == -1) {
				unitImage.overrideSprite =null;
			} else {
				string faceStr = string.Format ("memberFace/{0}.{1:D2}", m_chardata.image [0], n);
				unitImage.overrideSprite = Resources.Load<Sprite> (faceStr);
			}
		}

	}

	public void faceUpdate(){
		if (m_chardata != null) {

			// The HP bar's fill ratio picks the face: 0 or less gives 1, up to 0.25 gives 6, up to
			// 0.5 gives 5, and anything above gives 4.
			float hp =hpImage.ImageTarget1.fillAmount;
			faceNumber = 4;
			if (hp <= 0) {
				faceNumber = 1;
			} else if (hp <= 0.25f) {
				faceNumber = 6;
			} else if (hp <= 0.5f) {
				faceNumber = 5;
			} else if (hp <= 1.0f) {
				faceNumber = 4;
			}

			// Petrification overrides the HP face. Because 14 lies outside 4–6, a limit break
			// never shifts it.
			if (m_chardata.stoneCold) {
				faceNumber = 14;
			}
			if (faceNumber >= 4 && faceNumber <= 6) {
				// An active limit break moves faces 4–6 to 9–11. For example, a fill of 0.3 gives
				// 5, which becomes 10, so the path ends in .10.
				if (m_limitBreak.breakCounter > 0) {
					faceNumber += 5;
				}
			}

			string faceStr = string.Format ("memberFace/{0}.{1:D2}.png", m_chardata.image [0], faceNumber);
			// The sprite is renamed to the path with .png, and then a new sprite is loaded from
			// the path without it.
			if (unitImage.sprite.name != faceStr) {
				unitImage.sprite.name = faceStr;


				string faceStr2 = string.Format ("memberFace/{0}.{1:D2}", m_chardata.image [0], faceNumber);
				unitImage.sprite = Resources.Load<Sprite> (faceStr2);
			}
		}
	}

	public void stopShake(){
		if(m_task!=null){
			StopCoroutine (m_task);
		}
		m_task = null;
		// Restores the cached rest position, since a stopped coroutine never reaches its own
		// reset.
		transform.localPosition =new Vector3 (m_anchoredPosition.x,m_anchoredPosition.y,m_anchoredPosition.z);

	}
	/// <summary>
	/// Any running shake is stopped first, so only one coroutine moves the block at a time.
	/// </summary>
	public void startShake(float tim,Vector3 am,UnityEngine.Events.UnityAction ac){
		if(m_task!=null){
			StopCoroutine (m_task);
		}
		m_task = StartCoroutine (execShake (tim,am,ac));
	}
	public IEnumerator execShake(float tim,Vector3 am,UnityEngine.Events.UnityAction ac){
		float time = 0;

		transform.localPosition = new Vector3 (m_anchoredPosition.x,m_anchoredPosition.y,m_anchoredPosition.z);

		// Each frame places the block at a random offset within ±am on each axis around the cached
		// rest position. The loop ends once the summed deltaTime exceeds tim.
		while(time<=tim){
			transform.localPosition =new Vector3 (m_anchoredPosition.x+UnityEngine.Random.Range(-am.x,am.x),
				m_anchoredPosition.y+UnityEngine.Random.Range(-am.y,am.y),
				m_anchoredPosition.z+UnityEngine.Random.Range(-am.z,am.z));

			time += Time.deltaTime;
			yield return 0;
		}
		// The block is snapped back to rest before the callback runs, so a chained shake starts
		// from the rest position.
		transform.localPosition =new Vector3 (m_anchoredPosition.x,m_anchoredPosition.y,m_anchoredPosition.z);

		if (ac != null) {
			ac.Invoke ();
		}
		yield return 0;
	}
}
