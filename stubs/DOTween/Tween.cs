// Stand-in for DOTween (DG.Tweening): Tween, Tweener and Sequence, driven by time. Not DOTween's code; written from this project's calls.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	public abstract class Tween
	{
		internal const float Eps = 0.0001f;	// absorbs float sums of Time.deltaTime

		internal object target;
		internal float duration;
		internal float delay;
		internal Ease ease = DOTween.defaultEaseType;
		internal int loops = 1;				// -1 = forever
		internal LoopType loopType = LoopType.Restart;
		internal TweenCallback onComplete;

		internal bool isSequenced;	// driven by a Sequence, not by the manager
		internal bool started;		// start values taken
		internal bool completed;
		internal bool killed;
		internal float position;	// time run so far, delay included
		internal float bornTime = Time.time;
		internal bool fresh = true;	// not yet advanced by the manager

		internal Tween() { }

		// length with delay (infinite loops count once)
		internal float FullDuration { get { return delay + duration * (loops < 0 ? 1 : loops); } }

		// puts the tween at the given time (delay included); takes start values when first reached
		internal void Goto(float time, bool silent)
		{
			if (completed || killed) return;
			if (time < delay - Eps) return;
			if (!started) {
				started = true;
				Startup();
			}
			float local = Math.Max(0f, time - delay);
			bool end = loops >= 0 && local >= duration * loops - Eps;
			RenderAt(end ? duration * loops : local, end, silent);
			if (end) {
				completed = true;
				if (!isSequenced) killed = true;
				if (!silent) Call(onComplete);
			}
		}

		// jumps to the end (not for infinite loops)
		internal void Complete(bool withCallbacks)
		{
			if (killed || completed || loops < 0) return;
			Goto(1e9f, !withCallbacks);
		}

		internal void Kill(bool complete)
		{
			if (killed) return;
			if (complete) Complete(true);
			killed = true;
		}

		internal abstract void Startup();
		internal abstract void RenderAt(float local, bool end, bool silent);

		// callbacks are guarded as in DOTween's safe mode: an error is logged, the tweens go on
		internal static void Call(TweenCallback cb)
		{
			if (cb == null) return;
			try {
				cb();
			} catch (Exception e) {
				Debug.LogError(e);
			}
		}

		internal static bool IsDestroyed(object target)
		{
			UnityEngine.Object o = target as UnityEngine.Object;
			return !ReferenceEquals(o, null) && o == null;
		}
	}

	public class Tweener : Tween
	{
		internal Func<Action<float>> setup;	// takes the start value, returns the setter of an eased position
		Action<float> m_apply;

		internal Tweener() { }

		internal override void Startup()
		{
			m_apply = setup();
		}

		internal override void RenderAt(float local, bool end, bool silent)
		{
			float t = 1f;
			if (duration > 0f) {
				int cycle = end ? loops - 1 : (int)(local / duration);
				t = end ? 1f : local / duration - cycle;
				if (loopType == LoopType.Yoyo && cycle % 2 == 1) t = 1f - t;
			}
			m_apply(EaseMath.Evaluate(ease, t));
		}
	}

	public sealed class Sequence : Tween
	{
		class Item
		{
			public float at;
			public Tween tween;
			public TweenCallback callback;
			public bool fired;
		}

		readonly List<Item> m_items = new List<Item>();
		float m_lastStart;

		internal Sequence()
		{
			ease = Ease.Linear;
		}

		internal void Insert(float at, Tween t)
		{
			if (t == null) return;
			t.isSequenced = true;
			if (t.loops < 0) t.loops = 1;	// no endless tweens inside a sequence
			m_items.Add(new Item { at = at, tween = t });
			duration = Math.Max(duration, at + t.FullDuration);
		}

		internal void DoAppend(Tween t)
		{
			m_lastStart = duration;
			Insert(duration, t);
		}

		internal void DoJoin(Tween t)
		{
			Insert(m_lastStart, t);
		}

		internal void DoAppendInterval(float interval)
		{
			duration += interval;
		}

		internal void DoAppendCallback(TweenCallback cb)
		{
			m_items.Add(new Item { at = duration, callback = cb });
		}

		internal override void Startup()
		{
		}

		// sequences play once: loops and ease of the sequence itself are not used by the project
		internal override void RenderAt(float local, bool end, bool silent)
		{
			foreach (Item it in m_items) {
				if (it.tween != null) {
					if (!IsDestroyed(it.tween.target)) it.tween.Goto(local - it.at, silent);
				} else if (!it.fired && local >= it.at - Eps) {
					it.fired = true;
					if (!silent) Call(it.callback);
				}
			}
		}
	}

	public static class DOTween
	{
		public static Ease defaultEaseType = Ease.OutQuad;

		public static Sequence Sequence()
		{
			Sequence s = new Sequence();
			DOTweenManager.Add(s);
			return s;
		}

		// kills the tweens of a target (a GameObject also matches the tweens of its components)
		public static int Kill(object targetOrId, bool complete = false)
		{
			return DOTweenManager.KillTarget(targetOrId, complete);
		}
	}

	// hidden component whose Update runs every live tween
	internal class DOTweenManager : MonoBehaviour
	{
		static DOTweenManager s_instance;
		static readonly List<Tween> s_tweens = new List<Tween>();

		internal static void Add(Tween t)
		{
			if (s_instance == null) {
				// first use, or the world was emptied: old tweens go with it
				s_tweens.Clear();
				GameObject go = new GameObject("[DOTween]");
				DontDestroyOnLoad(go);
				s_instance = go.AddComponent<DOTweenManager>();
			}
			s_tweens.Add(t);
		}

		static bool Matches(Tween t, object target)
		{
			if (t.killed || t.isSequenced || t.target == null || target == null) return false;
			if (ReferenceEquals(t.target, target)) return true;
			GameObject go = target as GameObject;
			Component c = t.target as Component;
			return !ReferenceEquals(go, null) && !ReferenceEquals(c, null) && !Tween.IsDestroyed(c) && c.gameObject == go;
		}

		internal static int KillTarget(object target, bool complete)
		{
			int n = 0;
			foreach (Tween t in s_tweens.ToArray()) {
				if (!Matches(t, target)) continue;
				t.Kill(complete);
				n++;
			}
			return n;
		}

		internal static int CompleteTarget(object target, bool withCallbacks)
		{
			int n = 0;
			foreach (Tween t in s_tweens.ToArray()) {
				if (!Matches(t, target) || t.completed || t.loops < 0) continue;
				t.Complete(withCallbacks);
				n++;
			}
			return n;
		}

		void Update()
		{
			float now = Time.time;
			float dt = Time.deltaTime;
			foreach (Tween t in s_tweens.ToArray()) {
				if (t.killed || t.isSequenced) continue;
				if (t.fresh) {
					// a tween first moves in the frame after the one it was made in
					if (t.bornTime == now) continue;
					t.fresh = false;
				}
				if (Tween.IsDestroyed(t.target)) {
					t.killed = true;
					continue;
				}
				t.position += dt;
				t.Goto(t.position, false);
			}
			s_tweens.RemoveAll(t => t.killed || t.isSequenced);
		}
	}
}
