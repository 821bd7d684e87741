/*
 * Animates one panel into and out of view by overriding the easing hooks of PanelEasingBase.
 * hidePos puts the panel in a start pose that is offset from the pose stored in m_target2. movePos
 * is then given a rate and eases the panel back to that stored pose for Show, or away from it for
 * Hide. showPos puts the stored pose back through the wrapper's Set methods. The field mode picks
 * the effect: a slide in one of four directions, one of two zooms, or a half turn about one axis.
 */
using UnityEngine;

public class PanelEasingScene : PanelEasingBase {

	public PanelEasingScene() : base() {
	}

	protected override void Awake() {
		if(m_eventSystem == null) {
			m_eventSystem = UnityEngine.EventSystems.EventSystem.current;
		}
		if(targetObject2 != null) {
			// m_target2 stays null when targetObject2 is unset, and showPos, hidePos and movePos
			// all dereference it, so targetObject2 must be assigned before Awake runs.
			m_target2 = new TagetDataObj (targetObject2);
		}
	}

	protected override void showPos() {
		m_target2.SetPosition();
		m_target2.SetScale();
		m_target2.SetRotation();
	}
	
	protected override void hidePos() {
		// Scale is reset first, so only the two zoom modes leave a non-unit scale. The rotation
		// modes change angles through tartget.transform and leave position and scale as they are.
		m_target2.transform.localScale = new Vector3(1.0f,1.0f,1.0f);
		switch (mode) {
		case EasingMoveSide.Up:
			m_target2.transform.localPosition = new Vector3(m_target2.position.x,m_target2.position.y + 10.0f,m_target2.position.z);
			break;
		case EasingMoveSide.Right:
			m_target2.transform.localPosition = new Vector3(m_target2.position.x + 10.0f,m_target2.position.y,m_target2.position.z);
			break;
		case EasingMoveSide.Down:
			m_target2.transform.localPosition = new Vector3(m_target2.position.x,m_target2.position.y - 10.0f,m_target2.position.z);
			break;
		case EasingMoveSide.Left:
			m_target2.transform.localPosition = new Vector3(m_target2.position.x - 10.0f,m_target2.position.y,m_target2.position.z);
			break;
		case EasingMoveSide.ZoomIn:
			// Both zoom modes park the panel 720 units above its stored position, and ZoomIn2 also
			// flattens its height to zero.
			m_target2.transform.localPosition = new Vector3(m_target2.position.x,m_target2.position.y + 720.0f,m_target2.position.z);
			m_target2.transform.localScale = new Vector3(0.5f,0.5f,1.0f);
			break;
		case EasingMoveSide.ZoomIn2:
			m_target2.transform.localPosition = new Vector3(m_target2.position.x,m_target2.position.y + 720.0f,m_target2.position.z);
			m_target2.transform.localScale = new Vector3(1.0f,0.0f,1.0f);
			break;
		case EasingMoveSide.XRotation180:
			m_target2.tartget.transform.localEulerAngles = new Vector3(m_target2.rotation.x + 180.0f,m_target2.rotation.y,m_target2.rotation.z);
			break;
		case EasingMoveSide.YRotation180:
			m_target2.tartget.transform.localEulerAngles = new Vector3(m_target2.rotation.x,m_target2.rotation.y + 180.0f,m_target2.rotation.z);
			break;
		case EasingMoveSide.ZRotation180:
			m_target2.tartget.transform.localEulerAngles = new Vector3(m_target2.rotation.x,m_target2.rotation.y,m_target2.rotation.z + 180.0f);
			break;
		}
	}

	/// <summary>
	/// px and py give the slide offset. For Show they shrink from 10 to 0, and for Hide they grow
	/// from 0 to 10. For example, Show at rate 0.5 gives an offset of 5, and with Right the panel
	/// sits 5 units to the right of its stored x.
	/// </summary>
	protected override void movePos(EasingMExecMode md, float par, float rate) {
		float px = 0.0f, py = 0.0f;
		float ps = 0.0f;
		float pr = 0.0f;
		float pg = 0.0f;
		switch(md) {
		case EasingMExecMode.Show:
			px = Mathf.Lerp(10.0f,0.0f,rate);
			py = Mathf.Lerp(10.0f,0.0f,rate);
			break;
		case EasingMExecMode.Hide:
			px = Mathf.Lerp(0.0f,10.0f,rate);
			py = Mathf.Lerp(0.0f,10.0f,rate);
			break;
		}
		switch(md) {
		case EasingMExecMode.Show:
			// For Show the turn goes from 180 to 0. For Hide it goes from 0 to -180, which ends in
			// the same orientation as the +180 that hidePos sets. Show at rate 0.25 gives 135
			// degrees.
			pr = Mathf.Lerp(180.0f,0.0f,rate);
			break;
		case EasingMExecMode.Hide:
			pr = Mathf.Lerp(0.0f,-180.0f,rate);
			break;
		}
		// Offsets are always added to the stored position and rotation, never to the current
		// transform, so each call sets an absolute pose for that rate.
		switch(mode) {
		case EasingMoveSide.Up:
			m_target2.transform.localPosition = new Vector3(m_target2.position.x,m_target2.position.y + py,m_target2.position.z);
			break;
		case EasingMoveSide.Right:
			m_target2.transform.localPosition = new Vector3(m_target2.position.x + px,m_target2.position.y,m_target2.position.z);
			break;
		case EasingMoveSide.Down:
			m_target2.transform.localPosition = new Vector3(m_target2.position.x,m_target2.position.y - py,m_target2.position.z);
			break;
		case EasingMoveSide.Left:
			m_target2.transform.localPosition = new Vector3(m_target2.position.x - px,m_target2.position.y,m_target2.position.z);
			break;
		case EasingMoveSide.ZoomIn:
			switch(md) {
			case EasingMExecMode.Show:
				ps = Mathf.Lerp(0.0f,1.0f,par);
				// ZoomIn moves the panel straight back to its stored position. Its uniform scale
				// runs from 0.9 to 1 for Show and from 1 to 1.1 for Hide, so Show at rate 0.5
				// gives 0.95.
				pg = Mathf.Lerp(0.9f,1.0f,rate);
				break;
			case EasingMExecMode.Hide:
				ps = Mathf.Lerp(1.0f,0.0f,par);
				pg = Mathf.Lerp(1.0f,1.1f,rate);
				break;
			} 
			m_target2.transform.localPosition = new Vector3(m_target2.position.x,m_target2.position.y,m_target2.position.z);
			m_target2.transform.localScale = new Vector3(pg,pg,1.0f);
			break;
		case EasingMoveSide.ZoomIn2:
			switch(md) {
			case EasingMExecMode.Show:
				pg = Mathf.Lerp(0.0f,1.0f,rate);
				break;
			case EasingMExecMode.Hide:
				pg = Mathf.Lerp(1.0f,0.0f,rate);
				break;
			} 
			m_target2.transform.localPosition = new Vector3(m_target2.position.x,m_target2.position.y,m_target2.position.z);
			// ZoomIn2 scales only Y, so the panel unfolds from zero height for Show or collapses
			// to it for Hide, while X stays at 1.
			m_target2.transform.localScale = new Vector3(1.0f,pg,1.0f);
			break;
		case EasingMoveSide.XRotation180:
			m_target2.tartget.transform.localEulerAngles = new Vector3(m_target2.rotation.x + pr,m_target2.rotation.y,m_target2.rotation.z);
			break;
		case EasingMoveSide.YRotation180:
			m_target2.tartget.transform.localEulerAngles = new Vector3(m_target2.rotation.x,m_target2.rotation.y + pr,m_target2.rotation.z);
			break;
		case EasingMoveSide.ZRotation180:
			m_target2.tartget.transform.localEulerAngles = new Vector3(m_target2.rotation.x,m_target2.rotation.y,m_target2.rotation.z + pr);
			break;
		}
	}
}
