using System.IO;
using System.Text.RegularExpressions;
using CoreSystem;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

// save/load screen, dialog service, the button wrappers they rest on
public class SaveLoadTests
{
	/// <summary>
	/// Private text field names on saveloadButtonControl; Screen gives each one its own child Text
	/// through reflection, and tests read them back with Txt.
	/// </summary>
	static readonly string[] SlotTexts = { "m_numberText", "m_nameText", "m_levelText", "m_goldText", "m_playTimeText", "m_dateText" };

	// the scene's "dialogPrefab"; its buttons call onButtonEvent(true/false) as their onClick would
	internal static dialogControl Dialog()
	{
		// The panel children and buttons are created before dialogControl is added, so they
		// already exist when the component is attached; the callback is set by reflection in place
		// of the inspector value.
		var go = new GameObject("dialogPrefab");
		go.AddComponent<Canvas>();
		go.AddComponent<CanvasGroup>();
		World.Child(go, "dialogPanelBk/dialog_dialogPanel/dialog_dialogText").AddComponent<Text>();
		World.Child(go, "dialogPanelBk/dialog_dialogPanel/dialog_dialogText2").AddComponent<Text>();
		foreach (var b in new[] { "yes", "no", "ok" }) {
			var bt = World.Child(go, "dialogPanelBk/dialog_dialogPanel/dialog_" + b + "Button");
			bt.AddComponent<Image>();
			bt.AddComponent<Button>();
		}
		var dc = go.AddComponent<dialogControl>();
		World.Set(dc, "callback", new UnityEventDialog());
		return dc;
	}

	internal static string Text(dialogControl dc, int line = 1)
	{
		return World.Get<Text>(dc, line == 1 ? "m_dialog_dialogText" : "m_dialog_dialogText2").text;
	}

	// a button press, run during a frame as the EventSystem runs it
	class Press : MonoBehaviour
	{
		public System.Action act;
		/// <summary>
		/// Runs the press once inside a frame's Update and then destroys itself, so each Press
		/// fires exactly one time.
		/// </summary>
		void Update() { act(); Destroy(gameObject); }
	}

	internal static void Answer(dialogControl dc, bool yes)
	{
		new GameObject("press").AddComponent<Press>().act = () => dc.onButtonEvent(yes);
		// Thirty frames give the dialog time to take the answer, run its callback and close, or to
		// open the next queued dialog.
		Host.Run(30);
	}

	// the save/load canvas with its slot button prefab; the editor's reset has filled the inspector fields
	static SaveLoadControl Screen(out dialogControl dc)
	{
		dc = Dialog();
		var slot = new GameObject("saveload_ButtonPrefab");
		// The slot prefab's own button must have enableClick set, or Click on a slot does nothing,
		// as the button test shows.
		slot.AddComponent<coreButtonExpander>().enableClick = true;
		var sb = slot.AddComponent<saveloadButtonControl>();
		sb.DeleteButton = World.Child(slot, "delete").AddComponent<coreButtonExpander>();
		sb.DeleteButton.enableClick = true;
		foreach (var f in SlotTexts) World.Set(sb, f, World.Child(slot, f).AddComponent<Text>());
		World.Set(sb, "m_snapImage", World.Child(slot, "snap").AddComponent<Image>());
		World.Set(sb, "m_newMark", World.Child(slot, "new"));
		// Registered both as a prefab and as a resource under the name the screen loads, so the
		// screen can instantiate its slot buttons from it.
		Host.Prefab(slot);
		Host.AddResource("saveload_ButtonPrefab", slot);

		var root = new GameObject("saveload");
		// Kept inactive while parts are added, and ResetControlComponents fills the fields before
		// activation, so the screen's startup sees a complete object.
		root.SetActive(false);
		root.AddComponent<Canvas>();
		root.AddComponent<CanvasGroup>();
		World.Child(root, "saveload_backPanel").AddComponent<Image>();
		World.Child(root, "saveload_backPanel/saveload_defPanel").AddComponent<CanvasGroup>();
		World.Child(root, "saveload_backPanel/ButtonPanel/PlayTimes").AddComponent<Text>();
		var tab = World.Child(root, "saveload_backPanel/ButtonPanel/Tab").AddComponent<ToggleGroup>();
		// Eleven page toggles in one ToggleGroup, so turning one on turns the others off, as the
		// page test checks with page0 and page1.
		for (int i = 0; i < 11; i++) World.Child(tab.gameObject, "page" + i).AddComponent<Toggle>().group = tab;
		var s = root.AddComponent<SaveLoadControl>();
		s.ResetControlComponents();
		root.SetActive(true);
		Host.Run(2);
		return s;
	}

	static saveloadButtonControl Slot(SaveLoadControl s, int i)
	{
		// Index i is the slot's position on the current page, not its save number; on page 1,
		// index 3 is save 13 and index 0 is save 0.
		return World.Get<GameObject[]>(s, "pageButtons")[i].GetComponent<saveloadButtonControl>();
	}

	static string Txt(saveloadButtonControl sb, string field)
	{
		return World.Get<Text>(sb, field).text;
	}

	static void Click(Component c, PointerEventData.InputButton b = PointerEventData.InputButton.Left)
	{
		// Calls the handler directly with the chosen mouse button, then runs three frames so any
		// dialog it opens has started.
		c.GetComponent<coreButtonExpander>().OnPointerClick(new PointerEventData(EventSystem.current) { button = b });
		Host.Run(3);
	}

	static coreButtonEventData Ev()
	{
		// A pointer event with no button objects, used for handlers that take event data but do
		// not need a source.
		return new coreButtonEventData(null, null, new PointerEventData(EventSystem.current));
	}

	static string SaveFile(int n)
	{
		// Save n is the file userdata plus n plus .dat in gameDatas.dirName; tests use it to see
		// whether a file was written or removed.
		return Path.Combine(gameDatas.Instance.dirName, "userdata" + n + ".dat");
	}

	static void NoException()
	{
		Assert.DoesNotContain(Host.Log, l => l.StartsWith("Exception"));
	}

	[Fact]
	public void SaveToASlotAsksThenWritesAndShowsTheHeader()
	{
		World.Reset();
		World.Boot();
		// The start time is moved one hour back, so the shown play time begins with "1:00:".
		gameDatas.Instance.startPlayTimes = System.DateTime.Now.AddHours(-1);
		var s = Screen(out var dc);
		s.OnSaveShow();
		Host.Run(30);
		var slot = Slot(s, 3);
		Assert.Equal("No.003", Txt(slot, "m_numberText"));
		Assert.Equal("NO DATA", Txt(slot, "m_nameText"));
		Assert.False(slot.DeleteButton.gameObject.activeSelf);

		Click(slot);
		Assert.Equal("保存しますか?", Text(dc));
		Answer(dc, true);
		Assert.True(File.Exists(SaveFile(3)));
		Assert.Equal("タイトル ", Txt(slot, "m_nameText"));
		Assert.Equal("Lv " + gameDatas.Instance.savedataAttach.memberLevel[0], Txt(slot, "m_levelText"));
		Assert.Equal("1000 G", Txt(slot, "m_goldText"));
		Assert.StartsWith("1:00:", Txt(slot, "m_playTimeText"));
		Assert.Equal(gameDatas.Instance.savedataAttach.saveTime, Txt(slot, "m_dateText"));
		Assert.NotNull(World.Get<Image>(slot, "m_snapImage").sprite);
		Assert.True(World.Get<GameObject>(slot, "m_newMark").activeSelf);
		Assert.True(slot.DeleteButton.gameObject.activeSelf);
		Assert.False(dc.isShow);

		// The second click finds data in the slot and asks about overwriting instead of asking to
		// save; declining writes nothing.
		Click(slot);
		Assert.Equal("上書きしますか?", Text(dc));
		Answer(dc, false);
		// a second save counts the time played once
		Click(slot);
		Answer(dc, true);
		// After a second save the time still starts with "1:00:", so the hour is not added twice.
		Assert.StartsWith("1:00:", Txt(slot, "m_playTimeText"));
		NoException();
	}

	[Fact]
	public void LoadASavedSlotResumesItsNodeQuickLoadReadsSlotZero()
	{
		World.Reset();
		World.Boot();
		RootManagers.RootManager.nextRootNode("town");
		RootManagers.RootManager.goRootNode();
		Host.Run(100);
		var gd = gameDatas.Instance;
		gd.userData.GameData.gold = 4321;
		gd.saveUserDatas(5);
		gd.userData.GameData.gold = 77;
		gd.saveUserDatas(0);

		// a new start lists the saves (RootManager mode 0)
		typeof(gameDatas).GetField("instance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
		World.Boot();
		Assert.Equal("title2scene", Host.Scene);
		Assert.Equal(1000, gameDatas.Instance.userData.GameData.gold);
		var s = Screen(out var dc);
		s.OnLoadShow(Ev());
		Host.Run(30);
		// Slot 2 has no save in load mode, so it is hidden and a click on it opens no dialog.
		Assert.False(Slot(s, 2).gameObject.activeSelf);
		Click(Slot(s, 2));
		Assert.False(dc.isShow);

		Click(Slot(s, 5));
		Assert.Equal("読み込みますか?", Text(dc));
		Answer(dc, true);
		Host.Run(100);
		// Only the last two scene log entries are compared, because earlier entries come from the
		// setup's own scene changes.
		Assert.Equal(new[] { "RootManagerStart", "town" }, Host.SceneLog.GetRange(Host.SceneLog.Count - 2, 2).ToArray());
		Assert.Equal(4321, gameDatas.Instance.userData.GameData.gold);
		Assert.Equal(1, gameDatas.Instance.rootManagerSave.id);

		s = Screen(out dc);
		s.OnQuickLoad(Ev());
		Host.Run(3);
		Assert.Equal("クイックロードしますか?", Text(dc));
		Answer(dc, true);
		Assert.Equal(77, gameDatas.Instance.userData.GameData.gold);

		// the autosave button on page 1 loads slot 0
		Host.Run(100);
		// Gold is changed first so that the value 77 can only come from loading slot 0.
		gameDatas.Instance.userData.GameData.gold = 5;
		s = Screen(out dc);
		s.OnLoadShow(Ev());
		Host.Run(30);
		s.OnPageMove(1);
		Assert.Equal("No.000", Txt(Slot(s, 0), "m_numberText"));
		Click(Slot(s, 0));
		Answer(dc, true);
		Assert.Equal(77, gameDatas.Instance.userData.GameData.gold);
		NoException();
	}

	[Fact]
	public void DeleteASlotRemovesTheFileAndEmptiesTheSlot()
	{
		World.Reset();
		World.Boot();
		gameDatas.Instance.saveUserDatas(2);
		// Adds slot 2 to the list of saves the screen shows, so its header appears with 1000 G.
		gameDatas.Instance.saveloadUserCheckAdd(2);
		var s = Screen(out var dc);
		s.OnSaveShow();
		Host.Run(30);
		var slot = Slot(s, 2);
		Assert.Equal("1000 G", Txt(slot, "m_goldText"));

		Click(slot.DeleteButton);
		Assert.Equal("消去しますか?", Text(dc));
		Answer(dc, true);
		Assert.False(File.Exists(SaveFile(2)));
		// Deleting removes both the file and the list entry, so the slot goes back to NO DATA and
		// hides its delete button.
		Assert.Null(gameDatas.Instance.savedataList[2]);
		Assert.Equal("NO DATA", Txt(slot, "m_nameText"));
		Assert.False(slot.DeleteButton.gameObject.activeSelf);
		NoException();
	}

	[Fact]
	public void QuickSavePagesPlayTimeAndBackToTitle()
	{
		World.Reset();
		World.Boot();
		var s = Screen(out var dc);
		var gd = gameDatas.Instance;
		s.OnQuickSave(Ev());
		Host.Run(3);
		Assert.Equal("クイックセーブしますか?", Text(dc));
		Answer(dc, true);
		Assert.True(File.Exists(SaveFile(0)));
		Assert.NotNull(gd.savedataList[0]);

		// no question when the option is off; a full screen of another size
		File.Delete(SaveFile(0));
		UnityEngine.Screen.SetResolution(1024, 768, true, 60);
		gd.optoinData.defaultOption.quickSaveDialog = false;
		s.OnQuickSave(Ev());
		Host.Run(3);
		// With quickSaveDialog off, the yes/no question is replaced by a message shown while
		// saving.
		Assert.Equal("セーブしています", Text(dc));
		Host.Run(30);
		Assert.True(File.Exists(SaveFile(0)));

		s.OnSaveShow();
		Host.Run(30);
		s.OnPageMove(1);
		Assert.Equal(1, gd.systemData.currentUserPage);
		Assert.True(World.Child(s.gameObject, "saveload_backPanel/ButtonPanel/Tab/page1").GetComponent<Toggle>().isOn);
		Assert.False(World.Child(s.gameObject, "saveload_backPanel/ButtonPanel/Tab/page0").GetComponent<Toggle>().isOn);
		// On page 1, index 0 is save 0 and the other indices are 10 plus the index: index 1 is 11
		// and index 10 is 20.
		Assert.Equal("No.000", Txt(Slot(s, 0), "m_numberText"));
		Assert.Equal("No.011", Txt(Slot(s, 1), "m_numberText"));
		Assert.Equal("No.020", Txt(Slot(s, 10), "m_numberText"));
		Assert.Matches(new Regex(@"^PLAY時間 \d+:\d\d:\d\d$"), World.Get<Text>(s, "m_playTimeText").text);

		// right click on a slot closes the screen
		Click(Slot(s, 1), PointerEventData.InputButton.Right);
		Host.Run(20);
		Assert.False(s.isShow);

		s.OnTitleGobback();
		Host.Run(3);
		Assert.Equal("タイトルに戻りますか?", Text(dc));
		Answer(dc, true);
		Assert.Equal("title2scene", Host.Scene);
		NoException();
	}

	[Fact]
	public void SlotNumbersFollowThePageNoKeepsDataMissingFileLoadsNothing()
	{
		World.Reset();
		World.Boot();
		var gd = gameDatas.Instance;
		var s = Screen(out var dc);
		s.OnSaveShow();
		Host.Run(30);
		s.OnPageMove(1);
		Click(Slot(s, 3));
		Assert.Equal("保存しますか?", Text(dc));
		// Declining the question leaves save 13 unwritten; the same slot is then accepted to
		// create the file.
		Answer(dc, false);
		Assert.False(File.Exists(SaveFile(13)));
		Click(Slot(s, 3));
		Answer(dc, true);
		Assert.True(File.Exists(SaveFile(13)));
		Assert.Equal("No.013", Txt(Slot(s, 3), "m_numberText"));

		// a listed slot whose file is gone: nothing is read
		s.OnLoadShow(Ev());
		Host.Run(30);
		// The file is removed after the list is built, so the slot still shows data but the load
		// reads nothing and gold stays 5.
		File.Delete(SaveFile(13));
		gd.userData.GameData.gold = 5;
		Click(Slot(s, 3));
		Answer(dc, true);
		Assert.Equal(5, gd.userData.GameData.gold);
		NoException();
	}

	[Fact]
	public void DialogsQueueSplitTextAnswerAndQuit()
	{
		World.Reset();
		var dc = Dialog();
		Host.Run(1);
		bool? a = null, b = null, info = null;
		// A ';' splits the text into the two dialog lines, and the second line gets a trailing
		// newline; the Check dialog waits until this one is answered.
		dc.QueueDialog("一行目;二行目", x => a = x, dialogControl.Mode.YesNo);
		dc.QueueDialog("確認", x => b = x, dialogControl.Mode.Check);
		Host.Run(20);
		Assert.True(dc.isShow);
		Assert.Equal("一行目", Text(dc));
		Assert.Equal("二行目\n", Text(dc, 2));
		var yes = World.Get<Button>(dc, "m_dialog_yesButton").gameObject;
		var ok = World.Get<Button>(dc, "m_dialog_okButton").gameObject;
		Assert.True(yes.activeSelf);
		Assert.False(ok.activeSelf);
		Answer(dc, false);
		Assert.False(a);
		Assert.Equal("確認", Text(dc));
		Assert.Equal("", Text(dc, 2));
		Assert.True(ok.activeSelf);
		Assert.False(yes.activeSelf);
		Answer(dc, true);
		Assert.True(b);
		Assert.False(dc.isShow);

		// Info answers itself and closes
		dc.QueueDialog("保存中", x => info = x, 0f);
		Host.Run(30);
		Assert.True(info);
		Assert.False(dc.isShow);

		// Escape: Quit dialog; No keeps running, Escape again closes, Yes quits
		Host.KeyUp(KeyCode.Escape);
		Host.Run(20);
		Assert.Equal("ゲームを終了しますか？", Text(dc));
		Answer(dc, false);
		Assert.False(Host.QuitRequested);
		Host.KeyUp(KeyCode.Escape);
		Host.Run(20);
		// Escape while the quit dialog is open closes it within one frame.
		Host.KeyUp(KeyCode.Escape);
		Host.Step();
		Assert.False(dc.isShow);
		// Escape while a dialog is still opening closes it
		dc.QueueDialog("確認", x => b = x, dialogControl.Mode.YesNo);
		Host.Run(5);
		// Escape is pressed five frames after queueing, while the dialog is still opening, and it
		// closes without logging an error.
		Host.KeyUp(KeyCode.Escape);
		Host.Run(20);
		Assert.False(dc.isShow);
		Assert.DoesNotContain(Host.Log, l => l.StartsWith("Error"));
		dc.quitDialog();
		Answer(dc, true);
		Assert.True(Host.QuitRequested);
		NoException();
	}

	[Fact]
	public void ButtonClicksNeedLeftEnabledInteractableRightClickAndGroups()
	{
		World.Reset();
		var group = new GameObject("group").AddComponent<coreButtonGroupExpander>();
		int clicks = 0, rights = 0;
		var bs = new coreButtonExpander[2];
		for (int i = 0; i < 2; i++) {
			bs[i] = new GameObject("b" + i).AddComponent<coreButtonExpander>();
			bs[i].SetClick(e => clicks++);
			bs[i].SetRightClick(e => rights++);
			bs[i].SetChainTarget(group.gameObject);
		}
		// enableClick defaults to off, so this click is ignored.
		Click(bs[0]);
		Assert.Equal(0, clicks);
		bs[0].enableClick = true;
		Click(bs[0]);
		Click(bs[0], PointerEventData.InputButton.Right);
		Assert.Equal(1, clicks);
		Assert.Equal(1, rights);
		// A left click makes the button non-interactable and sets it as the group's selectChain,
		// so the repeat click below is ignored.
		Assert.False(bs[0].interactable);
		Assert.Same(bs[0].gameObject, group.selectChain);
		Click(bs[0]);
		Assert.Equal(1, clicks);
		// Selecting b1 by name gives the disabled state to b1 and makes b0 interactable again.
		group.SetSelectedButtonGroup("b1");
		Assert.True(bs[0].interactable);
		Assert.False(bs[1].interactable);

		// SetClick again replaces the click and keeps the right click (button and toggle)
		bs[0].SetClick(e => clicks += 10);
		Click(bs[0]);
		Click(bs[0], PointerEventData.InputButton.Right);
		Assert.Equal(11, clicks);
		Assert.Equal(2, rights);
		var tg = new GameObject("t").AddComponent<coreToggleExpander>();
		tg.enableClick = true;
		tg.SetRightClick(e => rights++);
		tg.SetClick(e => clicks++);
		// Only the last SetClick is kept, so one click adds 10 (21 total) and the right click set
		// earlier still counts (3).
		tg.SetClick(e => clicks += 10);
		tg.OnPointerClick(new PointerEventData(EventSystem.current));
		tg.OnPointerClick(new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Right });
		Host.Run(3);
		Assert.Equal(21, clicks);
		Assert.Equal(3, rights);
	}
}
