// Stand-in for the Unity engine (not the real engine): textures with a size and no pixels.
namespace UnityEngine;

public class Texture : Object
{
    public int width { get; protected set; }

    public int height { get; protected set; }
}

public sealed class Texture2D : Texture
{
    public Texture2D(int width, int height)
    {
        this.width = width;
        this.height = height;
    }
}

public sealed class RenderTexture : Texture
{
    public RenderTexture(int width, int height, int depth)
    {
        this.width = width;
        this.height = height;
    }
}
