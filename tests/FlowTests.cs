/*
 * Boots the game through World.Boot and walks RootManager's node graph by label, checking the
 * loaded scene, the saved node state and the log after each move. Go sets the next label, starts
 * the move and runs 100 frames, so the RootManagerEnd and RootManagerStart scenes in between
 * finish before the asserts. The other tests check the debug jump, the master tables and new-game
 * user data, and saving, loading and listing user save files through gameDatas.
 */
using System.IO;
using RootManagers;
using UnityEngine;
using Xunit;

// start and scene flow, game data tables, save files
public class FlowTests
{
	static RootManagerSaveSet Save { get { return gameDatas.Instance.rootManagerSave; } }

	static void Go(string label)
	{
		RootManager.nextRootNode(label);
		RootManager.goRootNode();
		Host.Run(100);
	}

	[Fact]
	public void StartRunsNodeZeroThenRoutesByLabel()
	{
		// World.Reset returns the data file path, and the save folder is looked for beside it.
		string data = World.Reset();
		World.Boot();
		Assert.True(File.Exists(Path.Combine(Path.GetDirectoryName(data), "SaveDatas", "systemdata.dat")));
		Assert.Equal("title2scene", Host.Scene);
		Assert.Equal("Title", Save.NodeName);
		// The start node's function is logged as Temp on the default node event class.
		Assert.Contains("execFunction= Temp, defaultNodeEventClass", Host.Log);

		// RootManagerEnd (Post event, label → out-node), RootManagerStart (Pre event, scene load)
		Go("battle");
		// From title node 0 the label "battle" leads to node 2, and the scene log shows the move
		// passing through both RootManager scenes before battle loads.
		Assert.Contains("RootManager.Next 0 --> 2", Host.Log);
		Assert.Equal(new[] { "title2scene", "RootManagerEnd", "RootManagerStart", "battle" }, Host.SceneLog.ToArray());
		Assert.Equal(2, Save.id);
		Assert.Equal("battle", Save.loadSceneName);
		Assert.Equal(4, Save.status);

		// the battle node's Post event (Temp3) chooses "town" when no label is given
		Go("");
		Assert.Equal(1, Save.id);
		Assert.Equal("town", Host.Scene);

		// a story node's scene event sets the story file from its sceneOptions
		Go("event2");
		Assert.Equal("avg", Host.Scene);
		Assert.Equal("event2", gameDatas.Instance.avgDataUser.filename);
		Assert.Equal(0, gameDatas.Instance.avgDataUser.indexNum);
		// isNode keeps the visited nodes in order: title 0, battle 2, town 1, then the story node
		// 5.
		Assert.Equal(new[] { 0, 2, 1, 5 }, Save.isNode.ToArray());
	}

	[Fact]
	public void SnapNodeReturnsToTheNodeBeforeIt()
	{
		World.Reset();
		World.Boot();
		Go("town");
		Go("save");
		Assert.Equal("saveload", Host.Scene);
		// snapNode records the node the save screen was opened from (town, 1), and an empty label
		// goes back there.
		Assert.Equal(1, Save.snapNode);
		Go("");
		Assert.Equal(1, Save.id);
		Assert.Equal("town", Host.Scene);
	}

	[Fact]
	public void DebugModeJumpsToTheNodeAsked()
	{
		World.Reset();
		World.Boot();
		// debug holds the node to jump to; a new RootManager with mode 99 acts on it and sets
		// debug back to -1.
		Save.debug = 4;
		new GameObject("RootManager").AddComponent<RootManager>().mode = 99;
		Host.Run(100);
		Assert.Equal(4, Save.id);
		Assert.Equal(-1, Save.debug);
		Assert.Equal("avg", Host.Scene);
		Assert.Equal("event1", gameDatas.Instance.avgDataUser.filename);

		// a node the graph does not hold: the flow stops there
		Save.debug = 99;
		new GameObject("RootManager").AddComponent<RootManager>().mode = 99;
		Host.Run(100);
		Assert.Equal(99, Save.id);
		// The scene stays on RootManagerStart and no exception is logged.
		Assert.Equal("RootManagerStart", Host.Scene);
		Assert.DoesNotContain(Host.Log, l => l.StartsWith("Exception"));
	}

	[Fact]
	public void MasterTablesAndNewGameData()
	{
		World.Reset();
		var gd = gameDatas.Instance;
		Assert.Equal(4, gd.getExtData<ItemDataSet>().Count);
		Assert.Equal(8, gd.getExtData<SkillDataSet>().Count);
		Assert.Equal(3, gd.getExtData<MonsterDataSet>().Count);
		Assert.Equal(3, gd.getExtData<CharaDataSet>().Count);
		Assert.Equal("RED", gd.getExtData<MStoneDataSet>()[0].abbreviation);
		// loadJsonDataSets reads the item table again and gives the same count as getExtData.
		Assert.Equal(4, gd.loadJsonDataSets<ItemDataSet>().Count);

		var ud = gd.userData;
		Assert.Equal(new[] { "アレン", "リナ", "ガイ" }, ud.CharaData.ConvertAll(c => c.name).ToArray());
		Assert.Equal(132, ud.CharaData[0].status.hp.now);
		// member holds character ids by place: the three characters in places 0 to 2 and -1 for
		// the empty places.
		Assert.Equal(new[] { 0, 1, 2, -1, -1, -1 }, ud.PlayerPartyData.member.GetRange(0, 6).ToArray());
		Assert.Equal(8, ud.SkillData.Count);
		Assert.Equal(new[] { "IT000", "IT001" }, ud.userItem.ConvertAll(i => i.id).ToArray());
		// count[1] is the bag count; the first item has an empty unique and the second a non-empty
		// one.
		Assert.Equal(3, ud.userItem[0].count[1]);
		Assert.Equal(string.Empty, ud.userItem[0].unique);
		Assert.NotEqual(string.Empty, ud.userItem[1].unique);
		Assert.Equal("治癒", ud.userItem[0].GetSkill().name);
		Assert.Equal(1000, ud.GameData.GetGold());
	}

	[Fact]
	public void UserDataRoundTripsThroughTheSaveFile()
	{
		string data = World.Reset();
		World.Boot();
		var gd = gameDatas.Instance;
		gd.userData.GameData.gold = 4321;
		gd.userData.CharaData[1].exp = 777;
		// Character 2 goes to place 0, and the reload below checks that it is still there.
		gd.userData.PlayerPartyData.ChangeMember(0, 2);
		gd.avgDataUser.filename = "event3";
		gd.avgDataUser.indexNum = 5;
		// Slot 3 is written as userdata3.dat in SaveDatas beside the data path.
		gd.saveUserDatas(3);
		Assert.True(File.Exists(Path.Combine(Path.GetDirectoryName(data), "SaveDatas", "userdata3.dat")));

		gd.userData.GameData.gold = 0;
		gd.avgDataUser.filename = string.Empty;
		// Loading slot 3 restores gold, exp, the party and the story position, and makes 3 the
		// current user number.
		gd.loadUserDatas(3, false);
		Assert.Equal(4321, gd.userData.GameData.gold);
		Assert.Equal(777, gd.userData.CharaData[1].exp);
		Assert.Equal(2, gd.userData.PlayerPartyData.member[0]);
		Assert.Equal("event3", gd.avgDataUser.filename);
		Assert.Equal(5, gd.avgDataUser.indexNum);
		Assert.Equal(3, gd.systemData.currentUserNo);

		gd.saveloadUserCheckAll();
		// One entry per slot, 150 in all, and slot 2 has no file, so its entry is null.
		Assert.Equal(150, gd.savedataList.Count);
		Assert.Null(gd.savedataList[2]);
		Assert.Equal("タイトル ", gd.savedataList[3].datas.name);
		// valueText[3] shows the gold and valueText[2] the difficulty name in the listing.
		Assert.Equal("4321", gd.savedataList[3].datas.valueText[3]);
		Assert.Equal("EASY", gd.savedataList[3].datas.valueText[2]);

		// a new gameDatas reads the system data written at start
		gd.systemData.currentUserPage = 2;
		gd.saveSystemDatas();
		// Clearing the private static instance field makes the next gameDatas.Instance build a new
		// object, which reads the system data saved just before.
		typeof(gameDatas).GetField("instance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
		Assert.Equal(2, gameDatas.Instance.systemData.currentUserPage);
	}
}
