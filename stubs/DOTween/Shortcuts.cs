// Stand-in for DOTween (DG.Tweening): the shortcut tweens (DOMove, DOScale, DOFade, ...) the project calls. Not DOTween's code; written from this project's calls.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Core.PathCore;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
	// builds tweens from a start-value taker; shared by the shortcut classes
	internal static class TweenMaker
	{
		internal static T Make<T>(T t, object target, float duration, Func<Action<float>> setup) where T : Tweener
		{
			t.target = target;
			t.duration = duration;
			t.setup = setup;
			DOTweenManager.Add(t);
			return t;
		}

		internal static float Lerp(float a, float b, float k)
		{
			return a + (b - a) * k;
		}

		internal static Vector3 Lerp(Vector3 a, Vector3 b, float k, bool snap)
		{
			Vector3 v = new Vector3(Lerp(a.x, b.x, k), Lerp(a.y, b.y, k), Lerp(a.z, b.z, k));
			return snap ? new Vector3((float)Math.Round(v.x), (float)Math.Round(v.y), (float)Math.Round(v.z)) : v;
		}

		internal static Vector2 Lerp(Vector2 a, Vector2 b, float k, bool snap)
		{
			Vector2 v = new Vector2(Lerp(a.x, b.x, k), Lerp(a.y, b.y, k));
			return snap ? new Vector2((float)Math.Round(v.x), (float)Math.Round(v.y)) : v;
		}

		internal static Color Lerp(Color a, Color b, float k)
		{
			return new Color(Lerp(a.r, b.r, k), Lerp(a.g, b.g, k), Lerp(a.b, b.b, k), Lerp(a.a, b.a, k));
		}

		internal static Tweener Vector(object target, Func<Vector3> get, Action<Vector3> set, Vector3 end, float duration, bool snap)
		{
			return Make(new Tweener(), target, duration, () => {
				Vector3 start = get();
				return k => set(Lerp(start, end, k, snap));
			});
		}

		internal static Tweener Vector2(object target, Func<Vector2> get, Action<Vector2> set, Vector2 end, float duration, bool snap)
		{
			return Make(new Tweener(), target, duration, () => {
				Vector2 start = get();
				return k => set(Lerp(start, end, k, snap));
			});
		}

		internal static Tweener Float(object target, Func<float> get, Action<float> set, float end, float duration)
		{
			return Make(new Tweener(), target, duration, () => {
				float start = get();
				return k => set(Lerp(start, end, k));
			});
		}

		// start value plus an offset that is zero at both ends (punch, shake)
		internal static Tweener Offset(object target, Func<Vector3> get, Action<Vector3> set, float duration, bool snap, Func<float, Vector3> offset)
		{
			return Make(new Tweener(), target, duration, () => {
				Vector3 start = get();
				return k => {
					Vector3 o = offset(k);
					Vector3 v = new Vector3(start.x + o.x, start.y + o.y, start.z + o.z);
					set(snap ? new Vector3((float)Math.Round(v.x), (float)Math.Round(v.y), (float)Math.Round(v.z)) : v);
				};
			});
		}

		// swings toward the punch and back, dying out; elasticity scales the back swings
		internal static Func<float, Vector3> Punch(Vector3 punch, int vibrato, float elasticity)
		{
			return k => {
				float w = (float)Math.Sin(k * (float)Math.PI * Math.Max(1, vibrato)) * (1f - k);
				if (w < 0f) w *= elasticity;
				return new Vector3(punch.x * w, punch.y * w, punch.z * w);
			};
		}

		// a fixed (not random) jitter on each axis, dying out
		internal static Func<float, Vector3> Shake(Vector3 strength, int vibrato)
		{
			return k => {
				float f = 2f * (float)Math.PI * Math.Max(1, vibrato) * k;
				float d = 1f - k;
				return new Vector3(strength.x * d * (float)Math.Sin(f), strength.y * d * (float)Math.Sin(f * 1.3f), strength.z * d * (float)Math.Sin(f * 0.7f));
			};
		}

		internal static float DeltaAngle(float from, float to)
		{
			float d = (to - from) % 360f;
			if (d > 180f) d -= 360f;
			if (d < -180f) d += 360f;
			return d;
		}
	}

	public static class ShortcutExtensions
	{
		public static Tweener DOFade(this AudioSource target, float endValue, float duration)
		{
			return TweenMaker.Float(target, () => target.volume, v => target.volume = v, endValue, duration);
		}

		public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
		{
			return TweenMaker.Vector(target, () => target.localPosition, v => target.localPosition = v, endValue, duration, snapping);
		}

		// moves (world position) along the points from where the transform stands, at even speed
		public static TweenerCore<Vector3, Path, PathOptions> DOPath(this Transform target, Vector3[] path, float duration,
			PathType type = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null)
		{
			// pathType, pathMode, resolution and gizmoColor are ignored here, so every path is
			// straight segments between points, whereas DOTween curves a CatmullRom path.
			Path p = new Path { wps = (Vector3[])path.Clone() };
			return TweenMaker.Make(new TweenerCore<Vector3, Path, PathOptions>(), target, duration, () => {
				List<Vector3> pts = new List<Vector3> { target.position };
				pts.AddRange(p.wps);
				float[] dist = new float[pts.Count];
				for (int i = 1; i < pts.Count; i++) {
					Vector3 a = pts[i - 1], b = pts[i];
					float dx = b.x - a.x, dy = b.y - a.y, dz = b.z - a.z;
					dist[i] = dist[i - 1] + (float)Math.Sqrt(dx * dx + dy * dy + dz * dz);
				}
				return k => {
					float total = dist[dist.Length - 1];
					if (pts.Count == 1 || total <= 0f) {
						target.position = pts[pts.Count - 1];
						return;
					}
					float d = Math.Clamp(k, 0f, 1f) * total;
					int i = 1;
					while (i < pts.Count - 1 && dist[i] < d) i++;
					float seg = dist[i] - dist[i - 1];
					float f = seg > 0f ? (d - dist[i - 1]) / seg : 1f;
					target.position = TweenMaker.Lerp(pts[i - 1], pts[i], f, false);
				};
			});
		}

		public static Tweener DOPunchPosition(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f, bool snapping = false)
		{
			return TweenMaker.Offset(target, () => target.localPosition, v => target.localPosition = v, duration, snapping, TweenMaker.Punch(punch, vibrato, elasticity));
		}

		public static Tweener DOPunchRotation(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
		{
			return TweenMaker.Offset(target, () => target.localEulerAngles, v => target.localEulerAngles = v, duration, false, TweenMaker.Punch(punch, vibrato, elasticity));
		}

		public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
		{
			return TweenMaker.Offset(target, () => target.localScale, v => target.localScale = v, duration, false, TweenMaker.Punch(punch, vibrato, elasticity));
		}

		// randomness is not used: the shake is the same every run
		public static Tweener DOShakePosition(this Transform target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90f, bool snapping = false)
		{
			return TweenMaker.Offset(target, () => target.localPosition, v => target.localPosition = v, duration, snapping, TweenMaker.Shake(strength, vibrato));
		}

		/// <summary>
		/// randomness is ignored here too, so every rotation shake repeats exactly, while DOTween
		/// picks random shake directions.
		/// </summary>
		public static Tweener DOShakeRotation(this Transform target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90f)
		{
			return TweenMaker.Offset(target, () => target.localEulerAngles, v => target.localEulerAngles = v, duration, false, TweenMaker.Shake(strength, vibrato));
		}

		public static Tweener DOShakeScale(this Transform target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90f)
		{
			return TweenMaker.Offset(target, () => target.localScale, v => target.localScale = v, duration, false, TweenMaker.Shake(strength, vibrato));
		}

		// world euler angles, each axis the short way round
		public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
		{
			// mode is ignored, so FastBeyond360 and the axis-add modes act like Fast here, unlike
			// DOTween, where FastBeyond360 can turn past a full circle.
			return TweenMaker.Make(new Tweener(), target, duration, () => {
				Vector3 s = target.eulerAngles;
				Vector3 d = new Vector3(TweenMaker.DeltaAngle(s.x, endValue.x), TweenMaker.DeltaAngle(s.y, endValue.y), TweenMaker.DeltaAngle(s.z, endValue.z));
				return k => target.eulerAngles = new Vector3(s.x + d.x * k, s.y + d.y * k, s.z + d.z * k);
			});
		}

		public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
		{
			return TweenMaker.Vector(target, () => target.localScale, v => target.localScale = v, endValue, duration, false);
		}

		public static Tweener DOScale(this Transform target, float endValue, float duration)
		{
			return DOScale(target, new Vector3(endValue, endValue, endValue), duration);
		}

		// one axis only; the other axes keep whatever they are at
		public static Tweener DOScaleX(this Transform target, float endValue, float duration)
		{
			return TweenMaker.Float(target, () => target.localScale.x, v => {
				Vector3 s = target.localScale;
				target.localScale = new Vector3(v, s.y, s.z);
			}, endValue, duration);
		}

		public static Tweener DOScaleY(this Transform target, float endValue, float duration)
		{
			return TweenMaker.Float(target, () => target.localScale.y, v => {
				Vector3 s = target.localScale;
				target.localScale = new Vector3(s.x, v, s.z);
			}, endValue, duration);
		}

		public static int DOKill(this Component target, bool complete = false)
		{
			return DOTweenManager.KillTarget(target, complete);
		}

		public static int DOComplete(this Component target, bool withCallbacks = false)
		{
			return DOTweenManager.CompleteTarget(target, withCallbacks);
		}
	}

	public static class ShortcutExtensions43
	{
		public static Tweener DOColor(this SpriteRenderer target, Color endValue, float duration)
		{
			return TweenMaker.Make(new Tweener(), target, duration, () => {
				Color s = target.color;
				return k => target.color = TweenMaker.Lerp(s, endValue, k);
			});
		}
	}

	public static class ShortcutExtensions46
	{
		public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
		{
			return TweenMaker.Vector2(target, () => target.anchoredPosition, v => target.anchoredPosition = v, endValue, duration, snapping);
		}

		public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
		{
			return TweenMaker.Vector2(target, () => target.sizeDelta, v => target.sizeDelta = v, endValue, duration, snapping);
		}

		public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
		{
			return TweenMaker.Float(target, () => target.alpha, v => target.alpha = v, endValue, duration);
		}

		// alpha only; red, green and blue stay as they are
		public static Tweener DOFade(this Image target, float endValue, float duration)
		{
			return TweenMaker.Float(target, () => target.color.a, v => {
				Color c = target.color;
				target.color = new Color(c.r, c.g, c.b, v);
			}, endValue, duration);
		}
	}
}
