// Stand-in for the Unity engine (UnityEngine): Animation, AnimationState, AnimationClip, Animator. They keep their state; nothing moves. Not Unity's code; written from this project's calls.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class AnimationClip : Object
	{
		internal AnimationClip()
		{
		}

		public float length { get; internal set; }
	}

	public sealed class AnimationState
	{
		internal AnimationState(string name)
		{
			clip = new AnimationClip { name = name };
		}

		public AnimationClip clip { get; }
	}

	// isPlaying is true from Play until Stop
	public sealed class Animation : Behaviour
	{
		readonly Dictionary<string, AnimationState> m_states = new Dictionary<string, AnimationState>();
		[NonSerialized] bool m_playing;

		public bool isPlaying { get { return m_playing; } }

		public AnimationState this[string name]
		{
			get
			{
				AnimationState s;
				if (!m_states.TryGetValue(name, out s))
				{
					s = new AnimationState(name);
					m_states[name] = s;
				}
				return s;
			}
		}

		public bool Play(string animation)
		{
			m_playing = true;
			return true;
		}

		public void Stop()
		{
			m_playing = false;
		}
	}

	public sealed class Animator : Behaviour
	{
		internal string m_state;
		internal int m_layer;
		internal float m_normalizedTime;

		public void Play(string stateName, int layer, float normalizedTime)
		{
			m_state = stateName;
			m_layer = layer;
			m_normalizedTime = normalizedTime;
		}
	}
}
