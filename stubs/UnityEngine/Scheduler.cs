// Stand-in for the Unity engine (not the real engine): runs coroutines and Invoke calls on
// simulated time.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine;

internal static class Scheduler
{
    private sealed record Invocation(MonoBehaviour owner, string method, double due, int frame);

    private static readonly List<Coroutine> running = new();
    private static readonly List<Invocation> invocations = new();

    internal static void Clear()
    {
        running.ForEach(c => c.done = true);
        running.Clear();
        invocations.Clear();
    }

    /// <summary>
    /// This starts even when the owner is inactive, unlike Unity, which logs an error and starts no
    /// coroutine on an inactive object.
    /// </summary>
    internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string name)
    {
        if (routine == null)
            throw new ArgumentNullException(nameof(routine));
        Coroutine c = new(owner, routine, name);
        running.Add(c);
        Step(c);
        return c;
    }

    // Runs the coroutine to its next yield and records what it waits for.
    private static void Step(Coroutine c)
    {
        while (true)
        {
            bool more;
            try
            {
                more = c.routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                more = false;
            }
            if (c.done)
                return;
            if (!more)
            {
                Finish(c);
                return;
            }
            object y = c.routine.Current;
            c.frame = Engine.frameCount;
            c.kind = Coroutine.Wait.Frame;
            if (y is WaitForSeconds w)
            {
                c.kind = Coroutine.Wait.Time;
                c.until = Engine.now + w.seconds;
            }
            else if (y is WaitForEndOfFrame)
            {
                c.kind = Coroutine.Wait.EndOfFrame;
                c.frame = Engine.inFrame && !Engine.endOfFrameStarted ? Engine.frameCount : Engine.frameCount + 1;
            }
            else if (y is AsyncOperation op)
            {
                c.kind = Coroutine.Wait.Async;
                c.operation = op;
            }
            else if (y is Coroutine || y is IEnumerator)
            {
                Coroutine child = y as Coroutine ?? (c.nested = Start(c.owner, (IEnumerator)y, null));
                if (child.done)
                    continue;
                c.kind = Coroutine.Wait.Child;
                child.waiters.Add(c);
            }
            return;
        }
    }

    // A finished coroutine resumes at once those that waited for it.
    private static void Finish(Coroutine c)
    {
        c.done = true;
        running.Remove(c);
        foreach (Coroutine waiter in c.waiters)
        {
            if (!waiter.done && waiter.kind == Coroutine.Wait.Child)
                Step(waiter);
        }
    }

    private static void Stop(Coroutine c)
    {
        if (c.done)
            return;
        c.done = true;
        running.Remove(c);
        if (c.nested != null)
            Stop(c.nested);
    }

    private static bool Alive(Coroutine c) => !c.owner.destroyed && c.owner.gameObject.activeInHierarchy;

    internal static void Resume()
    {
        foreach (Coroutine c in running.ToArray())
        {
            if (c.done)
                continue;
            if (!Alive(c))
            {
                Stop(c);
                continue;
            }
            bool later = Engine.frameCount > c.frame;
            if (c.kind == Coroutine.Wait.Frame && later
                || c.kind == Coroutine.Wait.Time && later && Engine.now >= c.until - Engine.Epsilon
                || c.kind == Coroutine.Wait.Async && later && c.operation.isDone)
                Step(c);
        }
        foreach (Invocation i in invocations.ToArray())
        {
            if (Engine.frameCount <= i.frame || Engine.now < i.due - Engine.Epsilon || !invocations.Remove(i) || i.owner.destroyed)
                continue;
            if (Engine.FindMethod(i.owner.GetType(), i.method, 0) == null)
                Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.method + " couldn't be called.");
            else
                Engine.Message(i.owner, i.method);
        }
    }

    internal static void EndOfFrame()
    {
        foreach (Coroutine c in running.ToArray())
        {
            if (c.done || c.kind != Coroutine.Wait.EndOfFrame || c.frame > Engine.frameCount)
                continue;
            if (Alive(c))
                Step(c);
            else
                Stop(c);
        }
    }

    internal static void StopAll(MonoBehaviour owner) => Stop(owner, null);

    // Stops the owner's coroutines started with that name, or all of them for null.
    internal static void Stop(MonoBehaviour owner, string name)
    {
        foreach (Coroutine c in running.ToArray())
        {
            if (ReferenceEquals(c.owner, owner) && (name == null || c.name == name))
                Stop(c);
        }
    }

    internal static void AddInvoke(MonoBehaviour owner, string method, float delay)
    {
        invocations.Add(new Invocation(owner, method, Engine.now + delay, Engine.frameCount));
    }

    internal static void CancelInvokes(MonoBehaviour owner) => invocations.RemoveAll(i => ReferenceEquals(i.owner, owner));
}
