// Stand-in for the Unity engine (UnityEngine): Component, Behaviour, MonoBehaviour and the component attributes. Not Unity's code; written from this project's calls.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject m_go;

		public GameObject gameObject { get { return m_go; } }

		public Transform transform { get { return m_go != null ? m_go.m_transform : null; } }

		public T GetComponent<T>()
		{
			return m_go.GetComponent<T>();
		}

		public T[] GetComponentsInChildren<T>()
		{
			return m_go.GetComponentsInChildren<T>();
		}
	}

	public class Behaviour : Component
	{
		internal bool m_enabled = true;

		public bool enabled
		{
			get { return m_enabled; }
			set
			{
				if (m_enabled == value) return;
				m_enabled = value;
				if (this is MonoBehaviour mb) Engine.Sync(mb);
			}
		}

		/// <summary>
		/// Internal in this stub, though Unity's isActiveAndEnabled is public.
		/// </summary>
		internal bool isActiveAndEnabled
		{
			get { return m_enabled && !m_destroyed && m_go != null && m_go.IsLive; }
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool m_awoken;		// Awake called
		internal bool m_onEnabled;	// OnEnable delivered and not yet OnDisable
		internal bool m_started;	// Start called
		internal readonly List<Coroutine> m_coroutines = new List<Coroutine>();

		public static void print(object message)
		{
			Debug.Log(message);
		}

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Scheduler.Start(this, routine, null);
		}

		public Coroutine StartCoroutine(string methodName)
		{
			IEnumerator routine = Magic.CallCoroutineMethod(this, methodName);
			return routine == null ? null : Scheduler.Start(this, routine, methodName);
		}

		public void StopCoroutine(IEnumerator routine)
		{
			foreach (Coroutine c in m_coroutines.ToArray())
				if (ReferenceEquals(c.m_root, routine)) Scheduler.Stop(c);
		}

		public void StopCoroutine(string methodName)
		{
			foreach (Coroutine c in m_coroutines.ToArray())
				if (c.m_method == methodName) Scheduler.Stop(c);
		}

		public void StopCoroutine(Coroutine routine)
		{
			if (routine != null && routine.m_owner == this) Scheduler.Stop(routine);
		}
	}

	public sealed class SerializeField : Attribute
	{
	}

	public sealed class HideInInspector : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public sealed class RequireComponent : Attribute
	{
		internal Type m_type;

		public RequireComponent(Type requiredComponent)
		{
			m_type = requiredComponent;
		}
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName)
		{
		}
	}
}
