/*
 * Gameplay code reaches these sounds through Instance, which finds the scene's SoundManager on its
 * first read and caches it; each Play_ method plays one assigned AudioSource.
 */
using UnityEngine;

/// <summary>
/// Gameplay sounds.
/// </summary>
public class SoundManager : MonoBehaviour
{
    public AudioSource buttonClickSound;
    public AudioSource hintInactiveSound;

    private static SoundManager instance;

    public static SoundManager Instance
    {
        get {
            if (instance == null)
                instance = FindObjectOfType(typeof(SoundManager)) as SoundManager;

            return instance;
        }
    }

    public void Play_ButtonClick()
    {
        buttonClickSound.Play();
    }

    public void Play_HintInactive()
    {
        hintInactiveSound.Play();
    }
}
