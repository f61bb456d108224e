// Stand-in for the Unity engine (not the real engine): Instantiate's deep copy of a hierarchy,
// with references inside the copied hierarchy pointed at the copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine;

internal static class Cloner
{
    internal static Object Instantiate(Object original, Transform parent, Vector3? position, Quaternion rotation)
    {
        if (original == null)
            throw new ArgumentException("The Object you want to instantiate is null.");
        GameObject source = original is Component oc ? oc.gameObject : original as GameObject;
        if (source == null)
            return original.CloneAsset();
        Dictionary<object, object> map = new(ReferenceEqualityComparer.Instance);
        List<Component> sources = new();
        GameObject copy = CopyTree(source, map, sources);
        copy.name = source.name + "(Clone)";
        sources.ForEach(c => CopyFields(c, map[c], c.GetType(), map));
        copy.transform.Attach(parent);
        if (position.HasValue)
        {
            copy.transform.position = position.Value;
            copy.transform.rotation = rotation;
        }
        List<GameObject> created = new();
        CollectTree(copy.transform, created);
        foreach (GameObject go in created)
        {
            foreach (Component c in go.components)
            {
                if (c is MonoBehaviour b)
                    Engine.Register(b);
            }
        }
        created.ForEach(Engine.AwakenComponents);
        return original is Component ? (Object)map[original] : copy;
    }

    private static GameObject CopyTree(GameObject source, Dictionary<object, object> map, List<Component> sources)
    {
        GameObject copy = new(source.name, source.transform is RectTransform);
        copy.tag = source.tag;
        copy.layer = source.layer;
        copy.active = source.active;
        map[source] = copy;
        foreach (Component c in source.components)
        {
            Component d = copy.transform;
            if (!ReferenceEquals(c, source.transform))
                copy.Attach(d = (Component)Activator.CreateInstance(c.GetType(), true));
            map[c] = d;
            sources.Add(c);
        }
        foreach (Transform child in source.transform.children)
            CopyTree(child.gameObject, map, sources).transform.Attach(copy.transform);
        return copy;
    }

    private static void CollectTree(Transform t, List<GameObject> list)
    {
        list.Add(t.gameObject);
        foreach (Transform child in t.children)
            CollectTree(child, list);
    }

    private static void CopyFields(object source, object target, Type type, Dictionary<object, object> map)
    {
        for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
        {
            // Every instance field not marked [NonSerialized] is copied, private ones included,
            // whereas Unity's Instantiate copies only serialized fields (public or
            // [SerializeField]) and leaves the others at their initial values.
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (!f.IsDefined(typeof(NonSerializedAttribute), false))
                    f.SetValue(target, Map(f.GetValue(source), map));
            }
        }
    }

    // Objects inside the copy map to their copies, others stay; lists, arrays and the game's
    // [Serializable] classes and structs are copied.
    private static object Map(object value, Dictionary<object, object> map)
    {
        if (value == null || value is string || value is Type)
            return value;
        if (map.TryGetValue(value, out object mapped))
            return mapped;
        Type t = value.GetType();
        if (value is Object)
            return value;
        // Unity does not serialize delegates; here they are carried over, with targets inside the
        // copy pointed at their copies.
        if (value is Delegate d)
            return MapDelegate(d, map);
        if (t.IsArray && t.GetArrayRank() == 1)
        {
            Array a = (Array)value;
            Array copy = Array.CreateInstance(t.GetElementType(), a.Length);
            map[value] = copy;
            for (int i = 0; i < a.Length; i++)
                copy.SetValue(Map(a.GetValue(i), map), i);
            return copy;
        }
        if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
        {
            IList list = (IList)Activator.CreateInstance(t);
            map[value] = list;
            foreach (object item in (IList)value)
                list.Add(Map(item, map));
            return list;
        }
        if (!t.IsDefined(typeof(SerializableAttribute), false) || t.Assembly == typeof(object).Assembly || t.IsPrimitive || t.IsEnum)
            return value;
        object clone = RuntimeHelpers.GetUninitializedObject(t);
        // Through the map, two fields that share one [Serializable] class instance still share one
        // copy; Unity's serializer stores such classes by value, so each field would get its own
        // copy.
        if (!t.IsValueType)
            map[value] = clone;
        CopyFields(value, clone, t, map);
        return clone;
    }

    private static Delegate MapDelegate(Delegate d, Dictionary<object, object> map)
    {
        Delegate result = null;
        foreach (Delegate part in d.GetInvocationList())
        {
            bool inside = part.Target is Object o && map.ContainsKey(o);
            result = Delegate.Combine(result, inside ? Delegate.CreateDelegate(part.GetType(), map[part.Target], part.Method) : part);
        }
        return result;
    }
}
