/*
 * Drives the audio mixer from the volume options in gameDatas. Slider callbacks store each level
 * as a linear value in audioData, and par2db converts stored levels to decibels before they are
 * written to named mixer parameters. Start resolves the widgets and mixer, then pushes every
 * stored level to the mixer. SetOptionViewValue does the reverse and moves the sliders to the
 * stored levels. Test playback plays a clip through soundManager after setting the matching level
 * on "Test" and, for sub-voices, also on "TestChild".
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Audio;
using System.Collections.Generic;

using DG.Tweening;

/// <summary>
/// コントロール:メインメニュー
/// </summary>
public class VolumeControl : ComponentsControlBase {
	[SerializeField] private AudioMixer		m_AudioMaster;

	[SerializeField] private Slider			m_MasterSlider;
	[SerializeField] private Slider			m_BgmSlider;
	[SerializeField] private Slider			m_SystemSlider;
	[SerializeField] private Slider			m_VoiceSlider;
	/// <summary>
	/// One slider per sub-voice, 19 entries sized by m_maxSlider.
	/// </summary>
	[SerializeField] private Slider[]		m_DVoiceSlider = new Slider[m_maxSlider];
	[SerializeField] private Slider			m_FxSlider;

	[SerializeField] private AudioClip		m_AudioClipSystem;
	[SerializeField] private AudioClip		m_AudioClipFx;
	[SerializeField] private AudioClip		m_AudioClipVoice;
	[SerializeField] private AudioClip[]	m_AudioClip = new AudioClip[m_maxSlider];

	private AudioDataSet m_audioData;
	//自身の初期化制限
	private const int m_maxSlider = 19;


	public AudioDataSet audioData { get {
			if (m_audioData == null) {
				m_audioData = gameDatas.Instance.optoinData.audioOption;
			}
			return m_audioData;
		} }

	static Dictionary<string, int> amn;

	public override void ResetControlComponents() {

		m_AudioMaster		= null;
		m_MasterSlider		= null;
		m_BgmSlider			= null;
		m_SystemSlider		= null;
		m_FxSlider			= null;
		m_VoiceSlider		= null;
		for (int i = 0; i < m_maxSlider; i++) {
			m_DVoiceSlider[i] = null;
		}
		SetControlComponents();
	}

	public override void SetControlComponents() {
		// The mixer comes from CheckAttachAudio rather than CheckComponents.
		m_AudioMaster		= CheckAttachAudio(m_AudioMaster, "coreAudioMixer");
		m_MasterSlider		= CheckComponents(m_MasterSlider, "MasterVolume/Slider");
		m_BgmSlider			= CheckComponents(m_BgmSlider, "BgmVolume/Slider");
		m_SystemSlider		= CheckComponents(m_SystemSlider, "SystemVolume/Slider");
		m_FxSlider			= CheckComponents(m_FxSlider, "FxVolume/Slider");
		m_VoiceSlider		= CheckComponents(m_VoiceSlider, "VoiceVolume/Slider");
		for (int i = 0; i < m_maxSlider; i++) {
			// i = 0 looks up "Voice1/Slider" and i = 18 looks up "Voice19/Slider".
			m_DVoiceSlider[i] = CheckComponents(m_DVoiceSlider[i], "Voice" + (i + 1).ToString() + "/Slider");
		}
	}

	//Use this for initialization
	void Start() {
		SetControlComponents();
		SetOptionValueSet();
	}

	//Update is called once per frame
	void Update() {
	}

	public void testSoundPlay(string n) {
		// The running test clip is stopped first so tests do not overlap; the string picks which
		// category level goes on "Test", and an unknown string plays nothing.
		soundManager.StopTest();
		switch (n) {

			case "system":
				m_AudioMaster.SetFloat("Test", par2db(audioData.SystemVolume));
				if (m_AudioClipSystem != null) {
					soundManager.PlayTest(m_AudioClipSystem, false);
				}
				break;

			case "fx":

				m_AudioMaster.SetFloat("Test", par2db(audioData.FxVolume));
				if (m_AudioClipFx != null) {
					soundManager.PlayTest(m_AudioClipFx, false);
				}
				break;

			case "voice":

				m_AudioMaster.SetFloat("Test", par2db(audioData.VoiceVolume));
				if (m_AudioClipVoice != null) {
					soundManager.PlayTest(m_AudioClipVoice, false);
				}
				break;

		}
	}

	/// <summary>
	/// ボイスのテスト再生
	/// </summary>
	public void testSoundChildPlay(int n) {

		soundManager.StopTest();

		//親ボイスボリューム取得
		m_AudioMaster.SetFloat("Test", par2db(audioData.VoiceVolume));

		//子ボイスボリューム取得
		m_AudioMaster.SetFloat("TestChild", par2db(audioData.subVoiceVolume[n]));

		if (m_AudioClip[n] != null) {
			soundManager.PlayTest(m_AudioClip[n],true);
		}

	}


	/// <summary>イベント::オプション:初期値を代入する
	/// </summary>
	public void ResetOptionValue() {
		// Resets the stored levels and moves the sliders, but does not write to the mixer.
		audioData.ResetValue();
		SetOptionViewValue();		//オプション適応
	}

	// スライダー値 /////////////////////////////////////////
	/// <summary>()渡される
	/// </summary>
	public void OnMasterVolume(float s) {
		// Stores first, then converts: 0.5 becomes 40 × log10(0.5) ≈ -12.04 dB on "MasterVolume".
		audioData.MasterVolume = s;
		m_AudioMaster.SetFloat("MasterVolume", par2db(audioData.MasterVolume));
	}

	/// <summary>()渡される
	/// </summary>
	public void OnBgmVolume(float s) {
		audioData.BgmVolume = s;
		m_AudioMaster.SetFloat("BgmVolume", par2db(audioData.BgmVolume));
	}

	/// <summary>()渡される
	/// </summary>
	public void OnSystemVolume(float s) {
		audioData.SystemVolume = s;
		m_AudioMaster.SetFloat("SystemVolume", par2db(audioData.SystemVolume));
	}

	/// <summary>()渡される
	/// </summary>
	public void OnFxVolume(float s) {
		// Only stored here; the "FxVolume" parameter picks it up when SetOptionValueSet runs.
		audioData.FxVolume = s;
	}

	/// <summary>()渡される
	/// </summary>
	public void OnVoiceVolume(float s) {
		audioData.VoiceVolume = s;
	}

	/// <summary>()渡される
	/// </summary>
	public void OnV1Volume(float s) {
		// Each sub-voice handler writes slot n−1 of subVoiceVolume, so OnV1Volume fills index 0.
		audioData.subVoiceVolume[0] = s;
	}
	/// <summary>()渡される
	/// </summary>
	public void OnV2Volume(float s) {
		audioData.subVoiceVolume[1] = s;
	}
	/// <summary>()渡される
	/// </summary>
	public void OnV3Volume(float s) {
		audioData.subVoiceVolume[2] = s;
	}
	/// <summary>()渡される
	/// </summary>
	public void OnV4Volume(float s) {
		audioData.subVoiceVolume[3] = s;
	}
	/// <summary>()渡される
	/// </summary>
	public void OnV5Volume(float s) {
		audioData.subVoiceVolume[4] = s;
	}
	/// <summary>()渡される
	/// </summary>
	public void OnV6Volume(float s) {
		audioData.subVoiceVolume[5] = s;
	}
	/// <summary>()渡される
	/// </summary>
	public void OnV7Volume(float s) {
		audioData.subVoiceVolume[6] = s;
	}
	/// <summary>()渡される
	/// </summary>
	public void OnV8Volume(float s) {
		audioData.subVoiceVolume[7] = s;
	}
	/// <summary>()渡される
	/// </summary>
	public void OnV9Volume(float s) {
		audioData.subVoiceVolume[8] = s;
	}
	/// <summary>()渡される
	/// </summary>
	public void OnV10Volume(float s) {
		audioData.subVoiceVolume[9] = s;
	}
	/// <summary>()渡される
	/// </summary>
	public void OnV11Volume(float s) {
		audioData.subVoiceVolume[10] = s;
	}
	/// <summary>()渡される
	/// </summary>
	public void OnV12Volume(float s) {
		audioData.subVoiceVolume[11] = s;
	}
	/// <summary>()渡される
	/// </summary>
	public void OnV13Volume(float s) {
		audioData.subVoiceVolume[12] = s;
	}
	/// <summary>()渡される
	/// </summary>
	public void OnV14Volume(float s) {
		audioData.subVoiceVolume[13] = s;
	}
	/// <summary>()渡される
	/// </summary>
	public void OnV15Volume(float s) {
		audioData.subVoiceVolume[14] = s;
	}
	/// <summary>()渡される
	/// </summary>
	public void OnV16Volume(float s) {
		audioData.subVoiceVolume[15] = s;
	}
	/// <summary>()渡される
	/// </summary>
	public void OnV17Volume(float s) {
		audioData.subVoiceVolume[16] = s;
	}
	/// <summary>()渡される
	/// </summary>
	public void OnV18Volume(float s) {
		audioData.subVoiceVolume[17] = s;
	}
	/// <summary>()渡される
	/// </summary>
	public void OnV19Volume(float s) {
		audioData.subVoiceVolume[18] = s;
	}
	/// <summary>()渡される
	/// </summary>
	public void OnV20Volume(float s) {
		audioData.subVoiceVolume[m_maxSlider] = s;
	}

	/// <summary>
	/// Maps a linear level to decibels: exactly 0 returns -80, 1 returns 0, 0.1 returns -40, and
	/// 0.01 also reaches -80.
	/// </summary>
	public float par2db(float a) {
		if (a == 0) {
			return -80f;
		} else {
			return 40 * Mathf.Log10(a);
		}
	}

	public float db2par(float y) {
		return Mathf.Pow(10, (y / 10));
	}

	//音量反映
	public void SetOptionViewValue() {

		m_MasterSlider.value	= audioData.MasterVolume;
		m_BgmSlider.value		= audioData.BgmVolume;
		m_SystemSlider.value	= audioData.SystemVolume;
		m_FxSlider.value		= audioData.FxVolume;
		m_VoiceSlider.value		= audioData.VoiceVolume;
		for (int i = 0; i < m_maxSlider; i++) {
			m_DVoiceSlider[i].value = audioData.subVoiceVolume[i];
		}
	}

	//作成中にはじめから音声関連を無効にしたい場合はここで指定する。
	public void inOptionValueSet() {
		// Writes -80 to the FX, voice and all 19 sub-voice parameters without changing the stored
		// levels, then refreshes the sliders from stored data.
		m_AudioMaster.SetFloat("FxVolume", -80);
		m_AudioMaster.SetFloat("VoiceVolume", -80);
		for (int i = 0; i < m_maxSlider; i++) {
			string volumeName = string.Format("v{0:00}Volume", (i + 1));
			m_AudioMaster.SetFloat(volumeName, -80);
		}
		SetOptionViewValue();
	}

	//オプション値を適用させる
	public void SetOptionValueSet() {
		Debug.Log("SetOptionValueSet=" + soundManager);

		soundManager.StopTest();

		m_AudioMaster.SetFloat("MasterVolume", par2db(audioData.MasterVolume));
		m_AudioMaster.SetFloat("BgmVolume", par2db(audioData.BgmVolume));
		m_AudioMaster.SetFloat("SystemVolume", par2db(audioData.SystemVolume));
		m_AudioMaster.SetFloat("FxVolume", par2db(audioData.FxVolume));
		m_AudioMaster.SetFloat("VoiceVolume", par2db(audioData.VoiceVolume));

		for (int i = 0; i < m_maxSlider; i++) {
			// Names are zero-padded to two digits: i = 0 gives "v01Volume" and i = 18 gives
			// "v19Volume".
			string volumeName = string.Format("v{0:00}Volume", (i + 1));
			m_AudioMaster.SetFloat(volumeName, par2db(audioData.subVoiceVolume[i]));
		}

	}
}
