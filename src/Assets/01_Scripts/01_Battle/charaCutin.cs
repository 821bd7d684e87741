/*
 * Shows the large skill-boost cut-in image for character No: reset loads its sprite and puts it at
 * local x -1200, then onMove slides it to x 0 in half a second.
 */
using UnityEngine;
namespace BattleSystem{
	//	スキルブースト時の大きなカットイン（No:キャラ番号）
	public class charaCutin : MonoBehaviour
	{
		public int No;
		private Vector3 sPos = new Vector3(-1200, 0, 0);
		private Vector3 ePos = new Vector3(0, 0, 0);

		public void reset()
		{
			// {0:D2} pads No to two digits, so No 3 loads btlCutin/BtlCutin_03.
			GetComponent<UnityEngine.UI.Image>().sprite = binaryLoad.loadPng2Sprite(string.Format("btlCutin/BtlCutin_{0:D2}", No), 0.5f, 0.5f, binaryLoad.LoadType.Auto);
			transform.localPosition = sPos;
		}

		public void onMove()
		{
			iTween.MoveTo(gameObject, iTween.Hash("x", ePos.x, "time", 0.5f, "islocal", true, "easeType", iTween.EaseType.easeOutExpo));
		}
	}
}
