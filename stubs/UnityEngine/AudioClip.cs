// Stand-in for the Unity engine (not the real engine): a sound asset with no samples.
namespace UnityEngine;

public sealed class AudioClip : Object
{
    public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) => new AudioClip { name = name };
}
