// Stand-in for the Unity engine (UnityEngine): coroutines and their yield instructions. Not Unity's code; written from this project's calls.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Coroutine
	{
		internal MonoBehaviour m_owner;
		internal IEnumerator m_root;
		internal string m_method;
		internal readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
		internal bool m_done;
		internal bool m_running;

		// what it waits for
		internal int m_yieldFrame;		// frame in which it last yielded
		internal double m_until = -1;	// WaitForSeconds: game time
		internal int m_endOfFrame = -1;	// WaitForEndOfFrame: frame whose end it waits for
		internal Coroutine m_waitFor;	// another coroutine

		internal Coroutine()
		{
		}
	}

	public sealed class WaitForSeconds
	{
		internal float m_seconds;

		public WaitForSeconds(float seconds)
		{
			m_seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame
	{
	}

	internal static class Scheduler
	{
		static readonly List<Coroutine> s_all = new List<Coroutine>();
		static bool s_endOfFramePhase;

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string method)
		{
			if (routine == null) throw new NullReferenceException("StartCoroutine: routine is null");
			if (Object.IsNull(owner) || !owner.m_go.IsLive)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + (owner != null ? owner.name : "") + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine();
			c.m_owner = owner;
			c.m_root = routine;
			c.m_method = method;
			c.m_stack.Push(routine);
			owner.m_coroutines.Add(c);
			s_all.Add(c);
			Advance(c);
			return c;
		}

		internal static void Stop(Coroutine c)
		{
			if (c.m_done) return;
			c.m_done = true;
			c.m_stack.Clear();
			s_all.Remove(c);
			if (c.m_owner != null) c.m_owner.m_coroutines.Remove(c);
		}

		internal static void StopAll(MonoBehaviour mb)
		{
			if (mb.m_coroutines.Count == 0) return;
			foreach (Coroutine c in mb.m_coroutines.ToArray()) Stop(c);
		}

		internal static void Clear()
		{
			foreach (Coroutine c in s_all) c.m_done = true;
			s_all.Clear();
		}

		// runs the coroutine until its next yield
		static void Advance(Coroutine c)
		{
			c.m_until = -1;
			c.m_endOfFrame = -1;
			c.m_waitFor = null;
			c.m_running = true;
			try
			{
				while (!c.m_done)
				{
					IEnumerator top = c.m_stack.Peek();
					bool more;
					try
					{
						more = top.MoveNext();
					}
					catch (Exception e)
					{
						Debug.LogException(e);
						Stop(c);
						return;
					}
					if (c.m_done) return;
					if (!more)
					{
						c.m_stack.Pop();
						if (c.m_stack.Count == 0)
						{
							Stop(c);
							return;
						}
						continue;
					}
					object y = top.Current;
					// outside a frame step the next step is already the next frame
					c.m_yieldFrame = Engine.s_inFrame ? Engine.s_frame : Engine.s_frame - 1;
					if (y is IEnumerator nested)
					{
						c.m_stack.Push(nested);
						continue;
					}
					if (y is Coroutine other)
					{
						if (other.m_done || other == c) continue;
						c.m_waitFor = other;
					}
					else if (y is WaitForSeconds w)
						c.m_until = Engine.Now + w.m_seconds;
					else if (y is WaitForEndOfFrame)
						c.m_endOfFrame = s_endOfFramePhase ? Engine.s_frame + 1 : Engine.s_frame;
					// Any other value, including null or an AsyncOperation, resumes the next frame
					// here. Unity waits for an AsyncOperation to finish.
					return;
				}
			}
			finally
			{
				c.m_running = false;
			}
		}

		// after Update: coroutines waiting for the next frame, for time or for another coroutine
		internal static void RunFrame()
		{
			foreach (Coroutine c in s_all.ToArray())
			{
				if (c.m_done || c.m_running || c.m_endOfFrame >= 0) continue;
				if (c.m_waitFor != null)
				{
					if (!c.m_waitFor.m_done) continue;
				}
				else
				{
					if (c.m_yieldFrame >= Engine.s_frame) continue;
					if (c.m_until >= 0 && Engine.Now + 1e-6 < c.m_until) continue;
				}
				Advance(c);
			}
			// a coroutine waiting for one that ended in this pass goes on in the same frame
			bool again = true;
			while (again)
			{
				again = false;
				foreach (Coroutine c in s_all.ToArray())
				{
					if (c.m_done || c.m_running || c.m_waitFor == null || !c.m_waitFor.m_done) continue;
					Advance(c);
					again = true;
				}
			}
		}

		internal static void RunEndOfFrame()
		{
			s_endOfFramePhase = true;
			try
			{
				foreach (Coroutine c in s_all.ToArray())
					if (!c.m_done && !c.m_running && c.m_endOfFrame >= 0 && c.m_endOfFrame <= Engine.s_frame) Advance(c);
			}
			finally
			{
				s_endOfFramePhase = false;
			}
		}
	}
}
