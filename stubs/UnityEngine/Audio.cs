// Stand-in for the Unity engine (UnityEngine, UnityEngine.Audio): AudioClip, AudioSource, AudioMixer, AudioMixerGroup. They keep their values; no sound is made. Not Unity's code; written from this project's calls.
using System;
using System.Collections.Generic;
using UnityEngine.Audio;

namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		internal AudioClip()
		{
		}
	}

	// isPlaying is true from Play/PlayDelayed until Stop
	public sealed class AudioSource : Behaviour
	{
		[NonSerialized] bool m_playing;

		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public bool loop { get; set; }
		public bool playOnAwake { get; set; } = true;
		public float time { get; set; }
		public AudioMixerGroup outputAudioMixerGroup { get; set; }

		public bool isPlaying { get { return m_playing; } }

		public void Play()
		{
			time = 0f;
			m_playing = true;
		}

		public void PlayDelayed(float delay)
		{
			Play();
		}

		public void Stop()
		{
			m_playing = false;
			time = 0f;
		}
	}
}

namespace UnityEngine.Audio
{
	public class AudioMixer : Object
	{
		readonly Dictionary<string, float> m_floats = new Dictionary<string, float>();
		readonly Dictionary<string, AudioMixerGroup> m_groups = new Dictionary<string, AudioMixerGroup>();

		internal AudioMixer()
		{
		}

		public bool SetFloat(string name, float value)
		{
			m_floats[name] = value;
			return true;
		}

		public bool GetFloat(string name, out float value)
		{
			return m_floats.TryGetValue(name, out value);
		}

		// the group named after the path's last part, then its sub-groups <name>01 .. <name>20
		public AudioMixerGroup[] FindMatchingGroups(string subPath)
		{
			string last = subPath ?? "";
			int cut = last.LastIndexOf('/');
			if (cut >= 0) last = last.Substring(cut + 1);
			AudioMixerGroup[] groups = new AudioMixerGroup[21];
			for (int i = 0; i < groups.Length; i++) groups[i] = Group(i == 0 ? last : last + i.ToString("00"));
			return groups;
		}

		AudioMixerGroup Group(string name)
		{
			AudioMixerGroup g;
			if (!m_groups.TryGetValue(name, out g))
			{
				g = new AudioMixerGroup { name = name };
				m_groups[name] = g;
			}
			return g;
		}
	}

	public class AudioMixerGroup : Object
	{
		internal AudioMixerGroup()
		{
		}
	}
}
