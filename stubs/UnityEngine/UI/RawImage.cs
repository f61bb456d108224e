// Stand-in for the Unity engine's UI (not the real engine): a UI image showing part of a texture.
namespace UnityEngine.UI;

public class RawImage : Graphic
{
    public Texture texture { get; set; }

    public Rect uvRect { get; set; } = new Rect(0f, 0f, 1f, 1f);
}
