using UnityEngine;
using UnityEngine.UI;

namespace AvgSystem
{
	/// <summary>
	/// Holds a file name, jump label and index for the inspector; nothing here reads them.
	/// </summary>
	public class AvgPlayerSetting : MonoBehaviour
	{
		[SerializeField] string m_filename;
		[SerializeField] string m_jumplabel;
		[SerializeField] int m_indexNum;

		void Awake()
		{
		}

		// Use this for initialization
		void Start()
		{
		}

		// Update is called once per frame
		void Update()
		{
		}
	}
}
