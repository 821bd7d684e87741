/*
 * One row of the skill list: it finds its child text, image and value widgets by path and, through
 * DataDraw, shows a skill's name, icon, MP use, level-up cost, recast time and level. DataDraw
 * also keeps the skill in skillData, which the editing window reads back when the row is clicked.
 */
using UnityEngine;

using CoreSystem;
using DG.Tweening;

using UnityEngine.UI;

public class SkillWideHandler : ComponentsControlBase {
	
	public Image Image;
	public Image IconImage;
	public Text NameText;
	public Text MemoText;
	public valueSetControl PowerText;
	public valueSetControl MpText;
	public valueSetControl CostText;
	public valueSetControl RtText;
	public valueSetControl LevelText;
	
	/// <summary>
	/// Not serialized, so the reference exists only at runtime after DataDraw.
	/// </summary>
	[System.NonSerialized]
	public SkillDataSet skillData;

	public SkillWideHandler() {
	}
	
	public override void ResetControlComponents() {

		Image = null;
		IconImage = null;
		NameText = null;
		MemoText = null;
		PowerText = null;
		MpText = null;
		CostText = null;
		RtText = null;
		LevelText = null;
		
		SetControlComponents();
	}
	


	public override void SetControlComponents() {

		Image = CheckComponents<Image>(Image, "Panel/Image");
		IconImage = CheckComponents<Image>(IconImage, "Panel/IconImage");
		NameText = CheckComponents<Text>(NameText, "NameText");
		MemoText = CheckComponents<Text>(MemoText, "MemoText");
		PowerText = CheckComponents<valueSetControl>(PowerText, "PowerText");
		MpText = CheckComponents<valueSetControl>(MpText, "MpText");
		CostText = CheckComponents<valueSetControl>(CostText, "CostText");
		RtText = CheckComponents<valueSetControl>(RtText, "RtText");
		LevelText = CheckComponents<valueSetControl>(LevelText, "LevelText");
	}
	
	// Use this for initialization
	void Start () {

		
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void DataDraw(SkillDataSet d){

		skillData = d;
		
		NameText.text = skillData.name;
		MemoText.text = string.Empty;
		
		// Only the first icon entry is used; the sprite is loaded from Resources under icons/, and
		// a missing file leaves the sprite null.
		string iconpass = string.Format( "icons/{0}" , skillData.icon[0] );
		IconImage.sprite = Resources.Load<Sprite>(iconpass);
		
			PowerText.Set(0);
			MpText.Set(skillData.useMP);
			CostText.Set(skillData.CheckLevelUpUsePoint ());
			RtText.Set(skillData.recastBasic);
			LevelText.Set(skillData.level);

	}
	

}
