// Stand-in for the Unity engine (not the real engine): a region of a texture.
namespace UnityEngine;

public sealed class Sprite : Object
{
    public Rect textureRect { get; private set; }

    public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { textureRect = rect };
}
