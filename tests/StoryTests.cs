/*
 * Drives the story player end to end on scenarios written with binaryLoad.SaveToBinaryFile. Each
 * story test resets the world, writes its cuts as .bytes files under the load directory, builds
 * the avgPlayer hierarchy in code with Scene, and steps frames until the player waits for a click
 * or a choice. Clicks, keys and UI calls then move it on. The asserts read the window text, User's
 * file and index, the stage sprites, the sound manager and the read log. All of this state lives
 * in gameDatas.Instance, which World.Reset clears, so each story test calls it first. The last
 * three tests call the label, scene skip and read log rules directly.
 */
using System.Collections.Generic;
using System.IO;
using AvgSystem;
using CoreSystem;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using Xunit;

// the story player, on scenarios written as binaryLoad writes them
public class StoryTests
{
	/// <summary>
	/// Tests set filename before Scene so the player opens that file. They read indexNum as the
	/// zero-based position of the shown cut.
	/// </summary>
	static avgDataControlUser User { get { return gameDatas.Instance.avgDataUser; } }

	/// <summary>
	/// The label defaults to empty, so a cut can only be reached by a jump when one is given.
	/// </summary>
	static avgViewControlData Cut(string name, string text, string label = "")
	{
		var c = new avgViewControlData();
		c.window_enable = true;
		c.window = new avgViewTextData();
		c.window.name = name;
		c.window.text = text;
		c.labelname = label;
		return c;
	}

	/// <summary>
	/// Builds one enabled select entry per jump, with button text "to " plus the label; Choice("A",
	/// "B") shows "to A" and "to B". An empty jump is kept as an entry with no label.
	/// </summary>
	static avgViewControlData Choice(params string[] jumps)
	{
		var c = Cut("", "どうする?");
		c.select_enable = true;
		foreach (var j in jumps) {
			var s = new avgViewSelectData();
			s.enable = true;
			s.text = "to " + j;
			s.jumplabel = j;
			c.select.Add(s);
		}
		return c;
	}

	static void Write(string file, params avgViewControlData[] cuts)
	{
		string dir = Path.Combine(Application.dataPath, "GameBundles", gameDatas.Instance.optoinData.avgOption.loadDataDir);
		Directory.CreateDirectory(dir);
		binaryLoad.SaveToBinaryFile(new List<avgViewControlData>(cuts), Path.Combine(dir, file + ".bytes"));
	}

	// the story scene: avgPlayer with its stages, camera and UI at the paths the scripts look up
	static AvgDataControl Scene(int sprites = 10)
	{
		new GameObject("SoundManager").AddComponent<SoundManager5>();
		var root = new GameObject("avgPlayer");
		// The root stays inactive while it is assembled, so Unity runs none of its components'
		// Awake or OnEnable until every part exists and is wired, at the activation further down.
		root.SetActive(false);
		var parts = new List<ComponentsControlBase>();
		// Finds or creates the child at path, adds T to it, and records every
		// ComponentsControlBase so each can be wired with SetControlComponents before activation.
		T Add<T>(string path) where T : Component
		{
			T c = World.Child(root, path).AddComponent<T>();
			if (c is ComponentsControlBase b) parts.Add(b);
			return c;
		}
		// Ten background slots are always made. Character slots, each with a subSprite child, are
		// made only for i below sprites, so Scene(9) leaves character slot 9 missing.
		for (int i = 0; i < 10; i++) {
			Add<SpriteRenderer>("BackStageHandler/BgSprite" + i);
			Add<AvgMoveHandler>("BackStageHandler/BgSprite" + i);
			if (i >= sprites) continue;
			Add<SpriteRenderer>("CharsStageHandler/Sprite" + i);
			Add<SpriteBillboard>("CharsStageHandler/Sprite" + i);
			Add<AvgMoveHandler>("CharsStageHandler/Sprite" + i);
			Add<SpriteRenderer>("CharsStageHandler/Sprite" + i + "/subSprite" + i);
			Add<AvgMoveHandler>("CharsStageHandler/Sprite" + i + "/subSprite" + i);
		}
		Add<Light>("BackStageHandler/Pointlight");
		Add<AvgMoveHandler>("BackStageHandler/Pointlight");
		Add<Animation>("BackStageHandler");
		Add<AvgBackStageHandler>("BackStageHandler");
		Add<Animation>("CharsStageHandler");
		Add<AvgCharsStageHandler>("CharsStageHandler");
		Add<AvgMoveHandler>("MainCameraHandler");
		Add<Blur>("MainCameraHandler");
		Add<Grayscale>("MainCameraHandler");
		Add<SepiaTone>("MainCameraHandler");
		Add<Bloom>("MainCameraHandler");
		Add<SunShafts>("MainCameraHandler");
		Add<VignetteAndChromaticAberration>("MainCameraHandler");
		Add<AvgMainCameraHandler>("MainCameraHandler");

		foreach (var p in new[] { "FixImage", "FixEffect", "AutoBar", "SelectHandler", "WindowHandler/windowImage",
				"WindowHandler/windowImage/MarkImage", "WindowHandler/windowImage/FaceImage" })
			Add<Image>("UiControl/" + p);
		Add<Text>("UiControl/WindowHandler/windowImage/Name");
		Add<Text>("UiControl/WindowHandler/windowImage/Text");
		Add<AvgWindowHandler>("UiControl/WindowHandler");
		foreach (var p in new[] { "ControlButton", "SystemButton", "LockPanel" })
			Add<CanvasGroup>("UiControl/CanvasUIHandler/" + p);
		Add<coreToggleExpander>("UiControl/CanvasUIHandler/ControlButton/SkipToggle");
		Add<coreToggleExpander>("UiControl/CanvasUIHandler/ControlButton/AutoToggle");
		Add<AvgCanvasUIHandler>("UiControl/CanvasUIHandler");
		// Seven select buttons, selectButton0 to selectButton6, each with a Text child.
		for (int i = 0; i < 7; i++)
			Add<Text>("UiControl/SelectHandler/selectButton" + i + "/Text");
		var select = Add<AvgCanvasSelectHandler>("UiControl/SelectHandler");

		// the backlog row prefab
		var row = new GameObject("logRow");
		// The row prefab sits outside avgPlayer and is not in parts, so its handler is wired here
		// directly.
		row.AddComponent<Image>();
		World.Child(row, "NameText").AddComponent<Text>();
		World.Child(row, "Text").AddComponent<Text>();
		World.Child(row, "Button");
		row.AddComponent<AvgLogPanelHandler>().SetControlComponents();
		Host.Prefab(row);
		World.Child(root, "UiControl/CanvasLogControl/logPanel/Panel");
		Add<CanvasGroup>("UiControl/CanvasLogControl");
		// The log control gets the row prefab through its private m_logPanel field.
		World.Set(Add<AvgCanvasLogControl>("UiControl/CanvasLogControl"), "m_logPanel", row);

		var ui = Add<AvgUiControl>("UiControl");
		World.Set(ui, "m_autoBar", root.transform.Find("UiControl/AutoBar").GetComponent<Image>());
		var player = Add<AvgDataControl>("");
		// Wiring runs on the still inactive tree. Activating the root afterwards lets the
		// components start with all references in place.
		foreach (var b in parts) b.SetControlComponents();
		root.SetActive(true);
		// Points the select handler at the player, so that sel.onSelected in the choice test
		// reaches it.
		World.Set(select, "m_avgDataControlHandler", player);
		return player;
	}

	// the reader's story file and its scene, run until the first wait
	static AvgDataControl Play(params avgViewControlData[] cuts)
	{
		Write("story", cuts);
		User.filename = "story";
		var p = Scene();
		Wait(p);
		return p;
	}

	// runs until the player waits for the reader (a click or a choice)
	static void Wait(AvgDataControl p)
	{
		// One step first, so that the clickWaits status left from before a click or key is not
		// taken as the next wait.
		Host.Step();
		// A choice counts as a wait only once the canvas has switched to Select mode. The assert
		// fails if neither wait comes within 500 frames.
		Assert.True(Host.RunUntil(() => p.stageStatus == AvgDataControl.StageStatus.clickWaits
			|| (p.stageStatus == AvgDataControl.StageStatus.execViewSelector && p.avgUiBase.CanvasUi.mode == AvgCanvasUIHandler.ModeType.Select), 500));
	}

	static void Click(AvgDataControl p)
	{
		// Sends an empty pointer event through the UI's click handler, the same path a window
		// click takes.
		p.avgUiBase.onClick(new coreButtonEventData(null, null, new UnityEngine.EventSystems.PointerEventData(null)));
	}

	static void Key(KeyCode k)
	{
		// The key is released and one frame runs so the player can read it.
		Host.KeyUp(k);
		Host.Step();
	}

	static string Text(AvgDataControl p) { return p.avgUiBase.CanvasWindow.CanvasText.text; }

	static AvgOptionDataSet Options { get { return gameDatas.Instance.optoinData.avgOption; } }

	static avgDataControlSystem ReadLog { get { return gameDatas.Instance.systemData.avgDataControl; } }

	static void NoExceptions() { Assert.DoesNotContain(Host.Log, l => l.StartsWith("Exception")); }

	[Fact]
	public void FirstCutTypesItsTextSetsImagesAndBgmAndIsLogged()
	{
		World.Reset();
		var c = Cut("アリス", "こんにちは");
		c.window.textspeed = 1;
		var bg = new avgViewImageData();
		bg.image = "bg/room";
		bg.enable = true;
		c.bgimage.Add(bg);
		var chara = new avgViewImageData();
		chara.id = 2;
		chara.image = "chara/alice";
		chara.enable = true;
		chara.transform.position = new Vector3Serializer(1, 2, 0);
		c.mainimage.Add(chara);
		c.audio.bgm.file = "bgm01";
		c.audio.voice.file = "Voice/a001";
		c.lights.point.enable = true;
		c.lights.point.intensity = 2;
		Write("story", c, Cut("アリス", "またね"));
		Directory.CreateDirectory(Path.Combine(Application.dataPath, "Resources", "bg"));
		// A one-byte file is enough for the sprite named "room" to be found. The character image
		// has no file, yet its slot is still expected to be enabled.
		File.WriteAllBytes(Path.Combine(Application.dataPath, "Resources", "bg", "room.png"), new byte[] { 1 });
		User.filename = "story";
		var p = Scene();

		// With textspeed 1 the text grows one character per frame: the first visible frame shows
		// one character, and two more frames show three.
		Assert.True(Host.RunUntil(() => Text(p).Length > 0, 100));
		Assert.Equal(AvgDataControl.StageStatus.execViewTxt, p.stageStatus);
		Assert.Equal("こ", Text(p));
		Assert.Equal("アリス", p.avgUiBase.CanvasWindow.CanvasName.text);
		Host.Run(2);
		Assert.Equal("こんに", Text(p));
		Wait(p);
		Assert.Equal("こんにちは", Text(p));
		// The index stays 0 while the first cut waits.
		Assert.Equal(0, User.indexNum);

		Assert.Equal("room", p.BackStage.bgSprites[0].spriteRenderer.sprite.name);
		Assert.True(p.BackStage.bgSprites[0].spriteRenderer.enabled);
		// Character sprites are picked by image id, so id 2 lights Sprites[2] while Sprites[1]
		// stays off.
		Assert.True(p.CharsStage.Sprites[2].spriteRenderer.enabled);
		Assert.False(p.CharsStage.Sprites[1].spriteRenderer.enabled);
		Assert.Equal(new Vector3(1, 2, 0), p.CharsStage.Sprites[2].transform.localPosition);
		Assert.True(p.BackStage.Pointlight.light.enabled);
		Assert.Equal(2f, p.BackStage.Pointlight.light.intensity);
		Assert.Equal("bgm01", p.soundManager.bgm.file);
		Assert.Equal("Voice/a001", p.soundManager.voice.file);
		Assert.True(ReadLog.GetReadLog("story", 0));
		Assert.False(ReadLog.GetReadLog("story", 1));
		Assert.Contains("bgm01", ReadLog.bgmLog);
		NoExceptions();
		}

	// an empty image entry, a stage with a character slot missing, a punch for its move time
	[Fact]
	public void EmptyImageEntriesMissingSlotsAndAPunch()
	{
		World.Reset();
		var c = Cut("", "0");
		// The null background entry and the missing slot 9 must pass without any logged exception.
		c.bgimage.Add(null);
		var chara = new avgViewImageData();
		chara.id = 2;
		chara.image = "chara/alice";
		chara.enable = true;
		var punch = new avgViewImageMoveData();
		punch.moveTime = 0.4f;
		punch.moveMode = (int)AvgMoveHandler.typeString.punch;
		punch.transform.position = new Vector3Serializer(0, 1, 0);
		chara.moveData.Add(punch);
		c.mainimage.Add(chara);
		Write("story", c, Cut("", "1"));
		User.filename = "story";
		var p = Scene(9);
		Wait(p);
		var sprite = p.CharsStage.Sprites[2].transform;
		float most = 0;
		// Records the largest y offset over 25 frames. The punch must swing the sprite more than
		// 0.1 away and leave it back at 0.
		for (int i = 0; i < 25; i++) {
			Host.Step();
			most = System.Math.Max(most, System.Math.Abs(sprite.localPosition.y));
		}
		Assert.True(most > 0.1f);
		Assert.Equal(0f, sprite.localPosition.y);
		Click(p);
		Wait(p);
		Assert.Equal("1", Text(p));
		NoExceptions();
	}

	[Fact]
	public void ClickCompletesTypingThenMovesOnByLabelAndFile()
	{
		World.Reset();
		var a = Cut("A", "ひとつめのセリフ");
		a.window.textspeed = 1;
		a.jumplabel = "L2";
		var c = Cut("C", "みっつめ", "L2");
		c.jumpfile = "other";
		Write("other", Cut("D", "べつのファイル"));
		Write("story", a, Cut("B", "とばされる"), c);
		User.filename = "story";
		var p = Scene();
		Assert.True(Host.RunUntil(() => Text(p).Length > 0, 100));
		// The click lands mid-typing, so it only completes the text and the index stays 0.
		Click(p);
		Host.Step();
		Assert.Equal("ひとつめのセリフ", Text(p));
		Wait(p);
		Assert.Equal(0, User.indexNum);

		// The second click follows a.jumplabel "L2" to index 2, passing over cut "B".
		Click(p);
		Wait(p);
		Assert.Equal(2, User.indexNum);
		Assert.Equal("みっつめ", Text(p));

		// Return on the last cut follows its jumpfile, so "other" opens at index 0.
		Key(KeyCode.Return);
		Wait(p);
		Assert.Equal("other", User.filename);
		Assert.Equal(0, User.indexNum);
		Assert.Equal("べつのファイル", Text(p));
		NoExceptions();
	}

	[Fact]
	public void ChoiceShowsItsButtonsAndJumpsToThePickedLabel()
	{
		World.Reset();
		var p = Play(Choice("A", "B"), Cut("", "a", "A"), Cut("", "b", "B"));
		var sel = p.avgUiBase.CanvasSelect;
		// Two entries show buttons 0 and 1; button 2 stays hidden.
		Assert.True(sel.selectButton[1].activeSelf);
		Assert.False(sel.selectButton[2].activeSelf);
		Assert.Equal("to B", sel.selectText[1].text);
		Assert.Equal("どうする?", Text(p));

		// Picking entry 1 jumps to label "B" at index 2. The buttons are hidden again afterwards.
		sel.onSelected(1);
		Assert.True(Host.RunUntil(() => p.stageStatus != AvgDataControl.StageStatus.execViewSelector, 100));
		Wait(p);
		Assert.Equal("b", Text(p));
		Assert.Equal(2, User.indexNum);
		Assert.False(sel.selectButton[0].activeSelf);
		NoExceptions();
	}

	[Fact]
	public void SkipStopsAtUnreadTextAndChoicesAutoMovesOnAfterItsTime()
	{
		World.Reset();
		ReadLog.SetReadLog("story", 1);
		ReadLog.SetReadLog("story", 5);
		Options.autoModeTime = 0.5f;
		var p = Play(Cut("", "0"), Cut("", "1"), Cut("", "2"), Cut("", "3"), Cut("", "4"), Choice("A"), Cut("", "a", "A"));

		Key(KeyCode.LeftControl);
		Wait(p);
		Assert.Equal(2, User.indexNum);
		Assert.False(Options.skipMode);

		p.avgUiBase.onAutoMode();
		Assert.True(Host.RunUntil(() => p.autoModeWaitStart, 100));
		Assert.Equal(3, User.indexNum);
		int frames = Host.Frame;
		Host.Run(10);
		Assert.True(p.avgUiBase.autoBarFillAmount > 0.3f);
		Assert.True(Host.RunUntil(() => User.indexNum == 4, 100));
		Assert.InRange(Host.Frame - frames, 24, 27);
		Assert.True(Host.RunUntil(() => p.autoModeWaitStart, 100));
		// A click during the auto wait turns auto mode off and leaves the player waiting for a
		// click.
		Click(p);
		Assert.False(Options.autoMode);
		Assert.Equal(AvgDataControl.StageStatus.clickWaits, p.stageStatus);

		Key(KeyCode.LeftControl);
		Wait(p);
		Assert.Equal(5, User.indexNum);
		Assert.True(Options.skipMode);
		Assert.True(p.avgUiBase.CanvasSelect.selectButton[0].activeSelf);
		NoExceptions();
	}

	[Fact]
	public void SpaceHidesTheWindowBacklogShowsLinesAndReplaysVoice()
	{
		World.Reset();
		var a = Cut("A", "いちぎょうめ");
		a.audio.voice.file = "Voice/v01";
		var p = Play(a, Cut("B", "にぎょうめ"));
		var window = p.avgUiBase.CanvasWindow.gameObject;
		Key(KeyCode.Space);
		Assert.False(window.activeSelf);
		// Return while the window is hidden does not advance, so the index stays 0.
		Key(KeyCode.Return);
		Assert.Equal(0, User.indexNum);
		Key(KeyCode.Space);
		Assert.True(window.activeSelf);
		Click(p);
		Wait(p);

		var log = p.avgUiBase.AvgCanvasLogHandler;
		log.Show();
		Host.Run(20);
		Assert.True(log.isShow);
		Assert.Equal(1f, log.canvasGroup.alpha, 3);
		var rows = World.Get<GameObject[]>(log, "m_logPanels");
		// Row 0 is the newest line, whose cut had no voice, so it has no replay button. Row 1 is
		// cut A, which had a voice.
		Assert.Equal("にぎょうめ", rows[0].transform.Find("Text").GetComponent<Text>().text);
		Assert.False(rows[0].transform.Find("Button").gameObject.activeSelf);
		Assert.Equal("A", rows[1].transform.Find("NameText").GetComponent<Text>().text);
		Assert.True(rows[1].transform.Find("Button").gameObject.activeSelf);
		// Moving on to cut B left the voice file empty; replaying from row 1 sets it to A's voice.
		Assert.Equal(string.Empty, p.soundManager.voice.file);
		rows[1].GetComponent<AvgLogPanelHandler>().OnPlayVoice();
		Assert.Equal("Voice/v01", p.soundManager.voice.file);

		log.Hide();
		Host.Run(20);
		Assert.False(log.isShow);
		// Once hidden, the panel rests at anchored position (1280, 720).
		Assert.Equal(new Vector2(1280, 720), log.rectTransform.anchoredPosition);
		NoExceptions();
	}

	[Fact]
	public void QuickLoadResumesTheSavedCutAndTheEndGoesToTheNextNode()
	{
		World.Reset();
		World.Boot();
		AvgDataControl p = null;
		// Each load of the "avg" scene builds a new player into p. This is how the quick load is
		// detected further down.
		Host.AddScene("avg", () => p = Scene());
		var last = Cut("", "2");
		last.jumpOtption = "town";
		// the node's file goes on in a second file, where the save is made
		var first = Cut("", "a");
		first.jumpfile = "event1b";
		Write("event1", first, Cut("", "x"));
		Write("event1b", Cut("", "0"), Cut("", "1"), last);
		// Goes to node event1. Its first cut "a" jumps to event1b, where the clicks reach "0",
		// then "1" (index 1, where the quick save is made), then "2".
		RootManagers.RootManager.nextRootNode("event1");
		RootManagers.RootManager.goRootNode();
		Assert.True(Host.RunUntil(() => p != null, 100));
		Wait(p);
		Click(p);
		Wait(p);
		Click(p);
		Wait(p);
		p.quickSave();
		Click(p);
		Wait(p);
		Assert.Equal("2", Text(p));

		var before = p;
		// Loading reloads the scene, so the test waits for a new player, which resumes event1b at
		// index 1.
		p.quickLoad();
		Assert.True(Host.RunUntil(() => p != before, 200));
		Wait(p);
		Assert.Equal("event1b", User.filename);
		Assert.Equal(1, User.indexNum);
		Assert.Equal("1", Text(p));
		Click(p);
		Wait(p);
		// Clicking past the last cut follows its jumpOtption "town" through RootManagerEnd and
		// RootManagerStart. The saved node name is expected as "Town".
		Click(p);
		Assert.True(Host.RunUntil(() => Host.Scene == "town", 300));
		Assert.Equal(new[] { "RootManagerEnd", "RootManagerStart", "town" }, Host.SceneLog.GetRange(Host.SceneLog.Count - 3, 3).ToArray());
		Assert.Equal("Town", gameDatas.Instance.rootManagerSave.NodeName);
		NoExceptions();
	}

	[Fact]
	public void IndexerReadsTheCsvIndexAndCallsTheEventByName()
	{
		World.Reset();
		File.WriteAllText(Path.Combine(Application.dataPath, "Resources", "storyindex.csv"),
			"\"index\",\"テスト\"\r\n// コメント\r\nstory1,S_a;S_b,save1,story2,story3,,,,,SetFlag,seen1\r\nstory2,H_c,save2,Code:0,,,,,,,\r\nstory3,H_d,save3,,,,,,,,\r\n");
		var ix = User.indexerData;
		ix.SetDecode("storyindex", binaryLoad.LoadType.Resources);
		Assert.Equal("index", ix.name);
		Assert.Equal(3, ix.indexList.Count);
		// "S_a;S_b" splits into tags padded to five entries. Next-file names become row numbers,
		// story2 to 1 and story3 to 2, and empty entries become -1; the second row's "Code:0"
		// gives 0.
		Assert.Equal(new[] { "S_a", "S_b", "", "", "" }, ix.indexList[0].tag);
		Assert.Equal(new[] { 1, 2, -1, -1, -1 }, ix.indexList[0].indexNext);
		Assert.Equal(0, ix.indexList[1].indexNext[0]);

		// Runs the first row's SetFlag event with option seen1, which sets that flag to 1.
		ix.execInvoke(ix.indexList[0].invokeText, ix.indexList[0].invokeTextOpt);
		Assert.Equal(1, gameDatas.Instance.flg.GetInt("seen1"));

		// a cut's event, called by name, picks the label by the flag
		var ev = Cut("", "0");
		// GetFlag reads seen1 and picks a label from the list by its value: 1 selects "L1", so the
		// click shows "l1".
		ev.preEvent = new avgViewCallbackEventData();
		ev.preEvent.func = "GetFlag";
		ev.preEvent.option = "seen1";
		ev.preEvent.label.AddRange(new[] { "L0", "L1" });
		var p = Play(ev, Cut("", "l0", "L0"), Cut("", "l1", "L1"));
		Click(p);
		Wait(p);
		Assert.Equal("l1", Text(p));
		NoExceptions();
	}

	// rules: label search; a choice without a label goes on to the next cut
	[Fact]
	public void LabelSearchFindsTheCutOrTheTopAndAChoiceWithoutLabelGoesOn()
	{
		World.Reset();
		var p = Play(Choice("", "X"), Cut("", "next"), Cut("", "x", "X"));
		// A known label gives its cut's index; an unknown one gives 0, the top of the file.
		Assert.Equal(2, p.seekLabelIndex("X"));
		Assert.Equal(0, p.seekLabelIndex("none"));
		// The entry with an empty jump goes on to the next cut, index 1.
		p.onSelected(0);
		Wait(p);
		Assert.Equal(1, User.indexNum);
		Assert.Equal("next", Text(p));
	}

	// rules: scene skip by the file tags logged when a scene is left
	[Fact]
	public void SceneSkipRules()
	{
		World.Reset();
		var log = ReadLog;
		var op = Options;
		// Saving returns true and logs only the tags S_a and S_b; "memo" is dropped.
		Assert.True(log.sceneSkipSave("S_a;S_b;memo", op));
		Assert.Equal(new[] { "S_a", "S_b" }, log.scenarioLog);
		// With sceneSkipS at 0 nothing is skipped. At 2 only logged S_ tags are skipped, so S_c is
		// not. At 1 the unlogged S_c is skipped but the H_ tag H_c is not.
		Assert.False(log.sceneSkipCheck("S_a;S_b", op));
		op.sceneSkipS = 2;
		Assert.True(log.sceneSkipCheck("S_a;S_b", op));
		Assert.False(log.sceneSkipCheck("S_c", op));
		op.sceneSkipS = 1;
		Assert.True(log.sceneSkipCheck("S_c", op));
		Assert.False(log.sceneSkipCheck("H_c", op));
		op.sceneSkipS = 0;
		// With sceneSkipH at 2 and sceneSkipT on, the logged "H_a;@_ex" is skipped while the
		// logged "H_b" is not.
		op.sceneSkipH = 2;
		op.sceneSkipT = true;
		log.sceneSkipSave("H_a;@_ex", op);
		log.sceneSkipSave("H_b", op);
		Assert.True(log.sceneSkipCheck("H_a;@_ex", op));
		Assert.False(log.sceneSkipCheck("H_b", op));
	}

	// rules: read log, per file and line
	[Fact]
	public void ReadLogMarksEachLineOncePerFile()
	{
		// A fresh log, with no World.Reset. SetReadLog returns whether the line was already read:
		// false the first time, true the second. Each file keeps its own marks, and an empty file
		// name gives false.
		var log = new avgDataControlSystem();
		Assert.False(log.GetReadLog("a", 0));
		Assert.False(log.SetReadLog("a", 0));
		Assert.True(log.SetReadLog("a", 0));
		Assert.True(log.GetReadLog("a", 0));
		Assert.False(log.GetReadLog("a", 1));
		Assert.False(log.GetReadLog("b", 0));
		Assert.False(log.SetReadLog("", 0));
	}
}
