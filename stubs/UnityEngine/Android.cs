// Stand-in for the Unity engine (not the real engine): the Java bridge, reaching only a stand-in
// of the game's Android activity. Any other class, field or method throws, as a missing Java
// member does.
using System;

namespace UnityEngine;

public class AndroidJavaObject : IDisposable
{
    private readonly bool isPlayerClass, isActivity;

    internal AndroidJavaObject(string className, bool activity)
    {
        if (!activity && className != "com.unity3d.player.UnityPlayer")
            throw new Exception("java.lang.ClassNotFoundException: " + className);
        isPlayerClass = !activity;
        isActivity = activity;
    }

    public T GetStatic<T>(string fieldName)
    {
        if (isPlayerClass && fieldName == "currentActivity" && typeof(T) == typeof(AndroidJavaObject))
            return (T)(object)new AndroidJavaObject(null, true);
        throw new Exception("java.lang.NoSuchFieldError: " + fieldName);
    }

    // The activity keeps SendNotification {timeOffset, message, id} under id until cancelled.
    public void Call(string methodName, params object[] args)
    {
        if (isActivity && methodName == "SendNotification" && args.Length == 3)
            Engine.notifications[Convert.ToInt32(args[2])] = (object[])args.Clone();
        else if (isActivity && methodName == "CancelNotification" && args.Length == 1)
            Engine.notifications.Remove(Convert.ToInt32(args[0]));
        else
            throw new Exception("java.lang.NoSuchMethodError: " + methodName);
    }

    public void Dispose()
    {
    }
}

public class AndroidJavaClass : AndroidJavaObject
{
    public AndroidJavaClass(string className) : base(className, false)
    {
    }
}
