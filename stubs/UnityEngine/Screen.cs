// Stand-in for the Unity engine (not the real engine): the screen size the host sets.
namespace UnityEngine;

public static class Screen
{
    public static int width => Engine.screenWidth;

    public static int height => Engine.screenHeight;
}
