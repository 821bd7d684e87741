// Stand-in for the Unity engine (UnityEngine.SceneManagement): the scripts only import this namespace; scene loads go through Application. Not Unity's code.
namespace UnityEngine.SceneManagement
{
	internal static class Placeholder
	{
	}
}
