// Stand-in for the Unity engine (not the real engine): a list of callbacks, as buttons use.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events;

public delegate void UnityAction();

[Serializable]
public class UnityEvent
{
    private List<UnityAction> listeners = new();

    public void AddListener(UnityAction call) => listeners.Add(call);

    public void Invoke()
    {
        foreach (UnityAction call in listeners.ToArray())
            call();
    }
}
