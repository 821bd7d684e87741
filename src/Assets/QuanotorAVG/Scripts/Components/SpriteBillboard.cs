/*
 * Each late update, turns the object to the main camera's rotation, if a main camera exists.
 */
using UnityEngine;

namespace AvgSystem
{
	public class SpriteBillboard : MonoBehaviour
	{
		// カメラの向きに合わせる
		void LateUpdate()
		{
			if (Camera.main != null)
			{
				transform.rotation = Camera.main.transform.rotation;
			}
		}
	}
}
