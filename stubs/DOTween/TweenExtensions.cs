// Stand-in for DOTween (DG.Tweening): settings and control extensions on tweens and sequences. Not DOTween's code; written from this project's calls.
namespace DG.Tweening
{
	public static class TweenSettingsExtensions
	{
		public static Sequence Append(this Sequence s, Tween t)
		{
			s.DoAppend(t);
			return s;
		}

		public static Sequence Join(this Sequence s, Tween t)
		{
			s.DoJoin(t);
			return s;
		}

		public static Sequence AppendInterval(this Sequence s, float interval)
		{
			s.DoAppendInterval(interval);
			return s;
		}

		public static Sequence AppendCallback(this Sequence s, TweenCallback callback)
		{
			s.DoAppendCallback(callback);
			return s;
		}

		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
		{
			t.onComplete = action;
			return t;
		}

		public static T SetDelay<T>(this T t, float delay) where T : Tween
		{
			t.delay = delay;
			return t;
		}

		public static T SetEase<T>(this T t, Ease ease) where T : Tween
		{
			if (!(t is Sequence)) t.ease = ease;
			return t;
		}

		public static T SetLoops<T>(this T t, int loops) where T : Tween
		{
			return SetLoops(t, loops, t.loopType);
		}

		// -1 = forever, 0 counts as 1 (sequences always play once here)
		public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
		{
			if (t is Sequence || t.isSequenced) return t;
			t.loops = loops < 0 ? -1 : System.Math.Max(1, loops);
			t.loopType = loopType;
			return t;
		}
	}

	public static class TweenExtensions
	{
		// tweens play as soon as they are made; Play only says so
		public static T Play<T>(this T t) where T : Tween
		{
			return t;
		}

		public static void Kill(this Tween t, bool complete = false)
		{
			t.Kill(complete);
		}
	}
}
