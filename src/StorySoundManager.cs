/*
 * Awake stores this component in storySoundManager so ChoiceButton can play its click; a later
 * Awake replaces it.
 */
using UnityEngine;

/// <summary>
/// Story sounds.
/// </summary>
public class StorySoundManager : MonoBehaviour
{
    public static StorySoundManager storySoundManager;

    public AudioSource clickSound;

    void Awake()
    {
        storySoundManager = this;
    }

    public void Play_ClickSound()
    {
        clickSound.Play();
    }
}
