using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Helpers with which the host builds scene objects, as the editor would have saved them.
/// </summary>
public static class SceneTools
{
    /// <summary>
    /// A new object under parent (or at the root), with the given components.
    /// </summary>
    public static GameObject Make(string name, Transform parent, params Type[] components)
    {
        GameObject made = new GameObject(name, components);
        if (parent != null)
            made.transform.SetParent(parent);
        return made;
    }

    /// <summary>
    /// A UI object: its transform is a RectTransform.
    /// </summary>
    public static GameObject MakeUI(string name, Transform parent, params Type[] components)
    {
        Type[] all = new Type[components.Length + 1];
        all[0] = typeof(RectTransform);
        components.CopyTo(all, 1);
        return Make(name, parent, all);
    }

    public static Text MakeText(string name, Transform parent, string text = "")
    {
        Text made = MakeUI(name, parent, typeof(Text)).GetComponent<Text>();
        made.text = text;
        return made;
    }

    public static Button MakeButton(string name, Transform parent, UnityAction onClick)
    {
        Button made = MakeUI(name, parent, typeof(Image), typeof(Button)).GetComponent<Button>();
        made.onClick.AddListener(onClick);
        return made;
    }

    /// <summary>
    /// A popup panel: a Menu with its Animator, inactive until opened.
    /// </summary>
    public static GameObject MakePanel(string name, Transform parent)
    {
        GameObject panel = MakeUI(name, parent, typeof(Animator), typeof(Menu));
        panel.SetActive(false);
        return panel;
    }
}
