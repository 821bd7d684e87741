/*
 * Shows a class label chosen by comparing the clamped value1 against thresholds in m_ClassNum.
 * Every index whose threshold is above the value overwrites the label, so the last such index
 * wins. For example, thresholds [100,50,10] with value 30 give m_ClassName[1]. The text is empty
 * when the value reaches every threshold, and m_ClassNum needs at least as many entries as
 * m_ClassName.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

namespace CoreSystem {
	[AddComponentMenu ("Core/valueClassControl")]
	public class valueClassControl : valueControl
	{
		
		[SerializeField] private List<string>	m_ClassName;
		[SerializeField] private List<int>	m_ClassNum;

		public override void drawValue() {
			
			double tval1 = m_value1;
			// A max of 0 means there is no upper limit.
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
			
			if(m_TextTarget != null) {

				string ics = string.Empty;
				for(int i=0;i < m_ClassName.Count;i++) {
					if(tval1 < m_ClassNum[i]) {
						ics = m_ClassName[i];
					}
				}

				m_TextTarget.text = ics;

			}

		}

	}

}
