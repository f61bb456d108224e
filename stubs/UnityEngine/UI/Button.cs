// Stand-in for the Unity engine's UI (not the real engine): a button with its click event. The
// host clicks it by invoking onClick.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI;

public class Button : Behaviour
{
    [Serializable]
    public class ButtonClickedEvent : UnityEvent
    {
    }

    public bool interactable { get; set; } = true;

    public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
}
