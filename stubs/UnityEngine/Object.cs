// Stand-in for the Unity engine (not the real engine): the base of every engine object, with
// Unity's null (a destroyed object equals null), Instantiate, Destroy and the Find functions.
using System;

namespace UnityEngine;

public class Object
{
    private static int lastId;

    [NonSerialized] internal bool destroyed;
    [NonSerialized] internal int id = ++lastId;
    [NonSerialized] private string objectName = "";

    public virtual string name
    {
        get { return objectName; }
        set { objectName = value; }
    }

    public override string ToString() => name + " (" + GetType().FullName + ")";

    public override bool Equals(object other) => other is Object o ? this == o : other == null && destroyed;

    public override int GetHashCode() => id;

    public static bool operator ==(Object a, Object b)
    {
        bool aNull = a is null || a.destroyed;
        bool bNull = b is null || b.destroyed;
        return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
    }

    public static bool operator !=(Object a, Object b) => !(a == b);

    /// <summary>
    /// This is a shallow copy: lists and other references stay shared with the original, whereas
    /// Unity copies an asset's serialized data.
    /// </summary>
    internal Object CloneAsset()
    {
        Object copy = (Object)MemberwiseClone();
        copy.id = ++lastId;
        copy.name = name + "(Clone)";
        return copy;
    }

    public static Object Instantiate(Object original) => Cloner.Instantiate(original, null, null, Quaternion.identity);

    public static Object Instantiate(Object original, Transform parent) => Cloner.Instantiate(original, parent, null, Quaternion.identity);

    public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Cloner.Instantiate(original, null, position, rotation);

    public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);

    public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Instantiate((Object)original, parent);

    public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Instantiate((Object)original, position, rotation);

    public static void Destroy(Object obj) => Engine.QueueDestroy(obj);

    public static void DestroyImmediate(Object obj) => Engine.DestroyNow(obj);

    public static void DontDestroyOnLoad(Object target)
    {
        GameObject go = target is Component c ? c.gameObject : target as GameObject;
        if (go != null)
            go.transform.root.gameObject.dontDestroy = true;
    }

    /// <summary>
    /// Only components are searched, so a GameObject or asset type gives null, though Unity can
    /// return those.
    /// </summary>
    public static Object FindObjectOfType(Type type) => Engine.FindComponents(type).Find(c => true);

    public static T[] FindObjectsOfType<T>() where T : Object => Engine.FindComponents(typeof(T)).ConvertAll(c => (T)(Object)c).ToArray();
}
