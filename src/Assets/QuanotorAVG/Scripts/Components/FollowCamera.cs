/*
 * Each late update, keeps this object at the offset it had from the target when setTarget chose
 * it; targets are numbered from 1, and 0 stops following.
 */
using UnityEngine;

namespace AvgSystem
{
	public class FollowCamera : MonoBehaviour
	{
		// 追従対象（1番から）
		[SerializeField] Transform[] m_targets;

		Transform m_target = null;
		Vector3 m_offset;

		// 0で追従しない
		public void setTarget(int n)
		{
			m_target = null;
			if (n > 0)
			{
				m_target = m_targets[n - 1];
				m_offset = transform.position - m_target.position;
			}
		}

		void LateUpdate()
		{
			if (m_target != null)
			{
				transform.position = m_target.position + m_offset;
			}
		}
	}
}
