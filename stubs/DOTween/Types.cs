// Stand-in for DOTween (DG.Tweening): enums, callback and path types the project names. Not DOTween's code; written from this project's calls.
namespace DG.Tweening
{
	public delegate void TweenCallback();

	public enum Ease
	{
		Linear,
		InSine, OutSine, InOutSine,
		InQuad, OutQuad, InOutQuad,
		InCubic, OutCubic, InOutCubic,
		InQuart, OutQuart, InOutQuart,
		InQuint, OutQuint, InOutQuint,
		InExpo, OutExpo, InOutExpo,
		InCirc, OutCirc, InOutCirc,
		InElastic, OutElastic, InOutElastic,
		InBack, OutBack, InOutBack,
		InBounce, OutBounce, InOutBounce,
	}

	public enum LoopType { Restart, Yoyo }

	public enum PathType { Linear }

	public enum PathMode { Full3D }

	public enum RotateMode { Fast }
}

namespace DG.Tweening.Core
{
	// Tweener with typed values (only DOPath returns it here).
	public class TweenerCore<T1, T2, TPlugOptions> : Tweener
	{
		internal TweenerCore() { }
	}
}

namespace DG.Tweening.Plugins.Core.PathCore
{
	public class Path
	{
		internal UnityEngine.Vector3[] wps;
	}
}

namespace DG.Tweening.Plugins.Options
{
	public struct PathOptions
	{
	}
}
