// Stand-in for the Unity engine (not the real engine): a named object in a scene holding a
// Transform and components.
using System;
using System.Collections.Generic;

namespace UnityEngine;

public sealed class GameObject : Object
{
    [NonSerialized] internal readonly List<Component> components = new();
    [NonSerialized] internal Transform tf;
    [NonSerialized] internal bool active = true, prefab, dontDestroy;

    public GameObject() : this("New Game Object", false)
    {
    }

    public GameObject(string name) : this(name, false)
    {
    }

    public GameObject(string name, params Type[] components) : this(name, Array.IndexOf(components, typeof(RectTransform)) >= 0)
    {
        foreach (Type t in components)
            AddComponent(t);
    }

    internal GameObject(string name, bool rect)
    {
        this.name = name;
        Attach(tf = rect ? new RectTransform() : new Transform());
        Engine.objects.Add(this);
    }

    public Transform transform => tf;

    public string tag { get; set; } = "Untagged";

    public int layer { get; set; }

    public bool activeSelf => active;

    // False for prefabs, which are assets and not in any scene.
    public bool activeInHierarchy
    {
        get
        {
            Transform t = tf;
            for (; t.go.active && !(t.parentTf is null); t = t.parentTf)
            {
            }
            return t.go.active && !t.go.prefab;
        }
    }

    /// <summary>
    /// Unlike Unity, no OnEnable or OnDisable follows; only waking the subtree or stopping its
    /// coroutines does.
    /// </summary>
    public void SetActive(bool value)
    {
        if (active == value)
            return;
        bool was = activeInHierarchy;
        active = value;
        if (was != activeInHierarchy)
            Engine.ActivationChanged(this, !was);
    }

    internal void Attach(Component c)
    {
        c.go = this;
        components.Add(c);
    }

    public Component AddComponent(Type type)
    {
        if (typeof(Transform).IsAssignableFrom(type))
        {
            if (type == typeof(RectTransform) && !(tf is RectTransform))
                UseRectTransform();
            return tf;
        }
        Component c = (Component)Activator.CreateInstance(type, true);
        Attach(c);
        if (c is UI.Graphic || c is UI.Button || c is UI.LayoutElement)
            UseRectTransform();
        if (c is MonoBehaviour b)
        {
            Engine.Register(b);
            Engine.Awaken(b);
        }
        return c;
    }

    public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

    // UI components live on a RectTransform, which takes the plain Transform's place.
    private void UseRectTransform()
    {
        Transform old = tf;
        if (old is RectTransform)
            return;
        tf = new RectTransform { go = this, localPosition = old.localPosition, localRotation = old.localRotation, localScale = old.localScale };
        tf.parentTf = old.parentTf;
        if (!(old.parentTf is null))
            old.parentTf.children[old.parentTf.children.IndexOf(old)] = tf;
        old.children.ForEach(child => child.parentTf = tf);
        tf.children.AddRange(old.children);
        components[components.IndexOf(old)] = tf;
        old.destroyed = true;
    }

    public T GetComponent<T>()
    {
        foreach (Component c in components)
        {
            if (c is T found)
                return found;
        }
        return default(T);
    }

    public T GetComponentInChildren<T>(bool includeInactive = false)
    {
        if (!includeInactive && !activeInHierarchy)
            return default(T);
        T found = GetComponent<T>();
        for (int i = 0; found == null && i < tf.children.Count; i++)
            found = tf.children[i].go.GetComponentInChildren<T>(includeInactive);
        return found;
    }

    public void SendMessage(string methodName) => Engine.SendMessage(this, methodName, null, false);

    public void SendMessage(string methodName, object value) => Engine.SendMessage(this, methodName, value, true);

    public static GameObject Find(string name) => Engine.Find(name);
}
