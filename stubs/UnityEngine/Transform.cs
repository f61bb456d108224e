// Stand-in for the Unity engine (not the real engine): position, scale and the parent/child
// hierarchy. World values come from the parents' positions and scales; rotation is only stored.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine;

public class Transform : Component, IEnumerable
{
    [NonSerialized] internal Transform parentTf;
    [NonSerialized] internal readonly List<Transform> children = new();

    public Vector3 localPosition { get; set; }

    public Quaternion localRotation { get; set; } = Quaternion.identity;

    public Vector3 localScale { get; set; } = Vector3.one;

    public Transform parent
    {
        get { return parentTf; }
        set { SetParent(value); }
    }

    public Transform root => parentTf is null ? this : parentTf.root;

    public int childCount => children.Count;

    public Vector3 position
    {
        get { return parentTf is null ? localPosition : parentTf.position + Vector3.Scale(parentTf.lossyScale, localPosition); }
        set
        {
            Vector3 s = parentTf is null ? Vector3.one : parentTf.lossyScale;
            Vector3 d = parentTf is null ? value : value - parentTf.position;
            localPosition = new Vector3(s.x == 0 ? 0 : d.x / s.x, s.y == 0 ? 0 : d.y / s.y, s.z == 0 ? 0 : d.z / s.z);
        }
    }

    public Quaternion rotation
    {
        get { return localRotation; }
        set { localRotation = value; }
    }

    public Vector3 lossyScale => parentTf is null ? localScale : Vector3.Scale(parentTf.lossyScale, localScale);

    /// <summary>
    /// Both SetParent forms, and the parent setter that goes through this one, keep the local
    /// values here. In Unity, SetParent(p) and the parent setter keep the world position instead.
    /// </summary>
    public void SetParent(Transform newParent) => SetParent(newParent, false);

    // Both forms keep the local position and scale.
    public void SetParent(Transform newParent, bool worldPositionStays)
    {
        for (Transform t = newParent; !(t is null); t = t.parentTf)
        {
            if (ReferenceEquals(t, this))
                throw new InvalidOperationException("A transform cannot be its own ancestor.");
        }
        bool was = go.activeInHierarchy;
        Attach(newParent);
        if (was != go.activeInHierarchy)
            Engine.ActivationChanged(go, !was);
    }

    internal void Attach(Transform newParent)
    {
        parentTf?.children.Remove(this);
        parentTf = newParent;
        newParent?.children.Add(this);
    }

    public Transform GetChild(int index) => children[index];

    // Child names along the path, inactive children included.
    public Transform Find(string path) => Find(this, path.Split('/'), 0);

    private static Transform Find(Transform t, string[] parts, int index)
    {
        Transform found = index == parts.Length ? t : null;
        for (int i = 0; found is null && index < parts.Length && i < t.children.Count; i++)
        {
            if (t.children[i].name == parts[index])
                found = Find(t.children[i], parts, index + 1);
        }
        return found;
    }

    public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
}
