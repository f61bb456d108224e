/*
 * Wraps a UI panel whose open state lives in its Animator's IsOpen bool, and on Awake stretches
 * the panel to its anchors by zeroing both offsets.
 */
using UnityEngine;
using UnityEngine.Animations;

public class Menu : MonoBehaviour
{
    private Animator _animator;

    public bool IsOpen
    {
        get { return _animator.GetBool("IsOpen"); }
        set { _animator.SetBool("IsOpen", value); }
    }
    public void Awake()
    {
        _animator = GetComponent<Animator>();
        RectTransform rect = GetComponent<RectTransform>();

        rect.offsetMax = rect.offsetMin = new Vector2(0, 0);
    }

    public void ResetObject()
    {
        gameObject.SetActive(false);
    }

    public void DisableObject(string gameObjectName)
    {
        // Find only sees active objects and returns null when nothing matches.
        GameObject temp = GameObject.Find(gameObjectName);

        if (temp != null && temp.activeSelf)
        {
            temp.SetActive(false);
        }
    }
}
