// Stand-in for the Unity engine (not the real engine): a text file asset.
namespace UnityEngine;

public sealed class TextAsset : Object
{
    public TextAsset(string text)
    {
        this.text = text;
    }

    public string text { get; }
}
