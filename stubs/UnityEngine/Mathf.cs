// Stand-in for the Unity engine (not the real engine): float maths helpers.
using System;

namespace UnityEngine;

public static class Mathf
{
    public static float Abs(float f) => Math.Abs(f);

    public static float Min(float a, float b) => Math.Min(a, b);

    public static int Min(int a, int b) => Math.Min(a, b);

    public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;

    public static float Clamp01(float value) => Clamp(value, 0f, 1f);

    public static int FloorToInt(float f) => (int)Math.Floor(f);
}
