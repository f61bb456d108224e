// Stand-in for the Unity engine (not the real engine): placeholder of UnityEngine.SceneManagement.
namespace UnityEngine.SceneManagement;

public static class SceneManager
{
}
