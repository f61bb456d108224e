// Stand-in for the Unity engine (not the real engine): the base of everything attached to a
// GameObject.
using System;

namespace UnityEngine;

public class Component : Object
{
    [NonSerialized] internal GameObject go;

    public GameObject gameObject => go;

    public Transform transform => go?.tf;

    public override string name
    {
        get { return go?.name; }
        set { go.name = value; }
    }

    public string tag
    {
        get { return go.tag; }
        set { go.tag = value; }
    }

    public T GetComponent<T>() => go.GetComponent<T>();
}
