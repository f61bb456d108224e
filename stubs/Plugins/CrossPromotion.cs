// Stand-in for the cross-promotion plug-in (not the real plug-in): a splash-scene component whose
// loading progress rises frame by frame to 1.
using UnityEngine;

public class CrossPromotion : MonoBehaviour
{
    public static float progress;
    public static bool loadingFinished;

    public float loadingSeconds = 0.5f;

    private void Awake()
    {
        progress = 0f;
        loadingFinished = false;
    }

    private void Update()
    {
        if (loadingFinished)
            return;
        progress = Mathf.Min(1f, progress + Time.deltaTime / loadingSeconds);
        loadingFinished = progress >= 1f;
    }
}
