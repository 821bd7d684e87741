// Stand-in for Unity's Standard Assets image effects (UnityStandardAssets.ImageEffects): plain components, no rendering. Not Unity's code; written from this project's calls.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
	/// <summary>
	/// These components hold no settings and render nothing, unlike Unity's image effects.
	/// </summary>
	public class Bloom : MonoBehaviour
	{
	}

	public class Blur : MonoBehaviour
	{
	}

	public class Grayscale : MonoBehaviour
	{
	}

	public class SepiaTone : MonoBehaviour
	{
	}

	public class SunShafts : MonoBehaviour
	{
	}

	public class VignetteAndChromaticAberration : MonoBehaviour
	{
	}
}
