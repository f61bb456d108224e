// Stand-in for the Unity engine's UI (not the real engine): a UI image with a fill amount.
namespace UnityEngine.UI;

public class Image : Graphic
{
    private float fill = 1f;

    public Sprite sprite { get; set; }

    public float fillAmount
    {
        get { return fill; }
        set { fill = Mathf.Clamp01(value); }
    }
}
