/*
 * Tests the options window, the sound manager, the number and bar displays, and the
 * volume-to-decibel rule. The option test builds the window's tree under an inactive root and
 * wires its four controllers. It then checks that Show copies the option data into the controls,
 * that each handler writes back to gameDatas and the mixer, and that the reset dialog restores
 * defaults. It also checks that after Hide a new gameDatas instance reads the changed values.
 * Mixer levels are read as decibels from exposed parameters of coreAudioMixer, where a volume v
 * gives 40·log10(v) and 0 gives -80. The sound test plays, replaces, fades and stops clips on the
 * BGM, voice, effect, system and ambient sources.
 */
using CoreSystem;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using Xunit;

// options window, sound manager, the value displays and the dB conversion
public class OptionSoundTests
{
	/// <summary>
	/// Loaded from Resources on every access.
	/// </summary>
	static AudioMixer Mixer { get { return Resources.Load<AudioMixer>("coreAudioMixer"); } }

	static float Db(string name)
	{
		float v;
		// The assert fails the test when the mixer has no exposed parameter of that name.
		Assert.True(Mixer.GetFloat(name, out v));
		return v;
	}

	// the scene's sound object; the editor's reset has set the mixer and its groups
	static SoundManager5 Sound()
	{
		var go = new GameObject("SoundObjects");
		go.SetActive(false);
		var sm = go.AddComponent<SoundManager5>();
		// ResetControlComponents runs while the object is inactive, and both load modes are set to
		// Resources before activation.
		sm.ResetControlComponents();
		sm.bgmmodes = sm.modes = binaryLoad.LoadType.Resources;
		go.SetActive(true);
		foreach (var n in new[] { "bgm/b1", "bgm/b2", "voice/v1", "Voice03/v2", "se/hit", "sys/ok", "atoms/rain" })
			Host.AddResource(n, Resources.Load<AudioClip>(n));
		return sm;
	}

	static ToggleGroup Group(GameObject parent, string path, int n)
	{
		var g = World.Child(parent, path).AddComponent<ToggleGroup>();
		// Toggles are named t0 to t(n-1) and joined to the group; On finds them again by those
		// names.
		for (int i = 0; i < n; i++) World.Child(g.gameObject, "t" + i).AddComponent<Toggle>().group = g;
		return g;
	}

	static T Get<T>(GameObject parent, string path) where T : Component
	{
		var go = World.Child(parent, path);
		// Returns the component already on the path when there is one, so the same call serves
		// both building and checking.
		return go.GetComponent<T>() ?? go.AddComponent<T>();
	}

	static bool On(ToggleGroup g, int i)
	{
		return g.transform.Find("t" + i).GetComponent<Toggle>().isOn;
	}

	[Fact]
	public void OptionWindowShowsChangesResetsAndSaves()
	{
		World.Reset();
		var dc = SaveLoadTests.Dialog();
		Sound();
		var gd = gameDatas.Instance;
		// Non-default values are set before the window exists, so Show has to read them from
		// gameDatas.
		gd.optoinData.avgOption.autoModeTime = 3.5f;
		gd.optoinData.audioOption.subVoiceVolume[2] = 0.3f;
		gd.optoinData.battleOption.clickWait = false;
		gd.optoinData.battleOption.batttleSpeed = 4f;
		gd.optoinData.battleOption.cutIn = 1;

		var root = new GameObject("option");
		root.SetActive(false);
		root.AddComponent<Canvas>();
		root.AddComponent<CanvasGroup>();
		var main = World.Child(root, "BackPanel/MainPanel");
		foreach (var g in new[] { "FullScreen", "TextSpeed", "TextSkip", "TextSkipSelect", "TextSkipScene", "SceneHSkipEx" }) Group(main, g, 2);
		Group(main, "SceneSkip", 3);
		Group(main, "SceneHSkip", 3);
		foreach (var p in new[] { "TextAuto/Slider", "WindowAlpha/Slider" }) Get<Slider>(main, p);
		Get<Text>(main, "TextAuto/waitText");
		Get<Image>(main, "windowImageBak/windowImage");
		for (int i = 0; i < 5; i++) Get<Toggle>(main, "Confirmation/Toggle" + i);
		var audio = World.Child(root, "BackPanel/AudioPanel");
		foreach (var p in new[] { "Master", "Bgm", "System", "Fx", "Voice" }) Get<Slider>(audio, p + "Volume/Slider");
		for (int i = 1; i <= 19; i++) Get<Slider>(audio, "Voice" + i + "/Slider");
		var battle = World.Child(root, "BackPanel/BattlePanel");
		var wait = Get<Toggle>(battle, "BattleWait/Toggle");
		Get<Slider>(battle, "BattleTime/Slider");
		var cutin = Get<coreButtonGroupExpander>(battle, "Cutin/Button0");
		// All three cut-in buttons point their private m_ButtonGroupTarget at the group on
		// Button0, whose selectChain then names the chosen button.
		for (int i = 0; i < 3; i++) World.Set(Get<coreButtonExpander>(battle, "Cutin/Button" + i), "m_ButtonGroupTarget", cutin);
		var tabs = Group(root, "BackPanel/ButtonPanels", 3);
		var mc = main.AddComponent<OptionMainControl>();
		var vc = audio.AddComponent<VolumeControl>();
		var bo = battle.AddComponent<OptionBattleControl>();
		var oc = root.AddComponent<OptionControl>();
		// Each controller is reset while the root is still inactive, before Awake.
		foreach (var c in new ComponentsControlBase[] { mc, vc, bo, oc }) c.ResetControlComponents();
		World.Set(vc, "m_AudioClipFx", Resources.Load<AudioClip>("se/test"));
		root.SetActive(true);
		Host.Run(2);

		oc.Show();
		Host.Run(30);
		Assert.True(oc.isShow);
		// The wait text shows one decimal plus the seconds suffix, so 3.5 reads 3.5 and 5 later
		// reads 5.0.
		Assert.Equal(3.5f, Get<Slider>(main, "TextAuto/Slider").value);
		Assert.Equal("3.5秒", Get<Text>(main, "TextAuto/waitText").text);
		// subVoiceVolume[2] appears on the slider named Voice3: array index 2 maps to the slider
		// numbered 3.
		Assert.Equal(0.3f, Get<Slider>(audio, "Voice3/Slider").value);
		Assert.Equal(0.8f, Get<Slider>(audio, "BgmVolume/Slider").value);
		Assert.True(Get<Toggle>(main, "Confirmation/Toggle1").isOn);
		Assert.True(On(Get<ToggleGroup>(main, "FullScreen"), 0));
		Assert.True(On(tabs, 0));
		Assert.False(wait.isOn);
		Assert.Equal(4f, Get<Slider>(battle, "BattleTime/Slider").value);
		// cutIn 1 selects Button1.
		Assert.Same(World.Child(battle, "Cutin/Button1"), cutin.selectChain);
		// While the window is open the Fx group reads -80 dB; after Hide it reads 0 dB.
		Assert.Equal(-80f, Db("FxVolume"));
		// Mode 2 shows AudioPanel and hides MainPanel.
		oc.ShowMode(2);
		Assert.True(audio.activeSelf);
		Assert.False(main.activeSelf);

		// the controls' events, as the toggles, sliders and buttons call them
		mc.onTextAuto(5f);
		mc.onToggle1(false);
		mc.onSceneSkip(2);
		vc.OnMasterVolume(0.1f);
		Assert.Equal("5.0秒", Get<Text>(main, "TextAuto/waitText").text);
		Assert.Equal(5f, gd.optoinData.avgOption.autoModeTime);
		Assert.False(gd.optoinData.defaultOption.quickSaveDialog);
		Assert.Equal(2, gd.optoinData.avgOption.sceneSkipS);
		Assert.Equal(0.1f, gd.optoinData.audioOption.MasterVolume);
		// 0.1 gives 40 · log10(0.1) = 40 · -1 = -40 dB.
		Assert.Equal(-40f, Db("MasterVolume"), 3);
		// The fx test clip plays on the manager's testse source, with the Test parameter at 0 dB.
		vc.testSoundPlay("fx");
		Assert.Equal(0f, Db("Test"), 3);
		Assert.True(vc.soundManager.testse.Source.isPlaying);

		// The reset asks first. The dialog text is checked after 3 frames, and only the yes answer
		// brings back the defaults checked below, including the slider and the cut-in selection on
		// Button0.
		oc.OnResetSetting();
		Host.Run(3);
		Assert.Equal("設定を初期状態に戻しますか?", SaveLoadTests.Text(dc));
		SaveLoadTests.Answer(dc, true);
		Assert.Equal(2f, gd.optoinData.avgOption.autoModeTime);
		Assert.True(gd.optoinData.defaultOption.quickSaveDialog);
		Assert.Equal(1f, gd.optoinData.audioOption.MasterVolume);
		Assert.Equal(1f, Get<Slider>(audio, "MasterVolume/Slider").value);
		Assert.True(gd.optoinData.battleOption.clickWait);
		Assert.Equal(2.5f, gd.optoinData.battleOption.batttleSpeed);
		Assert.True(wait.isOn);
		Assert.Same(World.Child(battle, "Cutin/Button0"), cutin.selectChain);

		mc.onToggle1(false);
		mc.onWindowAlpha(0.5f);
		mc.onFullScreen(true);
		vc.OnBgmVolume(0.5f);
		bo.onBattleWait(false);
		bo.onBattleTime(1.5f);
		bo.onCutin(2);
		// onFullScreen is applied to Screen at once.
		Assert.True(Screen.fullScreen);
		oc.Hide();
		Host.Run(20);
		Assert.False(oc.isShow);
		// 0.5 gives 40 · log10(0.5) ≈ 40 · -0.301 ≈ -12.04 dB.
		Assert.Equal(40f * (float)System.Math.Log10(0.5), Db("BgmVolume"), 3);
		Assert.Equal(0f, Db("FxVolume"), 3);

		// Clearing the private static instance field makes the next Instance access build a new
		// gameDatas, so the values below must come back from stored data, not from the old object.
		typeof(gameDatas).GetField("instance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
		var read = gameDatas.Instance;
		Assert.False(read.optoinData.defaultOption.quickSaveDialog);
		Assert.Equal(0.5f, read.optoinData.avgOption.windowAlpha);
		Assert.Equal(0.5f, read.optoinData.audioOption.BgmVolume);
		Assert.True(read.systemData.fullScreen);
		Assert.False(read.optoinData.battleOption.clickWait);
		Assert.Equal(1.5f, read.optoinData.battleOption.batttleSpeed);
		Assert.Equal(2, read.optoinData.battleOption.cutIn);
		Assert.DoesNotContain(Host.Log, l => l.StartsWith("Exception"));
	}

	[Fact]
	public void VolumeIsFortyLog10DecibelsAndSilenceIsMinus80()
	{
		World.Reset();
		var vc = new GameObject("v").AddComponent<VolumeControl>();
		// 0 is pinned at -80 dB because log10(0) has no finite value; 1 gives 0 dB.
		Assert.Equal(-80f, vc.par2db(0f));
		Assert.Equal(0f, vc.par2db(1f), 4);
		Assert.Equal(-40f, vc.par2db(0.1f), 4);
	}

	[Fact]
	public void SoundManagerPlaysStopsAndFades()
	{
		World.Reset();
		var sm = Sound();
		Host.Run(1);
		// After one frame the sources exist: the BGM on the Bgm group, 3 system sources and 5
		// effect sources, the last of them on Fx.
		Assert.Equal("Bgm", sm.bgm.Source.outputAudioMixerGroup.name);
		Assert.Equal(3, sm.audios.Count);
		Assert.Equal(5, sm.audiox.Count);
		Assert.Equal("Fx", sm.audiox[4].Source.outputAudioMixerGroup.name);

		sm.PlayBgm("bgm/b1");
		Assert.Equal("b1", sm.bgm.Source.clip.name);
		Assert.True(sm.bgm.Source.isPlaying && sm.bgm.Source.loop);

		// a second BGM: the first fades over the frames, then the second plays
		sm.StopPlayBgm("bgm/b2");
		// At frame 25 b1 is still loaded with its volume part-way down; by frame 55 b2 has
		// replaced it at volume 1.
		Host.Run(25);
		Assert.Equal("b1", sm.bgm.Source.clip.name);
		Assert.InRange(sm.bgm.Source.volume, 0.2f, 0.9f);
		Host.Run(30);
		Assert.Equal("b2", sm.bgm.Source.clip.name);
		Assert.Equal(1f, sm.bgm.Source.volume);

		sm.PlayVoice("voice/v1", false, true);
		Assert.Equal("Voice", sm.voice.Source.outputAudioMixerGroup.name);
		Assert.True(sm.IsVoicePlay());
		// A clip path under the Voice03 folder routes the voice to the Voice03 mixer group instead
		// of Voice, and the new voice replaces the first on the same source.
		sm.PlayVoice("Voice03/v2", false, true);
		Assert.Equal("Voice03", sm.voice.Source.outputAudioMixerGroup.name);
		Assert.Equal("v2", sm.voice.Source.clip.name);
		sm.StopVoice();
		Assert.False(sm.IsVoicePlay());

		// Two plays under one name take effect sources 0 and 1; source 2 stays idle.
		sm.PlaySound("hit", "se/hit", 0f);
		sm.PlaySound("hit", "se/hit", 0f);
		Assert.True(sm.audiox[0].Source.isPlaying && sm.audiox[1].Source.isPlaying);
		Assert.False(sm.audiox[2].Source.isPlaying);
		sm.StopSound();
		Assert.False(sm.audiox[0].Source.isPlaying);

		sm.PlayAtoms("atoms/rain");
		Assert.Equal("rain", sm.atoms.Source.clip.name);
		Assert.True(sm.atoms.Source.loop);

		sm.PlaySystem("ok", "sys/ok", 0f);
		Assert.Equal("ok", sm.audios[0].Source.clip.name);
		Assert.Equal("System", sm.audios[0].Source.outputAudioMixerGroup.name);
		// Source 0 is still playing at frame 25 with its volume lowered, and has stopped by frame
		// 55.
		sm.StopFadeSound(0);
		Host.Run(25);
		Assert.True(sm.audios[0].Source.isPlaying);
		Assert.InRange(sm.audios[0].Source.volume, 0.1f, 0.9f);
		Host.Run(30);
		Assert.False(sm.audios[0].Source.isPlaying);

		// StopBgmFade fades the BGM out, not a system sound
		sm.PlaySystem("ok", "sys/ok", 0f);
		sm.StopBgmFade();
		Host.Run(25);
		// isBgmFeading stays true during the fade.
		Assert.True(sm.isBgmFeading);
		Assert.InRange(sm.bgm.Source.volume, 0.2f, 0.9f);
		Assert.Equal(1f, sm.audios[0].Source.volume);
		Host.Run(30);
		Assert.False(sm.bgm.Source.isPlaying);
		Assert.True(sm.audios[0].Source.isPlaying);
		// after a stop the same BGM plays again
		sm.StopPlayBgm("bgm/b2");
		Host.Run(10);
		Assert.True(sm.bgm.Source.isPlaying);

		// StopAll stops the BGM, ambient and system sources at once; a BGM request afterwards
		// still starts within 10 frames.
		sm.StopAll();
		Assert.False(sm.bgm.Source.isPlaying || sm.atoms.Source.isPlaying || sm.audios[0].Source.isPlaying);
		sm.StopPlayBgm("bgm/b2");
		Host.Run(10);
		Assert.True(sm.bgm.Source.isPlaying);
		Assert.DoesNotContain(Host.Log, l => l.StartsWith("Exception"));
	}

	[Fact]
	public void ValueDisplaysClampFormatAndCountUp()
	{
		World.Reset();
		var go = new GameObject("value");
		var text = go.AddComponent<Text>();
		var v = go.AddComponent<valueSetControl>();
		World.Set(v, "m_TextTarget", text);
		// F0 prints whole numbers. fix lays out value1/max1 followed by the second pair, which
		// stays 0/0 while only Set is used.
		v.mode = "F0";
		v.fix = "{0}/{1} {2}/{3}";
		// 150 over a max of 100 is clamped to 100; -5 below is clamped to 0 while max stays 100.
		v.Set(150, 100);
		Assert.Equal("100/100 0/0", text.text);
		v.Set(-5);
		Assert.Equal("0/100 0/0", text.text);
		v.Set2(30, 100, 7, 9);
		Assert.Equal("30/100 7/9", text.text);
		// With zeroNone set, all-zero values print nothing.
		v.zeroNone = true;
		v.Set2(0, 0);
		Assert.Equal(string.Empty, text.text);

		v.Set(20);
		// value1 jumps to 80 at once while the text counts up from 20: at frame 13 of 25 it shows
		// a number strictly between the two, and by frame 33 it shows 80.
		v.SetAnimeted(80, 0.5f);
		Assert.Equal(80, v.value1);
		Host.Run(13);
		int shown = int.Parse(text.text.Split('/')[0]);
		Assert.InRange(shown, 21, 79);
		Host.Run(20);
		Assert.StartsWith("80/100", text.text);
		// the same target again while counting: the count ends at the target
		v.SetAnimeted(20, 0.5f);
		Host.Run(5);
		v.SetAnimeted(20, 0.5f);
		Host.Run(30);
		Assert.StartsWith("20/100", text.text);

		var bar = new GameObject("bar").AddComponent<valueBarControl>();
		var fill = bar.gameObject.AddComponent<Image>();
		World.Set(bar, "m_ImageTarget1", fill);
		// 25 of 100 gives fillAmount 0.25.
		bar.Set(25, 100);
		Assert.Equal(0.25f, fill.fillAmount);
	}
}
