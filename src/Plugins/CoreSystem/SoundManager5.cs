/*
 * Plays all audio through audioDatas channels, each owning one AudioSource on this GameObject that
 * is routed to a mixer group. There is a single channel each for BGM, voice, looping "atoms" and a
 * test sound, plus pools of System and Fx channels sized by SystemCountMax and FxCountMax. Awake
 * builds the channels from whatever the mixer-group fields hold at that moment, so those fields
 * must be resolved first. A BGM change requested through StopPlayBgm is carried out frame by frame
 * in Update: m_fadetime counts down while the volume drops, and then the queued file in m_playfade
 * starts. Clips are found by file name through binaryLoad, first as .ogg and then as .wav.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using DG.Tweening;
using System.IO;

namespace CoreSystem
{
	public class SoundManager5 : ComponentsControlBase
	{
		public AudioMixer audioMixer;
		public float fadeTime = 1.0f;

		public audioDatas voice = null;
		public audioDatas atoms = null;
		public audioDatas bgm = null;
		public audioDatas testse = null;
		public List<audioDatas> audios = new List<audioDatas>();
		public List<audioDatas> audiox = new List<audioDatas>();
		
		public int FxCountMax = 5;
		public int SystemCountMax = 3;

		private int m_FxCount;
		private int m_SystemCount;

		public binaryLoad.LoadType bgmmodes;
		public binaryLoad.LoadType modes;
		
		public AudioMixerGroup BgmMixer;
		public AudioMixerGroup SystemMixer;
		public AudioMixerGroup FxMixer;
		/// <summary>
		/// SetControlComponents replaces this array with the groups FindMatchingGroups returns, and
		/// PlayVoice indexes it by a number taken from the voice file's directory.
		/// </summary>
		public AudioMixerGroup[] VoiceMixer = new AudioMixerGroup[20];
		public AudioMixerGroup TestMixer;
		public AudioMixerGroup TestChildMixer;

		[NonSerialized]
		private bool m_isBgmFeading;
		private bool m_processFead = false;
		private float m_fadetime = 0;

		private string compName = "SoundObject";


		public bool isBgmFeading {
			get { return m_isBgmFeading; }
		}

		#region Override ComponentsControlBase
		override
		public void ResetControlComponents()
		{
			audioMixer = null;
			
			SetControlComponents();
		}
		
		override
		public void SetControlComponents()
		{
			audioMixer = CheckAttachAudio(audioMixer, "coreAudioMixer");
			// Each lookup takes the first matching group, so the mixer must contain every one of
			// these groups, or indexing [0] throws.
			BgmMixer = audioMixer.FindMatchingGroups("Bgm")[0];
			SystemMixer = audioMixer.FindMatchingGroups("System")[0];
			FxMixer = audioMixer.FindMatchingGroups("Fx")[0];
			VoiceMixer = audioMixer.FindMatchingGroups("Voice");
			TestMixer = audioMixer.FindMatchingGroups("test")[0];
			// This is the second group matching "test", used when PlayTest is called with agrp
			// true.
			TestChildMixer = audioMixer.FindMatchingGroups("test")[1];

		}
		#endregion

		public AudioClip StartMusic;
		public void Awake() {
			// Channels that are already assigned are kept. Both pools are cleared and rebuilt, and
			// every new audioDatas adds another AudioSource component to this GameObject.
			if (bgm == null) {
				bgm = new audioDatas (this.gameObject, "bgm", 1.0f, BgmMixer);
			}
			if (voice == null) {
				voice = new audioDatas (this.gameObject, "voice", 1.0f, VoiceMixer[0]);
			}
			if (atoms == null) {
				atoms = new audioDatas (this.gameObject, "atoms", 1.0f, FxMixer);
			}
			if (testse == null) {
				testse = new audioDatas (this.gameObject, "test", 1.0f, TestMixer);
			}

			audios.Clear ();
			for(int i=0; i < SystemCountMax;i++) {
				audios.Add(new audioDatas (this.gameObject, "audios"+i, 1.0f, SystemMixer));
			}
			audiox.Clear ();
			for(int i=0; i < FxCountMax;i++) {
				audiox.Add(new audioDatas (this.gameObject, "audiox"+i, 1.0f, FxMixer));
			}

		}

		private void Start()
		{
			if (StartMusic != null) {
				// PlayCheck does nothing if the BGM channel's file already equals the clip's name.
				bgm.PlayCheck (StartMusic, 0, true, false, bgmmodes);
			}
		}

		void Update() {
			// Advances the fade countdown that StopPlayBgm starts.
			m_StopPlayBgm ();
		}

		void OnDestroy() {
			foreach (audioDatas obj in audios) {
				obj.destroy ();
			}
			audios.Clear ();
			testse.destroy ();
			bgm.destroy ();
			voice.destroy ();
			atoms.destroy ();
		}

		public void PlayTest(AudioClip fn, bool agrp) {
			if (agrp) {
				// agrp chooses between the "test" group and its second match for this one
				// playback.
				testse.Source.outputAudioMixerGroup = TestChildMixer;
			} else {
				testse.Source.outputAudioMixerGroup = TestMixer;
			}
			testse.Play (fn, 0, false, false, binaryLoad.LoadType.Auto);
		}
		public void StopTest() {
			testse.Stop ();
		}

		/// <summary>
		/// Stops voice and the System pool, but leaves BGM, atoms and the Fx pool playing.
		/// </summary>
		public void StopAllwoBgm() {
			voice.Stop ();
			foreach (audioDatas obj in audios) {
				obj.Stop ();
			}
		}

		public void StopAll() {
			StopBgm ();
			voice.Stop ();
			atoms.Stop ();
			foreach (audioDatas obj in audios) {
				obj.Stop ();
			}
			foreach (audioDatas obj in audiox) {
				obj.Stop ();
			}
		}

		/// <summary>
		/// Holds the BGM file queued to play after the fade. An empty string means nothing is
		/// queued.
		/// </summary>
		private string m_playfade = string.Empty;
		/// <summary>
		/// 指定ファイル名のBGMを再生。すでにBGMが流れていたら
		/// フェードして消えてから再生されます
		/// </summary>
		/// <param name="fn">BGMのファイル名</param>
		public void StopPlayBgm(string fn) {
			
			Debug.Log ("StopPlayBgm("+bgm.file+")= " + fn);

			// Repeating the same name is ignored. If a countdown is already running, a second,
			// different name cuts it short and plays that file at once. Otherwise the countdown is
			// set to fadeTime if BGM is audible, or to 0.1 seconds if nothing is playing, so the
			// new track starts a moment later.
			if (m_playfade != fn) {
				m_playfade = fn;
				if (m_fadetime > 0) {
					m_fadetime = 0;
					FadeOutPlayBgm ();
				} else {
					if (bgm.Source.isPlaying) {
						m_fadetime = fadeTime;
					} else {
						m_fadetime = 0.1f;
					}
				}
			}

		}

		/// <summary>
		/// 指定ファイル名のBGMを再生。スキップ。
		/// </summary>
		/// <param name="fn">BGMのファイル名</param>
		public void StopPlayBgmSkip(string fn) {

			// The pending countdown is cancelled first, so a switch to a new name happens
			// immediately without any volume ramp.
			m_fadetime = 0;
			if (m_playfade != fn) {
				m_playfade = fn;
				FadeOutPlayBgm ();
			}

		}

		public void FadeOutPlayBgm() {
			
			// Despite its name, this method stops at once. bgm.Play then restores Volume to 1 and
			// starts the queued file looping.
			bgm.Stop();
			if (m_playfade != string.Empty) {
				bgm.Play(m_playfade, 0, true, false, bgmmodes);
			}

		}

		public void SetFadeOutPlayBgm(float n) {
			// DOFade tweens AudioSource.volume directly, so the channel's stored Volume value
			// still keeps its previous value.
			bgm.Source.DOFade (0.0f, n);
		}

		private void m_StopPlayBgm() {
			
			if (m_fadetime > 0) {
				
				// Example: with fadeTime 1 and 0.25 seconds left, Volume is 0.1 + 0.9 × 0.25 =
				// 0.325. A countdown started at 0.1 begins at 0.1/fadeTime of that range.
				bgm.Volume = Mathf.Lerp(0.1f,1.0f, m_fadetime/fadeTime);
				m_fadetime -= Time.deltaTime;
				if (m_fadetime <= 0) {
					// Clearing m_processFead also ends a running _StopPlayBgm loop on its next
					// frame.
					m_processFead = false;
					bgm.Stop();
					FadeOutPlayBgm();
				}

			}
		}

		private Coroutine isBgmFade;

		/// <summary>
		/// This coroutine lowers Volume from 1 to 0.1 over fadeTime, then plays fn or, when fn is
		/// empty, calls StopBgm. isBgmFeading reports true for its whole run.
		/// </summary>
		private IEnumerator _StopPlayBgm(string fn) {
			m_isBgmFeading = true;
			
			m_processFead = false;
			if (bgm.Source.isPlaying) {
				
				float time = 0;

				m_processFead = true;
				while(time <= fadeTime && m_processFead) {
					bgm.Volume = Mathf.Lerp(1.0f,0.1f, time/fadeTime);
					time += Time.deltaTime;
					// yield return 0 resumes the loop on the next frame.
					yield return 0;
				}
				m_processFead = false;
				bgm.Stop();

			}
			if (fn != string.Empty) {
				
				bgm.Play(fn, 0, true, false, bgmmodes);

			} else {
				StopBgm();
			}

			m_isBgmFeading = false;

			yield return 0;
		}
		/// <summary>
		/// 指定ファイル名のBGMを再生
		/// </summary>
		/// <param name="fn">BGMのファイル名</param>
		public void PlayBgm(string fn) {
			bgm.Play(fn, 0, true, false, bgmmodes);
		}

		/// <summary>
		/// BGMを停止
		/// </summary>
		public void StopBgm() {
			// Clearing the queue means FadeOutPlayBgm will not restart anything, and a later
			// StopPlayBgm with the old name counts as a new request.
			m_playfade = string.Empty;
			bgm.Stop();
		}

		/// <summary>
		/// BGMにフェードアウトの指示を出す
		/// </summary>
		public void StopBgmFade() {
			if (bgm.Source.isPlaying) {
				// Does nothing when BGM is silent. Otherwise it fades out and then stops through
				// StopBgm.
				StartCoroutine (_StopPlayBgm (string.Empty));
			}
		}

		/// <summary>
		/// 指定ファイル名の音声を再生
		/// </summary>
		/// <param name="fn">音声のファイル名</param>
		public void PlayVoice(string fn, bool lp, bool ck, binaryLoad.LoadType md) {

			if (fn == string.Empty) {
				return;
			}
			// When ck is true, a request for the file already on the voice channel is ignored.
			if (voice.file == fn && ck) {
				return ;
			}

			// The mixer group comes from the directory part of fn. A directory of exactly 5
			// characters uses group 0, and longer names parse the characters after the fifth as
			// the index; for example, "Voice03/x" gives Substring "03", which selects
			// VoiceMixer[3]. Shorter directory names, including none at all, make Substring throw,
			// and non-digits make Int32.Parse throw.
			string sgroup = Path.GetDirectoryName (fn);
			if (sgroup.Length == 5) {	// Voice
				voice.Source.outputAudioMixerGroup = VoiceMixer [0];
			} else {	// Voice00
				int vgroup = Int32.Parse (sgroup.Substring (5));
				voice.Source.outputAudioMixerGroup = VoiceMixer [vgroup];
			}
			// lp is passed as both loop and next, so only looping voices survive StopVoiceCheck.
			voice.Play (fn, 0, lp, lp, md);
		}
		public void PlayVoice(string fn, bool lp, bool ck) {
			this.PlayVoice (fn, lp, ck, this.modes);
		}

		public void StopVoice() {
			if (voice != null) {
				voice.Stop ();
			}
		}
		/// <summary>
		/// Stops the voice only when its next flag is false.
		/// </summary>
		public void StopVoiceCheck() {
			if (voice.next) {
				Debug.Log ("StopVoiceCheck = " + voice.next);
			}
			if (!voice.next) {
				voice.Stop ();
			}
		}
		public void StorVoice() {
			// Saves the current voice state. RestorVoice replays it from the start, but only if
			// the saved voice was looping.
			voice.PlayStor ();
		}
		public void RestorVoice() {
			voice.PlayRestor ();
		}
		public float GetVoiceTime() {
			return voice.Source.time;
		}
		public bool IsVoicePlay() {
			// Returns true only for a non-looping voice that is currently sounding.
			return voice.Source.isPlaying && !voice.Source.loop;
		}
		public void PlayAtoms(string fn) {			

			// The looping ambient sound restarts only when the file differs from the current one.
			if (atoms.file != fn) {
				atoms.Play (fn, 0, true, true, this.modes);
			}

		}

		public void StopAtoms() {
			atoms.Stop ();
		}

		public void PlaySound(string n, string fn, float dl) {
			this.PlaySound(n, fn, dl, this.modes);
		}

		public void PlaySound(string n, string fn, float dl, binaryLoad.LoadType md) {

			audioDatas ad = null;
			// Takes the first idle Fx channel. With FxCountMax 5 and channels 0–2 busy, channel 3
			// is used. If all are busy, audiox[0] is cut off and reused.
			for(int i=0;i < FxCountMax;i++) {
				if(audiox[i].Source.isPlaying == false) {
					ad = audiox[i];
					break;
				}
			}
			if (ad == null) {
				ad = audiox [0];
			}
			ad.Play (fn, dl, false, false, md);

		}

		public void StopSound() {
			Debug.Log ("StopSound=" + FxCountMax + " / "+audiox.Count);
			for(int i=0;i < FxCountMax;i++) {
				audiox[i].Stop ();
			}
		}

		public void StopSound(string n) {
			for(int i=0;i < FxCountMax;i++) {
				// Compares n against channel names such as "audiox0", not against file names.
				if (audiox [i].name == n) {
					audiox [i].Stop ();
				}
			}
		}

		public void PlaySystem(string n, string fn, float dl, binaryLoad.LoadType md) {

			audioDatas ad = null;
			// Uses the same first-idle choice as PlaySound, with audios[0] reused when the System
			// pool is full.
			for(int i=0;i < SystemCountMax;i++) {
				if(audios[i].Source.isPlaying == false) {
					ad = audios[i];
					break;
				}
			}
			if (ad == null) {
				ad = audios [0];
			}
			ad.Play (fn, dl, false, false, md);

		}
		public void PlaySystem(string n, AudioClip cp, float dl, binaryLoad.LoadType md) {
			
			audioDatas ad = null;
			// The clip overload records the clip's name as file instead of loading by path.
			for(int i=0;i < SystemCountMax;i++) {
				if(audios[i].Source.isPlaying == false) {
					ad = audios[i];
					break;
				}
			}
			if (ad == null) {
				ad = audios [0];
			}
			ad.Play (cp, dl, false, false, md);
			
		}

		public void PlaySystem(string n, string fn, float dl) {
			this.PlaySystem (n, fn, dl, this.modes);
		}
		public void PlaySystem(string n, AudioClip cp, float dl) {
			this.PlaySystem (n, cp, dl, this.modes);
		}
		
		public void StopSystem() {
			for(int i=0;i < SystemCountMax;i++) {
				audios[i].Stop ();
			}
		}
		public void StopSystem(string n) {
			for(int i=0;i < SystemCountMax;i++) {
				// Matches by channel name, for example "audios1".
				if (audios [i].name == n) {
					audios [i].Stop ();
				}
			}
		}

		/// <summary>
		/// Runs only if the channel is playing. It clears file at once so that name checks treat
		/// the channel as free, and n must be below SystemCountMax.
		/// </summary>
		public void StopFadeSound(int n) {
			if (audios [n].Source.isPlaying) {
				audios [n].file = string.Empty;
				StartCoroutine (_StopFade(n));
			}
		}

		private IEnumerator _StopFade(int n) {
			
			// The starting volume is captured so that it can be restored after Stop, which leaves
			// the channel at normal level for its next sound.
			float cv = audios [n].Source.volume;
			float time = 0;


			while(time <= fadeTime) {
				// Writes Source.volume directly. Example: cv 0.8 at the halfway point gives 0.4.
				audios [n].Source.volume = cv * Mathf.Lerp(1.0f, 0.0f, time/fadeTime);
				time += Time.deltaTime;
				yield return 0;
			}

			audios [n].Source.Stop ();
			audios [n].Source.volume = cv;
		}

		/// <summary>
		/// Wraps one AudioSource with its file name, loop and next flags, and load mode. Its
		/// two-level volume is masterVolume × Volume. It also keeps one backup slot used by
		/// PlayStor and PlayRestor.
		/// </summary>
		public class audioDatas
		{
			public string name = string.Empty;
			public AudioSource Source;
			public string file = string.Empty;
			public bool next;
			public bool loop;
			public binaryLoad.LoadType mode;

			public float masterVolume = 1.0f;	//	パブリック
			private float m_Volume = 1.0f;

			private bool m_nextBackup;
			private bool m_nextLoop;
			private bool m_loopBackup;
			private string m_fileBackup = string.Empty;
			private binaryLoad.LoadType m_modeBackup;
			private float m_VolumeBackup = 1.0f;

			public audioDatas(GameObject ob, string nm, float ms, AudioMixerGroup agrp) {
				name = nm;
				// Each construction adds a separate AudioSource component to ob.
				Source = ob.AddComponent<AudioSource>();
				Source.outputAudioMixerGroup = agrp;
				Source.playOnAwake = false;
				next = false;
				setVolume(ms);
			}

			/// <summary>
			/// Source.volume is the product of both levels. For example, master 0.8 and Volume 0.5
			/// give 0.4.
			/// </summary>
			public float Volume {
				get { return m_Volume; }
				set {
					m_Volume = value;
					Source.volume = masterVolume * m_Volume;
				}
			}
			public void destroy() {
				if(Source != null) {
					UnityEngine.Object.Destroy(Source);
				}
			}
			public void setVolume(float ms) {
				masterVolume = ms;
				Volume = 1.0f;
			}
			public void Play(string fn, float dl, bool lp, bool nx, binaryLoad.LoadType md) {				
				// Stop runs first, so file, Volume and next are reset before the new values are
				// recorded.
				Stop();

				Debug.Log ("Play("+name+"/"+Source.outputAudioMixerGroup+")= " + fn);

				file = fn;
				mode = md;
				loop = lp;
				// If neither extension loads, the clip is null.
				Source.clip = this.PlayLoader (file, mode);
				Source.loop = loop;
				Volume = 1.0f;
				// PlayDelayed waits dl seconds before sound starts.
				Source.PlayDelayed(dl);
				next = nx;

			}
			
			public void Play(AudioClip fn, float dl, bool lp, bool nx, binaryLoad.LoadType md) {				
				Stop();
				
				Debug.Log ("Play("+name+"/"+nx+")= " + fn);
				
				// file takes the clip's name, which PlayCheck compares against.
				file = fn.name;
				mode = md;
				loop = lp;
				Source.clip = fn;
				Source.loop = loop;
				Volume = 1.0f;
				Source.PlayDelayed(dl);
				next = nx;
				
			}
			
			public void PlayCheck(string fn, float dl, bool lp, bool nx, binaryLoad.LoadType md) {
				if (file != fn) {
					Play (fn, dl, lp, nx, md);
				}
			}
			public void PlayCheck(AudioClip fn, float dl, bool lp, bool nx, binaryLoad.LoadType md) {
				if (file != fn.name) {
					Play (fn, dl, lp, nx, md);
				}
			}

			public void PlayStor() {
				// Saves the current file, flags, mode and volume level in the backup fields.
				m_fileBackup = file;
				m_nextBackup = next;
				m_loopBackup = loop;
				m_modeBackup = mode;
				m_VolumeBackup = m_Volume;
			}

			public void PlayRestor() {
				if (m_fileBackup != string.Empty) {
					// Only a looping backup is resumed, and it restarts from the beginning of the
					// clip.
					if(m_loopBackup) {
						file = m_fileBackup;
						Source.clip = this.PlayLoader (m_fileBackup, m_modeBackup);
						Source.loop = m_loopBackup;
						Volume = m_VolumeBackup;
						Source.Play();
						next = m_nextBackup;
					}
				}
			}

			public void Stop() {
				if (Source.isPlaying) {
					Debug.Log ("Stop("+name + "/"+next+")= " + file);
					Source.Stop ();
				}
				// file, Volume and next are reset even when nothing was playing.
				file = string.Empty;
				Volume = 1.0f;
				next = false;

			}
			public void Reset() {
				// Clearing name means StopSound and StopSystem can no longer find this channel by
				// name.
				name = string.Empty;
				file = string.Empty;
				Volume = 1.0f;
			}

			private AudioClip PlayLoader(string fn, binaryLoad.LoadType md) {

				AudioClip cp = null;
				string vpath = string.Empty;
				
				// The .wav file is tried only when the .ogg load yields null.
				vpath = fn + ".ogg";
				cp = binaryLoad.Load<AudioClip> (vpath, md);
				if (cp == null) {
					vpath = fn + ".wav";
					cp = binaryLoad.Load<AudioClip> (vpath, md);
				}
				
				Debug.Log ("PlayLoader("+cp+")= " + vpath);

				return cp;
			}

		}

	}
}
