// Stand-in for the Unity engine (not the real engine): draws a sprite in the world (values only).
namespace UnityEngine;

public sealed class SpriteRenderer : Component
{
    public Sprite sprite { get; set; }
}
