using UnityEngine;

/// <summary>
/// Tells the main menu to play its loading bar once after the splash.
/// </summary>
public class FakeLoading : MonoBehaviour
{
    public static bool showFakeLoading;
}
