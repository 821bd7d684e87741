/*
 * Base for UI components that show one or two numbers with maximum and minimum values. Every
 * property setter and every Set and Set2 overload stores the values and then calls the virtual
 * drawValue, which subclasses override to render. SetAnimeted stores the target value at once and
 * keeps the remaining difference in aniCount, shrinking it to 0 over tm seconds. Subclasses that
 * subtract aniCount from m_value1 therefore count up or down, while the others jump straight to
 * the target.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

namespace CoreSystem {
	public class valueControl : MonoBehaviour
	{
		[SerializeField] protected Text			m_TextTarget;

		[SerializeField] protected bool 		m_zeroNone;

		[SerializeField] protected double 		m_value1;
		[SerializeField] protected double 		m_max1;
		[SerializeField] protected double 		m_min1;

		[SerializeField] protected double 		m_value2;
		[SerializeField] protected double 		m_max2;
		[SerializeField] protected double 		m_min2;

		public bool zeroNone  { 
			get { return m_zeroNone; } 
			set { 
				m_zeroNone = value;
				drawValue ();
			} 
		}
		public double value1  { 
			get { return m_value1; } 
			set { 
				m_value1 = value;
				drawValue ();
			} 
		}
		public double max1 { 
			get { return m_max1; } 
			set { 
				m_max1 = value;
				drawValue ();
			} 
		}
		public double min1 { 
			get { return m_min1; } 
			set { 
				m_min1 = value;
				drawValue ();
			} 
		}
		public double value2  { 
			get { return m_value2; } 
			set { 
				m_value2 = value;
				drawValue ();
			} 
		}
		public double max2 { 
			get { return m_max2; } 
			set { 
				m_max2 = value;
				drawValue ();
			} 
		}
		public double min2 { 
			get { return m_min2; } 
			set { 
				m_min2 = value;
				drawValue ();
			} 
		}

		public virtual void drawValue() {
		}

		public void Set(double v1) {
			m_value1 = v1;
			drawValue ();
		}
		public void Set(int v1) {
			Set ((double)v1);
		}
		public void Set(float v1) {
			Set ((double)v1);
		}
		public void Set(double v1, double m1) {
			m_max1 = m1;
			m_value1 = v1;
			drawValue ();
		}
		public void Set(int v1, int m1) {
			Set ((double)v1, (double)m1);
		}
		public void Set(float v1, float m1) {
			Set ((double)v1, (double)m1);
		}
		public void Set2(double v1, double v2) {
			m_value1 = v1;
			m_value2 = v2;
			drawValue ();
		}
		public void Set2(int v1, int v2) {
			Set2 ((double)v1, (double)v2);
		}
		public void Set2(float v1, float v2) {
			Set2 ((double)v1, (double)v2);
		}
		public void Set2(double v1, double m1, double v2, double m2) {
			m_max1 = m1;
			m_value1 = v1;
			m_max2 = m2;
			m_value2 = v2;
			drawValue ();
		}
		public void Set2(int v1, int m1, int v2, int m2) {
			Set2 ((double)v1, (double)m1, (double)v2, (double)m2);
		}
		public void Set2(float v1, float m1, float v2, float m2) {
			Set2 ((double)v1, (double)m1, (double)v2, (double)m2);
		}
		public void SetActive(bool fl) {
			gameObject.SetActive(fl);
		}

		/// <summary>
		/// aniCount is the part of the change not yet shown. maxCount is the whole change that the
		/// animation started from.
		/// </summary>
		protected double aniCount = 0;		
		protected double maxCount = 0;		
		protected float times = 0.5f;		
		
		protected IEnumerator countupCoroutine = null;

		public void SetAnimeted(double num, float tm) {
			
			// Cancels any running animation so that only one coroutine updates aniCount.
			if(countupCoroutine != null) {
				StopCoroutine(countupCoroutine);
			}
			
			// When the value is unchanged, the offset is cleared and the value is redrawn without
			// animating.
			if(m_value1 == num) {
				aniCount = 0;
				drawValue();
				return;
			}
			
			times = tm;

			// Example: value 100 and num 150 give maxCount 50. Halfway through tm, aniCount is 25,
			// so the display reads 125.
			maxCount = num - m_value1;
			aniCount = 0;
			
			m_value1 = num;
			
			countupCoroutine = execTransScene();
			StartCoroutine(countupCoroutine);
			
		}
		
		protected IEnumerator execTransScene() {

			float time = 0.0f;
			
			// SetAnimeted itself does not redraw, so the display stays as it was until this first
			// frame passes.
			yield return 0;
			while(time <= times) {
				
				time += Time.deltaTime;
				float ratio1 = time/times;
				// Clamping makes the last step land on aniCount 0 even if the time overshoots.
				if( ratio1 > 1 ) {
					ratio1 = 1;
				}
				
				aniCount = maxCount * (1-ratio1);

				drawValue();		
				
				yield return 0;
			}
			// Clears the offset after the loop so the final draw shows the exact value.
			aniCount = 0;
			maxCount = 0;

			drawValue();
		}
		
	}

}
