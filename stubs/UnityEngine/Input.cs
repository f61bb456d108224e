// Stand-in for the Unity engine (not the real engine): the host's taps as mouse input.
namespace UnityEngine;

public static class Input
{
    public static bool multiTouchEnabled { get; set; } = true;

    public static Vector3 mousePosition => Engine.mousePosition;

    public static bool GetMouseButtonDown(int button) => button == 0 && Engine.tapDown;
}
