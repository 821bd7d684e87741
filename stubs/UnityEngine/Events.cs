// Stand-in for the Unity engine (UnityEngine.Events): UnityAction delegates and UnityEvents that really call their listeners. Not Unity's code; written from this project's calls.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

	[Serializable]
	public abstract class UnityEventBase
	{
		/// <summary>
		/// Runtime listeners only; Unity's persistent listeners set in the Inspector do not exist
		/// here.
		/// </summary>
		internal readonly List<Delegate> m_listeners = new List<Delegate>();

		public void RemoveAllListeners()
		{
			m_listeners.Clear();
		}

		internal void Add(Delegate d)
		{
			if (d != null) m_listeners.Add(d);
		}
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call)
		{
			Add(call);
		}

		public void Invoke()
		{
			foreach (Delegate d in m_listeners.ToArray()) ((UnityAction)d)();
		}
	}

	[Serializable]
	public class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call)
		{
			Add(call);
		}

		public void Invoke(T0 arg0)
		{
			foreach (Delegate d in m_listeners.ToArray()) ((UnityAction<T0>)d)(arg0);
		}
	}

	[Serializable]
	public class UnityEvent<T0, T1> : UnityEventBase
	{
		public void AddListener(UnityAction<T0, T1> call)
		{
			Add(call);
		}

		public void Invoke(T0 arg0, T1 arg1)
		{
			foreach (Delegate d in m_listeners.ToArray()) ((UnityAction<T0, T1>)d)(arg0, arg1);
		}
	}
}
