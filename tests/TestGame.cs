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
    static StringWriter scriptErrors = new StringWriter();

    public static void Start(params string[] args)
    {
        ResetStatics();
        Launch(args);
    }

    public static void Launch(params string[] args)
    {
        scriptErrors = new StringWriter();
        Console.SetError(scriptErrors);
        UnityEngine.Random.InitState(0);
        Host.Start(args);
        Engine.Frame();
    }

    public static void ResetStatics()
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
    /// The engine reports a script's exception and goes on, as Unity does; a test fails on it.
    /// </summary>
    public static void AssertNoScriptErrors()
    {
        Xunit.Assert.Equal(string.Empty, scriptErrors.ToString());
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
