/*
 * Shows maximum and current value1 as Image fills in tenths. For example, max1 7.8 gives floor 7,
 * so the fill is 0.7, and a value of 3.2 gives 0.3. aniCount is not used, so animated changes
 * appear at their final value.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CoreSystem
{
	public class valueSpControl : valueControl
	{
		[SerializeField] protected Image	m_ImageTarget1;
		[SerializeField] protected Image	m_ImageTarget2;

		public override void drawValue()
		{
			
			double tval = m_value1;
			if (m_max1 < tval)
				tval = m_max1;
			if (m_min1 > tval)
				tval = m_min1;

			if (m_ImageTarget1 != null) {
				m_ImageTarget1.fillAmount = Mathf.Floor((float)m_max1) / 10;
			}

			if (m_ImageTarget2 != null) {
				m_ImageTarget2.fillAmount = Mathf.Floor((float)tval) / 10;
			}
			
		}
	}
}
