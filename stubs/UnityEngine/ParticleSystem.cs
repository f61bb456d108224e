// Stand-in for the Unity engine (not the real engine): a particle effect that draws nothing.
namespace UnityEngine;

public sealed class ParticleSystem : Component
{
    public void Play()
    {
    }

    public void Stop()
    {
    }
}
