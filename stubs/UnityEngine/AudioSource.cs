// Stand-in for the Unity engine (not the real engine): a sound player that counts its plays.
namespace UnityEngine;

public sealed class AudioSource : Behaviour
{
    public AudioClip clip { get; set; }

    public int playCount { get; private set; }

    public void Play() => playCount++;
}
