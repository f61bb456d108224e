// Stand-in for the Unity engine's UI (not the real engine): layout sizes (-1 means unset).
namespace UnityEngine.UI;

public class LayoutElement : Behaviour
{
    public float minWidth { get; set; } = -1f;

    public float preferredWidth { get; set; } = -1f;
}
