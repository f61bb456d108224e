// Stand-in for the Unity engine (not the real engine): the base of the game's scripts, with
// coroutines and Invoke. Its messages (Awake, Start, Update, ...) are sent by Engine.
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine;

public class MonoBehaviour : Behaviour
{
    [NonSerialized] internal bool awoken, started;

    public Coroutine StartCoroutine(IEnumerator routine) => Begin(routine, null);

    public Coroutine StartCoroutine(string methodName)
    {
        MethodInfo m = Engine.FindMethod(GetType(), methodName, 0);
        if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
        {
            Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
            return null;
        }
        return Begin((IEnumerator)Engine.Call(this, m, new object[0]), methodName);
    }

    private Coroutine Begin(IEnumerator routine, string methodName)
    {
        if (go != null && go.activeInHierarchy && !destroyed)
            return Scheduler.Start(this, routine, methodName);
        Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
        return null;
    }

    public void StopCoroutine(string methodName) => Scheduler.Stop(this, methodName);

    public void Invoke(string methodName, float time) => Scheduler.AddInvoke(this, methodName, time);
}
