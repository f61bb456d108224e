using UnityEngine;
using UnityEngine.Animations;

public class Menu : MonoBehaviour
{
    private Animator _animtor;

    /// <summary>
    /// Mirrors the Animator's "IsOpen" bool, so the panel needs an Animator with that parameter on
    /// the same object.
    /// </summary>
    public bool IsOpen
    {
        get { return _animtor.GetBool("IsOpen"); }
        set { _animtor.SetBool("IsOpen", value); }
    }
    public void Awake()
    {
        _animtor = GetComponent<Animator>();
        RectTransform rect = GetComponent<RectTransform>();

        // Zero offsets make the panel fill its anchor rectangle exactly.
        rect.offsetMax = rect.offsetMin = new Vector2(0, 0);
    }

    public void ResetObject()
    {
        gameObject.SetActive(false);
    }

    public void DisableObject(string gameObjectName)
    {
        // GameObject.Find only returns active objects, so an inactive target is left unchanged.
        GameObject temp = GameObject.Find(gameObjectName);

        if (temp != null && temp.activeSelf)
        {
            temp.SetActive(false);
        }
    }
}
