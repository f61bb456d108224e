using UnityEngine;

/// <summary>
/// Zoom limits of the gameplay camera.
/// </summary>
public class CameraZoom : MonoBehaviour
{
    public float maxCameraSize = 5f;
}
