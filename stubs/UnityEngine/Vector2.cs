// Stand-in for the Unity engine (not the real engine): a 2D vector.
using System;
using System.Globalization;

namespace UnityEngine;

/// <summary>
/// Unlike Unity's, this Vector2 has no arithmetic or == operators. Equals compares exactly, as
/// Unity's does.
/// </summary>
public struct Vector2
{
    public float x;
    public float y;

    public Vector2(float x, float y)
    {
        this.x = x;
        this.y = y;
    }

    public static Vector2 zero => new Vector2(0f, 0f);

    public static Vector2 one => new Vector2(1f, 1f);

    public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);

    public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0f);

    public override bool Equals(object other) => other is Vector2 v && x.Equals(v.x) && y.Equals(v.y);

    public override int GetHashCode() => HashCode.Combine(x, y);

    public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2})", x, y);
}
