/*
 * Shows value1 and value2 as separate signs and magnitudes. fix receives {0} and {2} as "+" or "-"
 * and {1} and {3} as absolute values formatted with m_mode. Zero takes "+".
 */
using UnityEngine;
using UnityEngine.UI;

namespace CoreSystem {
	public class valueStaControl : valueControl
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
			
			string p1 = "+";
			if(tval1 < 0) {
				p1 = "-";
			}

			string p2 = "+";
			if(tval2 < 0) {
				p2 = "-";
			}

			tval1 = System.Math.Abs(tval1);
			// value2 is truncated to an integer before taking its absolute value, so -3.7 shows as
			// "-" and 3, while value1 keeps its fraction.
			tval2 = Mathf.Abs((int)tval2);
			
			if(m_TextTarget != null) {
				m_TextTarget.text = string.Format(fix, p1, tval1.ToString(m_mode), p2, tval2.ToString(m_mode));
			}

		}

	}

}
