/*
 * Shows and hides the HP sliders and name plate for the enemy group at index G in the
 * MobController's party. Start caches the controller and hides every bar, so it must run before
 * either gauge method.
 */
using UnityEngine;
using System.Collections.Generic;	//怪物用

using UnityEngine.UI;

namespace BattleSystem{
public class MobHpBars : MonoBehaviour {
	
	public List<GameObject> HpBars;
	public Text namePlate;
	public bool viewMode;
	public int G;
	
	//敵データ
	private MobController mobCon;
	
	// Use this for initialization
	void Start () {

		// 怪物データの取得
		mobCon = GameObject.Find("MobController").GetComponent<MobController>();

		//HPバーの表示をまとめて消す
		foreach(GameObject HpBar in HpBars){HpBar.SetActive(false);}
		
		

	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	/// <summary>
	/// HPゲージ表示
	/// </summary>
	public void ShowGauge(){

		//HPバーの表示をまとめて消す
		foreach(GameObject HpBar in HpBars){HpBar.SetActive(false);}
		
		
		//モンスターのList
		int i=0;
		// Bars are filled in monster order, one per monster; bars beyond the group's size stay
		// hidden from the reset above.
		foreach(MonsterDataSet mm in mobCon.monsterParty.member[G].monsterData){
				HpBars[i].GetComponent<Slider>().value = (float)mm.HPPer;
			HpBars[i].SetActive(true);
			
			i++;
		}
		// A group id of -1 leaves the name plate as it was.
		if( mobCon.monsterParty.member[G].id != -1 ){
			namePlate.text = mobCon.monsterParty.member[G].monsterData[0].name;
			namePlate.enabled = true;
		}
	}
	
	public void HideGauge(){
		for(int i = 0; i < mobCon.monsterParty.member[G].monsterData.Count; i ++){ HpBars[i].SetActive(false);	}
		
		namePlate.enabled = false;
	}
	
}
}
