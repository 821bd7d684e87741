/*
 * Fills and toggles an information window that describes up to three enemy groups from the
 * MobController's party. Start caches the panel, the main menu and the controller, then hides the
 * window. onShowWindow hides the window, clears the main menu's mobSelectMode, rebuilds every
 * panel through onShowInit and only then enables the canvas. onShowInit first resets all slots to
 * blank, then writes each non-empty group's per-monster bars, stat-change arrows and buff icons,
 * plus a header taken from the group and its first monster. getSize and getName turn size codes
 * and effect ids into display text and icon file names.
 */
using UnityEngine;
using System.Collections.Generic;

//UIを弄るなら
using UnityEngine.UI;

namespace BattleSystem{
public class MobInfoWindow : MonoBehaviour {

	private binaryLoad.LoadType Bun;


	public MonsterPartyDataSet Mobs;
	public MonsterPartyDataSet Mons;

	//敵データ
	private MobController MobData;
	/// <summary>
	/// Indexed directly by a monster's tribe value, so tribe 0 shows the first entry and valid
	/// values run from 0 to 5.
	/// </summary>
	private string[] tribes = {"ネイチャー種", "アクアティック種", "アンデッド種", "ヴァリアント種", "ソリッド種", "ドラゴン種"};
	/// <summary>
	/// Label letters for individual monsters, indexed by identifier minus one: identifier 1 gives Ａ
	/// and 27 gives α. The 72 entries cover identifiers 1 to 72.
	/// </summary>
	private string[] alphabet = {
		"Ａ", "Ｂ", "Ｃ", "Ｄ", "Ｅ", "Ｆ", "Ｇ", "Ｈ", "Ｉ", "Ｊ", "Ｋ", "Ｌ", "Ｍ", "Ｎ", "Ｏ", "Ｐ", "Ｑ", "Ｒ", "Ｓ", "Ｔ", "Ｕ", "Ｖ", "Ｗ", "Ｘ", "Ｙ", "Ｚ",
		"α", "β", "γ", "δ", "ε", "ζ", "η", "θ", "ι", "κ", "λ", "μ", "ν", "ξ", "ο", "π", "ρ", "σ", "τ", "υ", "φ", "χ", "ψ", "ω",
		"Б", "Д", "Ё", "Ж", "З", "И", "Й", "К", "Л", "П", "У", "Ф", "Ц", "Ч", "Ш", "Щ", "Ъ", "Ы", "Ь", "Э", "Ю", "Я"
	};

	//ウィンドウを弄るなら////////////////////////////////
	public List<GameObject> infos;
	//////////////////////////////////////////////////
	
	//ヘッダウィンドウを消すなら////////////////////////////
	public GameObject main;
	//////////////////////////////////////////////////
	
	private mainmenu mm;


	private static Dictionary<string, int> alt;

	// Use this for initialization
	void Start () {
		// Overwrites whatever the inspector assigned to main, and every later lookup walks this
		// infoPanel child.
		main = this.gameObject.transform.FindChild ("infoPanel").gameObject;
		// Must be found before onHideWindow below, because that method writes to the main menu's
		// mobSelectMode.
		mm = GameObject.Find ("MainMenu").GetComponent<mainmenu> ();

		//敵データ
		MobData = GameObject.Find("MobController").GetComponent<MobController>();

		onHideWindow ();

		Debug.Log ("info.Start();");
		
	}
	public void onShowInit () {
		
		// Rebuilt on every call so that repeated openings don't keep appending the same three
		// panels.
		infos = new List<GameObject>();

		// grades and colors are parallel arrays: resistance level n shows grades[n] in colors[n].
		// Both have nine entries, covering levels 0 to 8.
		string[] grades = {"S", "A", "B", "C", "D", "E", "F", "G", "H"};
		string[] colors = {"FFD700", "DC143C", "32CD32", "87CEEB", "FFFFFF", "FFCCCC", "FFAAAA", "FF8888", "FF6666"};

		// Every direct child of the panel is expected to hold a mobImage and the panels M00Panel
		// to M04Panel; their portraits and bar frames start hidden.
		foreach (Transform parts in main.transform) {
			parts.FindChild ("mobImage").GetComponent<Image> ().enabled = false;

			List<GameObject> mons = new List<GameObject> ();
			for (int i = 0; i < 5; i++) {
				mons.Add (parts.transform.FindChild (string.Format ("M{0:D2}Panel", i)).gameObject);
				mons [i].transform.FindChild ("bars").GetComponent<Image> ().enabled = false;
			}

	
		}
		// The three group panels, G0info to G2info, are each cleared to five blank monster slots
		// and deactivated, so groups absent from the party stay hidden.
		for(int j = 0; j < 3; j ++){
		 
			infos.Add(main.transform.FindChild(string.Format("G{0}info", j)).gameObject);
			
			List<GameObject> mons = new List<GameObject>();
			
			//初期表示
			for(int i = 0; i < 5; i++){
				Debug.Log(j + "組" + i + "番初期化中.....");
				mons.Add(infos[j].transform.FindChild(string.Format("M{0:D2}Panel", i)).gameObject);
				
				mons[i].transform.FindChild("dent").GetComponent<Text>().text = null;
				
				mons[i].transform.FindChild("bars/HP").GetComponent<Slider>().value = 0;
				mons[i].transform.FindChild("bars/MP").GetComponent<Slider>().value = 0;
				
				mons[i].transform.FindChild("Fall/HP").GetComponent<Image>().enabled = false;
				mons[i].transform.FindChild("Fall/MP").GetComponent<Image>().enabled = false;
				mons[i].transform.FindChild("Fall/POW").GetComponent<Image>().enabled = false;
				mons[i].transform.FindChild("Fall/DEF").GetComponent<Image>().enabled = false;
				mons[i].transform.FindChild("Fall/AGI").GetComponent<Image>().enabled = false;
				mons[i].transform.FindChild("Fall/TEC").GetComponent<Image>().enabled = false;
				mons[i].transform.FindChild("Fall/MAG").GetComponent<Image>().enabled = false;
				mons[i].transform.FindChild("Fall/SHE").GetComponent<Image>().enabled = false;
				
				mons[i].transform.FindChild("Rise/HP").GetComponent<Image>().enabled = false;
				mons[i].transform.FindChild("Rise/MP").GetComponent<Image>().enabled = false;
				mons[i].transform.FindChild("Rise/POW").GetComponent<Image>().enabled = false;
				mons[i].transform.FindChild("Rise/DEF").GetComponent<Image>().enabled = false;
				mons[i].transform.FindChild("Rise/AGI").GetComponent<Image>().enabled = false;
				mons[i].transform.FindChild("Rise/TEC").GetComponent<Image>().enabled = false;
				mons[i].transform.FindChild("Rise/MAG").GetComponent<Image>().enabled = false;
				mons[i].transform.FindChild("Rise/SHE").GetComponent<Image>().enabled = false;
				
				// Each slot has twelve icon positions for buffs and twelve for debuffs; the fill
				// loops below address these positions by effect index.
				for(int k = 0; k < 12; k ++){
					mons[i].transform.FindChild(string.Format("Debuff/buff{0:D2}", k)).GetComponent<Image>().enabled = false;
					mons[i].transform.FindChild(string.Format("Buff/buff{0:D2}", k)).GetComponent<Image>().enabled = false;
				}
			}
			infos[j].SetActive(false);

		}

		//俺たちのモンスターのList
		List<Members> monsterParty = MobData.monsterParty.member;
		Debug.Log("member.Count = "+ monsterParty.Count);
		for(int pt = 0; pt < monsterParty.Count; pt++){
			// Only the first three groups are shown, matching the three panels cleared above.
			if(pt > 2){ break; }
			// An empty group keeps its deactivated, blank panel.
			if(monsterParty[pt].monsterData.Count == 0){ continue; }
			
			infos[pt].SetActive(true);
			// Level and Species are overwritten for each monster, so the header shows the last
			// monster's level and tribe.
			int Level = 0;
			int Species = 0;

			List<MonsterDataSet> md = monsterParty[pt].monsterData;
			Debug.Log(md[0].name);
			//モンスターのList
			List<GameObject> mons = new List<GameObject>();
			// Each monster fills the panel at its own list index, so a group is expected to hold
			// at most five monsters.
			for(int i = 0; i < md.Count; i ++){
				mons.Add(infos[pt].transform.FindChild(string.Format("M{0:D2}Panel", i)).gameObject);
				
				//Infomation初期化を表示を整える

				Level = md[i].level;
				
				//種族よ
				Species = md[i].tribe;

				mons[i].transform.FindChild("dent").GetComponent<Text>().text = alphabet[md[i].identifier - 1];
				
				mons[i].transform.FindChild("bars").GetComponent<Image>().enabled = true;
				// The sliders receive a value from 0 to 100; for example, hp now 30 with max 120
				// gives 25.
				mons[i].transform.FindChild("bars/HP").GetComponent<Slider>().value = 100 * md[i].status.hp.now / md[i].status.hp.max;
				mons[i].transform.FindChild("bars/MP").GetComponent<Slider>().value = 100 * md[i].status.mp.now / md[i].status.mp.max;
				
				// Each stat-lowering effect code present on the monster lights its matching Fall
				// arrow. The Rise arrows below work the same way for stat-raising codes.
				if(md[i].fall.FindBuff("WE001")){ mons[i].transform.FindChild("Fall/HP" ).GetComponent<Image>().enabled = true;}
				if(md[i].fall.FindBuff("WE002")){ mons[i].transform.FindChild("Fall/MP" ).GetComponent<Image>().enabled = true;}
				if(md[i].fall.FindBuff("WE003")){ mons[i].transform.FindChild("Fall/POW").GetComponent<Image>().enabled = true;}
				if(md[i].fall.FindBuff("WE004")){ mons[i].transform.FindChild("Fall/DEF").GetComponent<Image>().enabled = true;}
				if(md[i].fall.FindBuff("WE005")){ mons[i].transform.FindChild("Fall/AGI").GetComponent<Image>().enabled = true;}
				if(md[i].fall.FindBuff("WE006")){ mons[i].transform.FindChild("Fall/TEC").GetComponent<Image>().enabled = true;}
				if(md[i].fall.FindBuff("WE007")){ mons[i].transform.FindChild("Fall/MAG").GetComponent<Image>().enabled = true;}
				if(md[i].fall.FindBuff("WE008")){ mons[i].transform.FindChild("Fall/SHE").GetComponent<Image>().enabled = true;}
				
				if(md[i].rise.FindBuff("ST001")){ mons[i].transform.FindChild("Rise/HP" ).GetComponent<Image>().enabled = true;}
				if(md[i].rise.FindBuff("ST002")){ mons[i].transform.FindChild("Rise/MP" ).GetComponent<Image>().enabled = true;}
				if(md[i].rise.FindBuff("ST003")){ mons[i].transform.FindChild("Rise/POW").GetComponent<Image>().enabled = true;}
				if(md[i].rise.FindBuff("ST004")){ mons[i].transform.FindChild("Rise/DEF").GetComponent<Image>().enabled = true;}
				if(md[i].rise.FindBuff("ST005")){ mons[i].transform.FindChild("Rise/AGI").GetComponent<Image>().enabled = true;}
				if(md[i].rise.FindBuff("ST006")){ mons[i].transform.FindChild("Rise/TEC").GetComponent<Image>().enabled = true;}
				if(md[i].rise.FindBuff("ST007")){ mons[i].transform.FindChild("Rise/MAG").GetComponent<Image>().enabled = true;}
				if(md[i].rise.FindBuff("ST008")){ mons[i].transform.FindChild("Rise/SHE").GetComponent<Image>().enabled = true;}
				
				// Debuff icons fill positions in list order, starting at buff00; each sprite is
				// loaded from the file name that getName maps the effect id to.
				for(int j = 0; j < md[i].debuff.data.Count; j++){
					mons[i].transform.FindChild(string.Format("Debuff/buff{0:D2}", j)).GetComponent<Image>().sprite = binaryLoad.loadPng2Sprite(getName(md[i].debuff.data[j].id), 0.5f, 0.5f, binaryLoad.LoadType.Auto);
					mons[i].transform.FindChild(string.Format("Debuff/buff{0:D2}", j)).GetComponent<Image>().enabled = true;
				}
				
				for(int j = 0; j < md[i].buff.data.Count; j++){
					mons[i].transform.FindChild(string.Format("Buff/buff{0:D2}", j)).GetComponent<Image>().sprite = binaryLoad.loadPng2Sprite(getName(md[i].buff.data[j].id), 0.5f, 0.5f, binaryLoad.LoadType.Auto);
					mons[i].transform.FindChild(string.Format("Buff/buff{0:D2}", j)).GetComponent<Image>().enabled = true;
				}
			}

			//先頭にレベルとか入れるか
			infos[pt].transform.FindChild("mobImage").GetComponent<Image>().sprite = binaryLoad.loadPng2Sprite("btlMob/" + MobData.MonsterData[monsterParty[pt].id].image[1], 0.5f, 0.5f, Bun);
			infos[pt].transform.FindChild("mobImage").GetComponent<Image>().enabled = true;

			// Lv.{0,3} right-aligns the level in three characters, so level 7 shows as "Lv.  7".
			infos[pt].transform.FindChild("level")      .GetComponent<Text>().text = string.Format("Lv.{0,3}", Level);
			infos[pt].transform.FindChild("tribe")      .GetComponent<Text>().text = string.Format("{0}/ID:{1}", tribes[Species], monsterParty[pt].id);

			infos[pt].transform.FindChild("name")       .GetComponent<Text>().text = string.Format("{0}", MobData.MonsterData[monsterParty[pt].id].name);
			infos[pt].transform.FindChild("count")      .GetComponent<Text>().text = string.Format("×{0}", MobData.monsterParty.member[pt].monsterData.Count);
			// The size and all the stats below come only from the group's first monster.
			infos[pt].transform.FindChild("size")       .GetComponent<Text>().text = string.Format("　{0}", getSize(md[0].size));
			// The format sets a minimum width of 4 with thousands separators: 56 becomes "  56"
			// and 1234 becomes "1,234".
			infos[pt].transform.FindChild("pow")        .GetComponent<Text>().text = string.Format("{0,4:#,0}", md[0].status.pow);
			infos[pt].transform.FindChild("def")        .GetComponent<Text>().text = string.Format("{0,4:#,0}", md[0].status.def);
			infos[pt].transform.FindChild("agi")        .GetComponent<Text>().text = string.Format("{0,4:#,0}", md[0].status.agi);
			infos[pt].transform.FindChild("tec")        .GetComponent<Text>().text = string.Format("{0,4:#,0}", md[0].status.tec);
			infos[pt].transform.FindChild("mnd")        .GetComponent<Text>().text = string.Format("{0,4:#,0}", md[0].status.mnd);
			infos[pt].transform.FindChild("she")        .GetComponent<Text>().text = string.Format("{0,4:#,0}", md[0].status.she);
			infos[pt].transform.FindChild("predisposition")        .GetComponent<Text>().text = string.Format("{0}", md[0].constitution);
			infos[pt].transform.FindChild("weakness")        .GetComponent<Text>().text = string.Format("{0}", md[0].weakness);
			for(int i = 0; i < md[0].resist.Count; i++){
				// CheckStatusLevel returns an index into grades and colors; level 0 writes S in
				// color FFD700 into res00, then res01 and so on for each resistance.
				int n = md[0].CheckStatusLevel(i);
				infos[pt].transform.FindChild(string.Format("res{0:D2}", i)).GetComponent<Text>().text = string.Format("<color=#{0}>{1}</color>", colors[n], grades[n]); 
			}
		}

		return;
		
}
	/// <summary>
	/// 開閉
	/// </summary>

	///表示させる////////////////////////////////////////////////////////////////////
	public void onShowWindow(){
		
		
		// Hiding first sets mobSelectMode to true, so the next line must come after it to leave
		// the flag false while the window is open.
		onHideWindow();
		mm.mobSelectMode = false;
		// The panels are refilled before the canvas is enabled, so the contents from the last
		// opening are replaced before the window becomes visible.
		onShowInit ();
		
		//パネルを表示
		this.GetComponent<Canvas>().enabled = true;
		Debug.Log ("onShowWindow");
		
		return;
	}
	
	///隠れちゃう////////////////////////////////////////////////////////////////////
	public void onHideWindow(){
		//パネルを隠すとか////////////////
		this.GetComponent<Canvas>().enabled = false;
		// Closing the window sets the main menu's mobSelectMode back to true.
		mm.mobSelectMode = true;
		Debug.Log ("onHideWindow()");
		return;
	}
	
/// <summary>
/// Maps size codes 0 to 3 to the full-width letters Ｓ, Ｍ, Ｌ and Ｘ; any other code yields an empty
/// string.
/// </summary>
private string getSize(int n)
{
	string buf = string.Empty;
	switch(n){
	case 0:
		buf = "Ｓ";
		break;
	case 1:
		buf = "Ｍ";
		break;
	case 2:
		buf = "Ｌ";
		break;
	case 3:
		buf = "Ｘ";
		break;

	}
	return buf;
}

///////////////////////////////////////////////////////////////////////////////////////
// アイコン画像取得
///////////////////////////////////////////////////////////////////////////////////////
	private string getName(string id)
	{
		string name = string.Empty;
		switch(id){
		case "BU027":
		case "BU028":
			name = "sk00_000";
			break;
		case "DE024":
			name = "sk00_010";
			break;
		case "DE025":
			name = "sk00_020";
			break;
		case "DE026":
			name = "sk00_030";
			break;
		case "DE027":
			name = "sk00_040";
			break;
		case "DE028":
			name = "sk00_050";
			break;
			
		case "BU029":
			name = "sk02_140";
			break;
			
		case "BU022":
		case "BU026":
		case "BU057":
			name = "sk12_000";
			break;
		case "BU018":
			name = "sk13_000";
			break;
		case "BU055":
			name = "sk14_000";
			break;
		case "BU015":
		case "BU054":
			name = "sk15_000";
			break;
		case "BU059":
			name = "sk16_000";
			break;
		case "BU025":
		case "BU058":
			name = "sk17_000";
			break;
		case "BU001":
		case "BU056":
			name = "sk18_000";
			break;
		case "BU019":
		case "BU031":
			name = "sk19_000";
			break;
		case "BU020":
		case "BU030":
			name = "sk20_000";
			break;
		case "BU024":
			name = "sk21_000";
			break;
		case "BU032":
			name = "sk22_000";
			break;
		case "BU007":
			name = "sk23_000";
			break;
		case "BU008":
			name = "sk24_000";
			break;
		case "BU011":
			name = "sk25_000";
			break;
		case "BU060":
			name = "sk25_010";
			break;
		case "BU005":
			name = "sk26_000";
			break;
		case "BU006":
			name = "sk27_000";
			break;
		case "BU016":
		case "BU017":
			name = "sk31_000";
			break;
		case "BU003":
			name = "sk32_000";
			break;
		case "BU004":
			name = "sk33_000";
			break;
		case "BU013":
			name = "sk35_000";
			break;
		case "BU014":
			name = "sk36_000";
			break;
		case "BU040":
			name = "sk37_000";
			break;
		case "BU023":
		case "BU041":
			name = "sk37_010";
			break;
		case "BU042":
			name = "sk37_020";
			break;
		case "BU043":
			name = "sk37_030";
			break;
		case "BU044":
			name = "sk37_040";
			break;
		case "BU045":
			name = "sk37_050";
			break;
			
		case "BU012":
		case "BU034":
		case "BU047":
			name = "sk38_000";
			break;
		case "BU035":
		case "BU048":
			name = "sk38_010";
			break;
		case "BU036":
		case "BU049":
			name = "sk38_020";
			break;
		case "BU037":
		case "BU050":
			name = "sk38_030";
			break;
		case "BU038":
		case "BU051":
			name = "sk38_040";
			break;
		case "BU039":
		case "BU052":
			name = "sk38_050";
			break;
		case "BU053":
			name = "sk38_060";
			break;
		case "DE001":
			name = "sk60_000";
			break;
		case "DE002":
			name = "sk60_010";
			break;
		case "DE003":
			name = "sk61_000";
			break;
		case "DE004":
			name = "sk62_000";
			break;
		case "DE005":
			name = "sk62_010";
			break;
		case "DE006":
			name = "sk63_000";
			break;
		case "DE007":
			name = "sk64_000";
			break;
		case "DE008":
		case "DE031":
			name = "sk65_000";
			break;
		case "DE009":
			name = "sk66_000";
			break;
		case "DE010":
			name = "sk67_000";
			break;
		case "DE011":
		case "DE012":
			name = "sk69_000";
			break;
		case "DE013":
			name = "sk69_010";
			break;
		case "DE014":
		case "DE030":
			name = "sk70_000";
			break;
		case "DE015":
			name = "sk71_000";
			break;
		case "DE017":
			name = "sk72_000";
			break;
		case "DE016":
		case "DE022":
			name = "sk73_000";
			break;
		case "DE023":
			name = "sk74_000";
			break;
		}
		return name;
		
		}
	}
}
