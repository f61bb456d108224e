// Stand-in for the Unity engine (not the real engine): the Transform of a UI object. The anchored
// position is the local position; offsets and size are only stored.
namespace UnityEngine;

public sealed class RectTransform : Transform
{
    public Vector2 offsetMin { get; set; }

    public Vector2 offsetMax { get; set; }

    public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);

    public Vector2 anchoredPosition
    {
        get { return localPosition; }
        set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
    }

    public Vector3 anchoredPosition3D
    {
        get { return localPosition; }
        set { localPosition = value; }
    }
}
