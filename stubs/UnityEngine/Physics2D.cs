// Stand-in for the Unity engine (not the real engine): point queries against 2D box colliders.
namespace UnityEngine;

public static class Physics2D
{
    public static Collider2D OverlapPoint(Vector2 point)
    {
        return (Collider2D)Engine.FindComponents(typeof(Collider2D)).Find(c => ((Collider2D)c).enabled && ((Collider2D)c).Contains(point));
    }
}
