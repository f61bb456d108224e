// Stand-in for the Unity engine's UI (not the real engine): the base of drawn UI elements.
namespace UnityEngine.UI;

public abstract class Graphic : Behaviour
{
    public Color color { get; set; } = Color.white;
}
