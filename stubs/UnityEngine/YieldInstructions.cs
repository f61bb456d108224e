// Stand-in for the Unity engine (not the real engine): what a coroutine can yield.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine;

public class YieldInstruction
{
}

public sealed class WaitForSeconds : YieldInstruction
{
    internal readonly float seconds;

    public WaitForSeconds(float seconds)
    {
        this.seconds = seconds;
    }
}

public sealed class WaitForEndOfFrame : YieldInstruction
{
}

public sealed class Coroutine : YieldInstruction
{
    internal enum Wait
    {
        Frame, Time, EndOfFrame, Async, Child
    }

    internal readonly MonoBehaviour owner;
    internal readonly IEnumerator routine;
    internal readonly string name;
    internal readonly List<Coroutine> waiters = new();
    internal Coroutine nested;
    internal bool done;
    internal Wait kind;
    internal int frame;
    internal double until;
    internal AsyncOperation operation;

    internal Coroutine(MonoBehaviour owner, IEnumerator routine, string name)
    {
        this.owner = owner;
        this.routine = routine;
        this.name = name;
    }
}

// Made by Application.LoadLevelAsync; Engine raises its progress and loads the scene.
public sealed class AsyncOperation : YieldInstruction
{
    internal readonly string sceneName;

    internal AsyncOperation(string sceneName)
    {
        this.sceneName = sceneName;
    }

    public float progress { get; internal set; }

    public bool isDone { get; internal set; }

    public bool allowSceneActivation { get; set; } = true;
}
