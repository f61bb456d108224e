// Stand-in for the Unity engine (not the real engine): placeholder of UnityEngine.Animations.
namespace UnityEngine.Animations;

public enum Axis
{
    None = 0
}
