// Stand-in for the Unity engine (not the real engine): textures with no pixels.
namespace UnityEngine;

public class Texture : Object
{
}

public sealed class Texture2D : Texture
{
    public Texture2D(int width, int height)
    {
    }
}

public sealed class RenderTexture : Texture
{
    public RenderTexture(int width, int height, int depth)
    {
    }
}
