// Stand-in for the Kender uGUI ComboBox (Kender.uGUI): a plain component keeping the selected index. Not the library's code; written from this project's calls.
using UnityEngine;

namespace Kender.uGUI
{
	public class ComboBox : MonoBehaviour
	{
		public int SelectedIndex { get; set; }
	}
}
