using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Starts the game through the host as a new process would: the game's and plug-ins' statics back
/// to the values they had before the first start, then the host's start.
/// </summary>
public static class TestGame
{
    static Dictionary<FieldInfo, object> firstValues;

    public static void Start(params string[] args)
    {
        if (firstValues == null)
        {
            firstValues = new Dictionary<FieldInfo, object>();
            foreach (Assembly assembly in new[] { typeof(GlobalVariables).Assembly, typeof(CrossPromotion).Assembly })
            {
                foreach (Type type in assembly.GetTypes())
                {
                    if (type.IsGenericTypeDefinition)
                        continue;
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                    {
                        if (!field.IsLiteral && !field.IsInitOnly)
                            firstValues[field] = Copy(field.GetValue(null));
                    }
                }
            }
        }
        foreach (KeyValuePair<FieldInfo, object> first in firstValues)
            first.Key.SetValue(null, Copy(first.Value));

        Host.Start(args);
        Engine.Frame();
    }

    static object Copy(object value)
    {
        if (value is Array array)
            return array.Clone();
        if (value is IList list && value.GetType().IsGenericType)
            return Activator.CreateInstance(value.GetType(), list);
        return value;
    }

    /// <summary>
    /// Carries out input lines as the host reads them; returns what they print.
    /// </summary>
    public static string Run(params string[] lines)
    {
        StringWriter output = new StringWriter();
        foreach (string line in lines)
            Host.Execute(line, output);
        return output.ToString();
    }

    public static T Find<T>(string path) where T : Component
    {
        return GameObject.Find(path).GetComponent<T>();
    }
}
