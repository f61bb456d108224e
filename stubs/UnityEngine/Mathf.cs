// Stand-in for the Unity engine (not the real engine): float maths helpers.
using System;

namespace UnityEngine;

public static class Mathf
{
    public static float Abs(float f) => Math.Abs(f);

    public static int Abs(int value) => Math.Abs(value);

    public static float Min(float a, float b) => Math.Min(a, b);

    public static int Min(int a, int b) => Math.Min(a, b);

    public static float Max(float a, float b) => Math.Max(a, b);

    public static int Max(int a, int b) => Math.Max(a, b);

    public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;

    public static int Clamp(int value, int min, int max) => value < min ? min : value > max ? max : value;

    public static float Clamp01(float value) => Clamp(value, 0f, 1f);

    public static int RoundToInt(float f) => (int)Math.Round(f);

    public static int FloorToInt(float f) => (int)Math.Floor(f);

    public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
}
