// Stand-in for the Unity engine (not the real engine): scene loading by name, at the end of the
// frame.
namespace UnityEngine;

public static class Application
{
    public static void LoadLevel(string name) => Engine.pendingLoad = name;

    public static AsyncOperation LoadLevelAsync(string name)
    {
        AsyncOperation op = new(name);
        Engine.asyncOps.Add(op);
        return op;
    }
}
