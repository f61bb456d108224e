// Stand-in for the Unity engine's UI (not the real engine): a UI text label.
namespace UnityEngine.UI;

public class Text : Graphic
{
    public string text { get; set; } = "";
}
