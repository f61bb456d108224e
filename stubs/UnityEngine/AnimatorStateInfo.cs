// Stand-in for the Unity engine (not the real engine): which state an Animator is in.
namespace UnityEngine;

public struct AnimatorStateInfo
{
    private readonly string state;

    internal AnimatorStateInfo(string state)
    {
        this.state = state;
    }

    public bool IsName(string name) => state != null && (name == state || name.EndsWith("." + state));
}
