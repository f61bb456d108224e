// Stand-in for the Unity engine (not the real engine): assets by path, from what the host
// registered or from files under Engine.ResourcesFolder.
namespace UnityEngine;

public static class Resources
{
    public static Object Load(string path) => Engine.LoadResource(path);
}
