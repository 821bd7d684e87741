/*
 * Extends PanelEasingBase with two optional target objects. Awake wraps each one in TagetData,
 * optionally zeroing the first one's stored position. Show and hidePos then enable or disable the
 * second one's image, moving it to the local origin and back when targetObject1zero is set.
 */
using UnityEngine;
using UnityEngine.Events;

[AddComponentMenu("Core/PanelEasingPanel")]
public class PanelEasingPanel : PanelEasingBase
{
	protected override void Awake(){
		if (m_eventSystem == null) {
			m_eventSystem = UnityEngine.EventSystems.EventSystem.current;
		}
		if (targetObject0 != null ) {
			m_target = new TagetData(targetObject0);
            if (targetObject0zero)
            {
                m_target.position = Vector3.zero;
            }
		}
		if (targetObject1 != null ) {
			m_target1 = new TagetData(targetObject1);
		}
		Debug.Log("m_target=" + name + "/" + m_target.tartget);
		if (m_target1 != null) {
			Debug.Log("m_target1=" + name + "/" + m_target1.tartget);
		}
	}
	public override void Show() {
		base.Show ();
		if (m_target1 != null) {
			m_target1.image.enabled = true;
            if (targetObject1zero)
            {
                m_target1.image.transform.localPosition = Vector3.zero;
            }
        }
	}
	protected override void hidePos(){
		if (m_target1 != null) {
			m_target1.image.enabled = false;
            if (targetObject1zero)
            {
                m_target1.image.transform.localPosition = m_target1.position;
            }
        }
		// Target 1 is hidden and its position restored before the base hide runs.
		base.hidePos ();
	}
}
