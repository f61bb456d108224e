// Stand-in for the Unity engine (not the real engine): a sound player that counts its plays and
// is playing for its clip's length.
using System;

namespace UnityEngine;

public sealed class AudioSource : Behaviour
{
    [NonSerialized] private double startedAt = double.NaN;

    public AudioClip clip { get; set; }

    public int playCount { get; private set; }

    public bool isPlaying => !double.IsNaN(startedAt) && clip != null && Engine.now - startedAt < clip.length;

    public void Play()
    {
        playCount++;
        startedAt = Engine.now;
    }

    public void Stop() => startedAt = double.NaN;
}
