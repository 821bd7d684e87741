/*
 * Drives the main camera: it places the camera from saved image data, picks a follow target,
 * switches image effects on or off, and captures the current pose back into data. Every effect and
 * helper is fetched with GetComponent on each access, so those components must sit on the same
 * GameObject as this handler.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;

namespace AvgSystem
{
	public class AvgMainCameraHandler : MonoBehaviour
	{
		public Blur fxBlur { get { return GetComponent<Blur>(); } }
		public Grayscale fxGrayscale { get { return GetComponent<Grayscale>(); } }
		public SepiaTone fxSepiaTone { get { return GetComponent<SepiaTone>(); } }
		public Bloom fxBloom { get { return GetComponent<Bloom>(); } }
		public SunShafts fxSunShafts { get { return GetComponent<SunShafts>(); } }
		public VignetteAndChromaticAberration fxVignetteAndChromaticAberration { get { return GetComponent<VignetteAndChromaticAberration>(); } }
		public FollowCamera followCamera { get { return GetComponent<FollowCamera>(); } }
		public AvgMoveHandler moveControl { get { return GetComponent<AvgMoveHandler>(); } }

		// Use this for initialization
		void Start() { }

		// Update is called once per frame
		void Update() { }

		/// <summary>
		/// Returns to the parent's origin at unit scale with no rotation and turns off all six
		/// effects.
		/// </summary>
		public void SetClear()
		{
			transform.localPosition = Vector3.zero;
			transform.localScale = Vector3.one;
			transform.localEulerAngles = Vector3.zero;

			fxBlur.enabled = false;
			fxGrayscale.enabled = false;
			fxSepiaTone.enabled = false;
			fxBloom.enabled = false;
			fxSunShafts.enabled = false;
			fxVignetteAndChromaticAberration.enabled = false;
		}

		public void SetCamera(avgViewImageData gimage, int targ)
		{
			Debug.Log("SetCamera= " + this);
			// Applies the data's transform as given, without swapping in a move entry's starting
			// pose.
			moveControl.updateCam2TransformEdit(gimage);
			followCamera.setTarget(targ);
		}

		public void SetCameraEfx(avgViewEffectsData gimage)
		{
			// Null switches all six effects off; data sets only blur, grayscale, sepia and bloom,
			// leaving sun shafts and vignette as they were.
			if (gimage == null)
			{
				fxBlur.enabled = false;
				fxGrayscale.enabled = false;
				fxSepiaTone.enabled = false;
				fxBloom.enabled = false;
				fxSunShafts.enabled = false;
				fxVignetteAndChromaticAberration.enabled = false;
			}
			else
			{
				fxBlur.enabled = gimage.cam_efx_blur;
				fxGrayscale.enabled = gimage.cam_efx_gray;
				fxSepiaTone.enabled = gimage.cam_efx_sepia;
				fxBloom.enabled = gimage.cam_efx_glow;
			}
		}

		public void SetFollowCamera(int targ)
		{
			followCamera.setTarget(targ);
		}

		public avgViewImageData GetCamera()
		{
			avgViewImageData d = new avgViewImageData();
			// Only the transform is filled in.
			d.transform = new TransformSerializer(transform);
			return d;
		}
	}
}
