// Stand-in for DOTween (DG.Tweening): the ease curves (the usual Penner formulas). Not DOTween's code; written from this project's calls.
using System;

namespace DG.Tweening
{
	internal static class EaseMath
	{
		/// <summary>
		/// The overshoot of the Back eases is fixed here at 1.70158, DOTween's default; DOTween
		/// also lets SetEase give each tween its own overshoot.
		/// </summary>
		const double Back = 1.70158;

		// t in [0,1] -> eased position (0 at 0, 1 at 1; Back/Elastic overshoot in between)
		internal static float Evaluate(Ease ease, float time)
		{
			double t = time;
			switch (ease) {
			case Ease.Linear: return time;
			case Ease.InSine: return (float)(1 - Math.Cos(t * Math.PI / 2));
			case Ease.OutSine: return (float)Math.Sin(t * Math.PI / 2);
			case Ease.InOutSine: return (float)(-(Math.Cos(Math.PI * t) - 1) / 2);
			case Ease.InQuad: return (float)(t * t);
			case Ease.OutQuad: return (float)(1 - (1 - t) * (1 - t));
			case Ease.InOutQuad: return (float)(t < 0.5 ? 2 * t * t : 1 - Math.Pow(-2 * t + 2, 2) / 2);
			case Ease.InCubic: return (float)(t * t * t);
			case Ease.OutCubic: return (float)(1 - Math.Pow(1 - t, 3));
			case Ease.InOutCubic: return (float)(t < 0.5 ? 4 * t * t * t : 1 - Math.Pow(-2 * t + 2, 3) / 2);
			case Ease.InQuart: return (float)Math.Pow(t, 4);
			case Ease.OutQuart: return (float)(1 - Math.Pow(1 - t, 4));
			case Ease.InOutQuart: return (float)(t < 0.5 ? 8 * Math.Pow(t, 4) : 1 - Math.Pow(-2 * t + 2, 4) / 2);
			case Ease.InQuint: return (float)Math.Pow(t, 5);
			case Ease.OutQuint: return (float)(1 - Math.Pow(1 - t, 5));
			case Ease.InOutQuint: return (float)(t < 0.5 ? 16 * Math.Pow(t, 5) : 1 - Math.Pow(-2 * t + 2, 5) / 2);
			case Ease.InExpo: return t <= 0 ? 0f : (float)Math.Pow(2, 10 * t - 10);
			case Ease.OutExpo: return t >= 1 ? 1f : (float)(1 - Math.Pow(2, -10 * t));
			case Ease.InOutExpo:
				if (t <= 0) return 0f;
				if (t >= 1) return 1f;
				return (float)(t < 0.5 ? Math.Pow(2, 20 * t - 10) / 2 : (2 - Math.Pow(2, -20 * t + 10)) / 2);
			case Ease.InCirc: return (float)(1 - Math.Sqrt(Math.Max(0, 1 - t * t)));
			case Ease.OutCirc: return (float)Math.Sqrt(Math.Max(0, 1 - (t - 1) * (t - 1)));
			case Ease.InOutCirc:
				return (float)(t < 0.5
					? (1 - Math.Sqrt(Math.Max(0, 1 - 4 * t * t))) / 2
					: (Math.Sqrt(Math.Max(0, 1 - Math.Pow(-2 * t + 2, 2))) + 1) / 2);
			case Ease.InElastic:
				if (t <= 0 || t >= 1) return (float)Math.Round(t);
				return (float)(-Math.Pow(2, 10 * t - 10) * Math.Sin((t * 10 - 10.75) * (2 * Math.PI / 3)));
			case Ease.OutElastic:
				if (t <= 0 || t >= 1) return (float)Math.Round(t);
				return (float)(Math.Pow(2, -10 * t) * Math.Sin((t * 10 - 0.75) * (2 * Math.PI / 3)) + 1);
			case Ease.InOutElastic: {
				if (t <= 0 || t >= 1) return (float)Math.Round(t);
				double c = 2 * Math.PI / 4.5;
				return (float)(t < 0.5
					? -(Math.Pow(2, 20 * t - 10) * Math.Sin((20 * t - 11.125) * c)) / 2
					: Math.Pow(2, -20 * t + 10) * Math.Sin((20 * t - 11.125) * c) / 2 + 1);
			}
			case Ease.InBack: return (float)((Back + 1) * t * t * t - Back * t * t);
			case Ease.OutBack: return (float)(1 + (Back + 1) * Math.Pow(t - 1, 3) + Back * Math.Pow(t - 1, 2));
			case Ease.InOutBack: {
				double c = Back * 1.525;
				return (float)(t < 0.5
					? Math.Pow(2 * t, 2) * ((c + 1) * 2 * t - c) / 2
					: (Math.Pow(2 * t - 2, 2) * ((c + 1) * (t * 2 - 2) + c) + 2) / 2);
			}
			case Ease.InBounce: return 1f - BounceOut(1 - t);
			case Ease.OutBounce: return BounceOut(t);
			case Ease.InOutBounce:
				return t < 0.5 ? (1 - BounceOut(1 - 2 * t)) / 2 : (1 + BounceOut(2 * t - 1)) / 2;
			}
			return time;
		}

		static float BounceOut(double t)
		{
			const double n = 7.5625, d = 2.75;
			if (t < 1 / d) return (float)(n * t * t);
			if (t < 2 / d) { t -= 1.5 / d; return (float)(n * t * t + 0.75); }
			if (t < 2.5 / d) { t -= 2.25 / d; return (float)(n * t * t + 0.9375); }
			t -= 2.625 / d;
			return (float)(n * t * t + 0.984375);
		}
	}
}
