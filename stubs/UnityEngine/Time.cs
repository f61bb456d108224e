// Stand-in for the Unity engine (not the real engine): simulated time, 1/60 s a frame.
namespace UnityEngine;

public static class Time
{
    public static float time => (float)Engine.now;

    public static float deltaTime => Engine.DeltaTime;
}
