/*
 * Button helper that, when MouseUpReset is set, clears the Image's overrideSprite on up to two
 * later frames after a mouse release.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;
using System;

namespace CoreSystem {
	[RequireComponent(typeof(Button))]
	[AddComponentMenu("Core/coreButtonBase")]
	public class coreButtonBase : UIBehaviour {
		public Boolean MouseUpReset;
		Image m_tar;
		Button m_btm;
		private int clearTar=0;
		void Start(){
			m_tar =this.GetComponent<Image> ();
			m_btm = this.GetComponent<Button> ();
		}
		void Update(){
			if (MouseUpReset && clearTar > 0 && m_tar.overrideSprite != null) {
				m_tar.overrideSprite = null;
				clearTar--;
			}
		}
		void OnMouseUp()
		{
			if (MouseUpReset) {
				// Update needs Start to have cached the Image. Each frame that finds an
				// overrideSprite clears it and counts down.
				clearTar = 2;
			}
		}
		public void OnClear()
		{
			m_tar.overrideSprite = null;
		}
	}
}
