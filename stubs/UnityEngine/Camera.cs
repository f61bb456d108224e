// Stand-in for the Unity engine (not the real engine): an orthographic camera that maps between
// screen pixels and world units through its rect on the screen.
namespace UnityEngine;

public sealed class Camera : Behaviour
{
    public static Camera main => Engine.MainCamera();

    public float orthographicSize { get; set; } = 5f;

    public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);

    public RenderTexture targetTexture { get; set; }

    public Rect pixelRect => new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height);

    public float aspect => Screen.width * rect.width / (Screen.height * rect.height);

    public Vector3 ScreenToWorldPoint(Vector3 position)
    {
        Rect r = pixelRect;
        Vector3 c = transform.position;
        float x = c.x + ((position.x - r.x) / r.width * 2f - 1f) * orthographicSize * aspect;
        float y = c.y + ((position.y - r.y) / r.height * 2f - 1f) * orthographicSize;
        return new Vector3(x, y, c.z + position.z);
    }

    public Vector3 WorldToScreenPoint(Vector3 position)
    {
        Rect r = pixelRect;
        Vector3 c = transform.position;
        float x = r.x + ((position.x - c.x) / (orthographicSize * aspect) + 1f) / 2f * r.width;
        float y = r.y + ((position.y - c.y) / orthographicSize + 1f) / 2f * r.height;
        return new Vector3(x, y, position.z - c.z);
    }
}
