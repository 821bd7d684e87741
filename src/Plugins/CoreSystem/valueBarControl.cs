/*
 * Draws value1 minus the running animation offset, clamped to min1..max1, both as text and as the
 * fill of an Image. The text uses m_fix with {0} as the value and {1} as max1, both without
 * decimals. For example, value 30 and max 120 give a fill of 30/120 = 0.25.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CoreSystem {
	[AddComponentMenu ("Core/valueBarControl")]
	public class valueBarControl : valueControl
	{

		[SerializeField] protected Image		m_ImageTarget1;

		[SerializeField] private string		m_fix;

		public Image ImageTarget1 { get { return m_ImageTarget1; } }

		public string fix { get { return m_fix; } set { m_fix = value; } }

		public override void drawValue() {

			double tval = m_value1 - aniCount;
			if(m_max1 < tval) {
				tval = m_max1;
			}
			if(m_min1 > tval) {
				tval = m_min1;
			}

			if(m_TextTarget != null) {
				m_TextTarget.text = string.Format(m_fix, tval.ToString("F0"), m_max1.ToString("F0"));
			}

			if(m_ImageTarget1 != null) {
				m_ImageTarget1.fillAmount = (float)(tval / m_max1);
			}

		}

	}

}
