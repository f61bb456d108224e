// Stand-in for the Unity engine (not the real engine): 2D colliders; only boxes are hit-tested.
using System;

namespace UnityEngine;

public abstract class Collider2D : Behaviour
{
    internal abstract bool Contains(Vector2 point);
}

public sealed class BoxCollider2D : Collider2D
{
    public Vector2 size { get; set; } = Vector2.one;

    // The world box: centre at position, size * |lossyScale|.
    internal override bool Contains(Vector2 point)
    {
        Vector3 s = transform.lossyScale;
        Vector3 p = transform.position;
        return Math.Abs(point.x - p.x) <= Math.Abs(size.x * s.x) / 2f
            && Math.Abs(point.y - p.y) <= Math.Abs(size.y * s.y) / 2f;
    }
}
