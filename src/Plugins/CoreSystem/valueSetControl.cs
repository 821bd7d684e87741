/*
 * Formats up to four values into fix: {0} is value1 with the animation offset, {1} is max1, {2} is
 * value2 and {3} is max2. Each uses the numeric format m_mode. A max of 0 disables that upper
 * clamp.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CoreSystem {
	[AddComponentMenu ("Core/valueSetControl")]
	public class valueSetControl : valueControl
	{
		[SerializeField] private string		m_mode;
		[SerializeField] private string		m_fix;

		public string mode { get { return m_mode; } set { m_mode = value; } }
		public string fix { get { return m_fix; } set { m_fix = value; } }

		public override void drawValue() {

			double tval1 = m_value1 - aniCount;
			if(m_max1 < tval1 && m_max1 != 0) {
				tval1 = m_max1;
			}
			if(m_min1 > tval1) {
				tval1 = m_min1;
			}

			double tval2 = m_value2;
			if(m_max2 < tval2 && m_max2 != 0) {
				tval2 = m_max2;
			}
			if(m_min2 > tval2) {
				tval2 = m_min2;
			}

			// With zeroNone set, the text is blanked only when both clamped values are exactly 0.
			bool zn = (m_zeroNone && tval1 == 0 && tval2 == 0) ? true : false;

			if(m_TextTarget != null) {
				if(!zn) {
					m_TextTarget.text = string.Format(fix, tval1.ToString(m_mode), max1.ToString(m_mode), tval2.ToString(m_mode), max2.ToString(m_mode));
				} else {
					m_TextTarget.text = string.Empty;
				}
			}
		
		}

	}

}
