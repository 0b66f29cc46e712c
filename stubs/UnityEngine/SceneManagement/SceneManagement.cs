// Stand-in for the engine's scene management namespace: a placeholder so `using UnityEngine.SceneManagement;` resolves.
namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { }
}
