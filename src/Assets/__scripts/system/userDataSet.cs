/*
 * Holds the saved player data and fills it for a new game from the master data that OnExternalLoad
 * has gd load. OnInit copies characters, skills and bag items, seats the first characters in the
 * party slots, puts each character's skills on palette 0 and sets the starting gold.
 */
using System;
using System.Collections.Generic;

// ユーザーデータ(セーブ対象)
[Serializable]
public class userDataSet {
	public List<CharaDataSet>	CharaData;			// キャラクター
	public List<SkillDataSet>	SkillData;			// スキル
	public List<ItemDataSet>	userItem;			// 所持品
	public int					usedItemCount;		// 使用中の所持枠
	public GameDataSet			GameData;			// ゲーム進行
	public PlayerPartyDataSet	PlayerPartyData;	// パーティ編成
	public QuestDataSet			QuestData;			// 実行中のクエスト

	public userDataSet() {
		CharaData = new List<CharaDataSet>();
		SkillData = new List<SkillDataSet>();
		userItem = new List<ItemDataSet>();
		usedItemCount = 0;
		GameData = new GameDataSet();
		PlayerPartyData = new PlayerPartyDataSet();
		QuestData = new QuestDataSet();
	}

	// マスターデータの読み込み
	public void OnExternalLoad(gameDatas gd) {
		gd.loadDataSet<ItemDataSet>();
		gd.loadDataSet<SkillDataSet>();
		gd.loadDataSet<MonsterDataSet>();
		gd.loadDataSet<CharaDataSet>();
		gd.loadDataSet<MStoneDataSet>();
		gd.loadDataSet<MonsterPartyDataSet>();
	}

	// 新しいゲームのデータ
	public void OnInit() {
		// A game that already has characters is left as it is.
		if (CharaData.Count > 0) {
			return;
		}
		gameDatas gd = gameDatas.Instance;
		foreach (var d in gd.getExtData<CharaDataSet>() ?? new List<CharaDataSet>()) {
			CharaData.Add(new CharaDataSet(d));
		}
		foreach (var d in gd.getExtData<SkillDataSet>() ?? new List<SkillDataSet>()) {
			SkillData.Add(new SkillDataSet(d));
		}
		foreach (var d in gd.getExtData<ItemDataSet>() ?? new List<ItemDataSet>()) {
			// Only items with a bag count go in. Each gets its list position as index, and items
			// other than type 1 also get a unique number.
			if (d.count[1] > 0) {
				ItemDataSet it = d.CreateItem2(d.type != 1);
				it.index = userItem.Count;
				userItem.Add(it);
			}
		}
		usedItemCount = userItem.Count;
		for (int ii = 0; ii < CharaData.Count && ii < PlayerPartyData.member.Count; ii++) {
			PlayerPartyData.member[ii] = ii;
		}
		foreach (var cd in CharaData) {
			// キャラのスキルを戦闘パレットへ
			foreach (var sd in SkillData.FindAll(a => a.characters == cd.id)) {
				// Each skill goes into the first palette slot whose id is -1.
				cd.palette[0].PaletteSet(cd.palette[0].skills.FindIndex(a => a.id == -1), sd);
			}
			cd.SetAllStatus();
			cd.status.hp.Max();
			cd.status.mp.Max();
		}
		GameData.gold = 1000;
	}
}
