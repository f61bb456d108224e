// Stand-in for the Unity engine (not the real engine): a particle effect that is playing or not.
namespace UnityEngine;

public sealed class ParticleSystem : Component
{
    public bool isPlaying { get; private set; }

    public void Play() => isPlaying = true;

    public void Stop() => isPlaying = false;
}
