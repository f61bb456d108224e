// Stand-in for the Unity engine (not the real engine): a component that can be switched off.
namespace UnityEngine;

public class Behaviour : Component
{
    public bool enabled { get; set; } = true;

    public bool isActiveAndEnabled => enabled && go != null && go.activeInHierarchy;
}
