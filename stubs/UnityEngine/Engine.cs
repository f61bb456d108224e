// Stand-in for the Unity engine (not the real engine): the host's controls, the frame loop,
// scenes, messages and the object registry.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine;

public static class Engine
{
    internal const float DeltaTime = 1f / 60f;
    internal const double Epsilon = 1e-6;
    internal static double now;
    internal static int frameCount;
    internal static int screenWidth = 1920, screenHeight = 1080;
    internal static System.Random random = new();
    internal static bool building, inFrame, endOfFrameStarted, tapDown;
    internal static Vector3 mousePosition;
    internal static string pendingLoad;
    internal static readonly List<GameObject> objects = new();
    internal static readonly List<MonoBehaviour> behaviours = new();
    internal static readonly List<AsyncOperation> asyncOps = new();
    internal static readonly Dictionary<int, object[]> notifications = new();
    private static readonly Dictionary<string, Action> scenes = new();
    private static readonly Dictionary<string, Object> resources = new();
    private static readonly List<Object> destroyQueue = new();
    private static readonly Dictionary<(Type, string, int), MethodInfo> methods = new();
    private static Vector2? pendingTap;

    public static string ActiveSceneName { get; private set; } = "";

    public static string ResourcesFolder { get; set; } = DefaultResourcesFolder;

    public static IReadOnlyDictionary<int, object[]> ScheduledNotifications => notifications;

    private static string DefaultResourcesFolder => Path.Combine(AppContext.BaseDirectory, "Resources");

    public static void Reset()
    {
        foreach (GameObject go in objects)
        {
            go.destroyed = true;
            foreach (Component c in go.components)
                c.destroyed = true;
        }
        objects.Clear();
        behaviours.Clear();
        Scheduler.Clear();
        asyncOps.Clear();
        destroyQueue.Clear();
        scenes.Clear();
        resources.Clear();
        notifications.Clear();
        pendingLoad = null;
        pendingTap = null;
        tapDown = building = inFrame = false;
        mousePosition = Vector3.zero;
        now = 0;
        frameCount = 0;
        SetScreen(1920, 1080);
        Input.multiTouchEnabled = true;
        ActiveSceneName = "";
        ResourcesFolder = DefaultResourcesFolder;
    }

    public static void RegisterScene(string name, Action build) => scenes[name] = build;

    public static void RegisterResource(string path, Object asset) => resources[path] = asset;

    public static void SetScreen(int width, int height)
    {
        screenWidth = width;
        screenHeight = height;
    }

    public static void Tap(Vector2 screenPoint) => pendingTap = screenPoint;

    public static GameObject MakePrefab(GameObject go)
    {
        go.transform.Attach(null);
        go.prefab = true;
        go.dontDestroy = false;
        return go;
    }

    public static GameObject[] Roots()
    {
        List<GameObject> roots = objects.FindAll(go => go.transform.parentTf is null && !go.prefab && !go.dontDestroy);
        roots.AddRange(objects.FindAll(go => go.transform.parentTf is null && !go.prefab && go.dontDestroy));
        return roots.ToArray();
    }

    public static void LoadScene(string name)
    {
        if (!scenes.TryGetValue(name, out Action build))
            throw new ArgumentException("Scene '" + name + "' is not registered.");
        foreach (GameObject go in Roots())
        {
            if (!go.dontDestroy)
                DestroyNow(go);
        }
        ActiveSceneName = name;
        building = true;
        try
        {
            build();
        }
        finally
        {
            building = false;
        }
        foreach (GameObject go in HierarchyOrder())
            AwakenComponents(go);
    }

    /// <summary>
    /// Only Start and Update are sent each frame, with no FixedUpdate or LateUpdate, and time
    /// always advances by exactly 1/60 s, unlike Unity.
    /// </summary>
    public static void Frame()
    {
        inFrame = true;
        endOfFrameStarted = false;
        frameCount++;
        now += 1.0 / 60.0;
        if (pendingTap.HasValue)
        {
            tapDown = true;
            mousePosition = pendingTap.Value;
            pendingTap = null;
        }
        RunStarts();
        foreach (MonoBehaviour b in behaviours.ToArray())
        {
            if (b.started && !b.destroyed && b.isActiveAndEnabled)
                Message(b, "Update");
        }
        Scheduler.Resume();
        endOfFrameStarted = true;
        Scheduler.EndOfFrame();
        // Objects passed to Destroy are removed only after the end-of-frame coroutines have run,
        // so WaitForEndOfFrame code here can still see them; Unity destroys them after the Update
        // loop and before rendering.
        ProcessDestroys();
        ProcessLoads();
        tapDown = inFrame = false;
    }

    public static void Run(float seconds)
    {
        double end = now + seconds;
        do
        {
            Frame();
        }
        while (now < end - Epsilon);
    }

    public static void SendApplicationPause(bool paused) => Broadcast("OnApplicationPause", paused);

    public static void SendApplicationQuit() => Broadcast("OnApplicationQuit");

    private static void Broadcast(string message, params object[] args)
    {
        foreach (GameObject go in HierarchyOrder())
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour b && b.awoken && !b.destroyed && b.isActiveAndEnabled)
                    Message(b, message, args);
            }
        }
    }

    // Start runs once, before the first Update, for awake and enabled behaviours.
    private static void RunStarts()
    {
        bool again = true;
        while (again)
        {
            again = false;
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (b.started || !b.awoken || b.destroyed || !b.isActiveAndEnabled)
                    continue;
                b.started = again = true;
                if (Message(b, "Start") is IEnumerator routine)
                    b.StartCoroutine(routine);
            }
        }
    }

    private static void ProcessLoads()
    {
        foreach (AsyncOperation op in asyncOps.ToArray())
        {
            // Progress is simulated: it rises 0.1 per frame up to 0.9, so from 0 it reaches 0.9 on
            // the ninth frame, and the scene loads on a later frame once allowSceneActivation is
            // true. Unity's progress follows real loading.
            if (op.progress < 0.9f)
            {
                op.progress = (float)Math.Min(0.9, Math.Round(op.progress + 0.1, 1));
            }
            else if (op.allowSceneActivation)
            {
                asyncOps.Remove(op);
                LoadScene(op.sceneName);
                op.progress = 1f;
                op.isDone = true;
            }
        }
        if (pendingLoad != null)
        {
            string name = pendingLoad;
            pendingLoad = null;
            LoadScene(name);
        }
    }

    // Scene objects, then DontDestroyOnLoad ones, each tree depth first; prefabs are left out.
    internal static List<GameObject> HierarchyOrder()
    {
        List<GameObject> list = new();
        foreach (GameObject root in Roots())
            AddTree(root.transform, list, false);
        return list;
    }

    private static void AddTree(Transform t, List<GameObject> list, bool activeOnly)
    {
        list.Add(t.gameObject);
        foreach (Transform child in t.children)
        {
            if (!activeOnly || child.gameObject.activeSelf)
                AddTree(child, list, activeOnly);
        }
    }

    internal static GameObject Find(string path)
    {
        bool anchored = path.StartsWith("/");
        string[] parts = path.Trim('/').Split('/');
        foreach (GameObject go in HierarchyOrder())
        {
            if (!go.activeInHierarchy)
                continue;
            Transform t = go.transform;
            int i = parts.Length - 1;
            for (; i >= 0 && !(t is null) && t.name == parts[i]; i--)
                t = t.parentTf;
            if (i < 0 && (!anchored || t is null))
                return go;
        }
        return null;
    }

    internal static List<Component> FindComponents(Type type)
    {
        List<Component> found = new();
        foreach (GameObject go in HierarchyOrder())
        {
            if (go.activeInHierarchy)
                found.AddRange(go.components.FindAll(type.IsInstanceOfType));
        }
        return found;
    }

    /// <summary>
    /// Files found on disk always load as a TextAsset of their text, whatever their extension;
    /// Unity would return a texture, audio clip or other asset type to match the file.
    /// </summary>
    internal static Object LoadResource(string path)
    {
        if (resources.TryGetValue(path, out Object asset) && asset != null)
            return asset;
        if (string.IsNullOrEmpty(ResourcesFolder))
            return null;
        string full = Path.Combine(ResourcesFolder, path.Replace('/', Path.DirectorySeparatorChar));
        string dir = Path.GetDirectoryName(full);
        string file = Path.GetFileName(full);
        if (!Directory.Exists(dir))
            return null;
        string[] files = Directory.GetFiles(dir, file + ".*");
        Array.Sort(files, StringComparer.Ordinal);
        foreach (string f in files)
        {
            if (!f.EndsWith(".meta") && Path.GetFileNameWithoutExtension(f) == file)
                return new TextAsset(File.ReadAllText(f)) { name = file };
        }
        return null;
    }

    internal static Camera MainCamera()
    {
        Component found = FindComponents(typeof(Camera)).Find(c => ((Camera)c).enabled && c.gameObject.tag == "MainCamera");
        return (Camera)found;
    }

    // Unity's serializer gives public and [SerializeField] lists and arrays an empty value.
    internal static void Register(MonoBehaviour b)
    {
        for (Type t = b.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
        {
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                Type ft = f.FieldType;
                if (f.IsDefined(typeof(NonSerializedAttribute), false) || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false)) || f.GetValue(b) != null)
                    continue;
                if (ft.IsArray && ft.GetArrayRank() == 1)
                    f.SetValue(b, Array.CreateInstance(ft.GetElementType(), 0));
                else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
                    f.SetValue(b, Activator.CreateInstance(ft));
            }
        }
        behaviours.Add(b);
    }

    /// <summary>
    /// Only Awake is sent here. This stub never sends OnEnable or OnDisable, whereas Unity sends
    /// OnEnable after Awake and again whenever the behaviour becomes active.
    /// </summary>
    internal static void Awaken(MonoBehaviour b)
    {
        if (b.awoken || b.destroyed || building || !b.gameObject.activeInHierarchy)
            return;
        b.awoken = true;
        Message(b, "Awake");
    }

    internal static void AwakenComponents(GameObject go)
    {
        foreach (Component c in go.components.ToArray())
        {
            if (c is MonoBehaviour b)
                Awaken(b);
        }
    }

    // A GameObject's activeInHierarchy flipped: wake its subtree, or stop its coroutines.
    internal static void ActivationChanged(GameObject go, bool active)
    {
        List<GameObject> list = new();
        AddTree(go.transform, list, true);
        foreach (GameObject g in list)
        {
            if (active)
                AwakenComponents(g);
            else
                g.components.ForEach(c => { if (c is MonoBehaviour b) Scheduler.StopAll(b); });
        }
    }

    internal static MethodInfo FindMethod(Type type, string name, int argCount)
    {
        if (methods.TryGetValue((type, name, argCount), out MethodInfo found))
            return found;
        for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
        {
            foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (found == null && m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == argCount)
                    found = m;
            }
        }
        return methods[(type, name, argCount)] = found;
    }

    // As in Unity, an exception in a script is logged and the frame goes on.
    internal static object Call(MonoBehaviour b, MethodInfo m, object[] args)
    {
        try
        {
            return m.Invoke(b, BindingFlags.DoNotWrapExceptions, null, args, null);
        }
        catch (Exception e)
        {
            Debug.LogException(e);
            return null;
        }
    }

    internal static object Message(MonoBehaviour b, string name, params object[] args)
    {
        MethodInfo m = FindMethod(b.GetType(), name, args.Length);
        return m == null ? null : Call(b, m, args);
    }

    internal static void SendMessage(GameObject go, string name, object value, bool hasValue)
    {
        bool received = false;
        foreach (Component c in go.components.ToArray())
        {
            if (!(c is MonoBehaviour b) || b.destroyed)
                continue;
            MethodInfo m = (hasValue ? FindMethod(b.GetType(), name, 1) : null) ?? FindMethod(b.GetType(), name, 0);
            if (m == null)
                continue;
            received = true;
            object[] args = new object[0];
            if (m.GetParameters().Length == 1)
            {
                Type pt = m.GetParameters()[0].ParameterType;
                bool fits = value == null || pt.IsInstanceOfType(value) || !(value is IConvertible);
                args = new[] { fits ? value : Convert.ChangeType(value, pt, System.Globalization.CultureInfo.InvariantCulture) };
            }
            Call(b, m, args);
        }
        if (!received)
            Debug.LogError("SendMessage " + name + " has no receiver!");
    }

    internal static void QueueDestroy(Object obj)
    {
        if (obj != null)
            destroyQueue.Add(obj);
    }

    private static void ProcessDestroys()
    {
        while (destroyQueue.Count > 0)
        {
            Object[] due = destroyQueue.ToArray();
            destroyQueue.Clear();
            Array.ForEach(due, DestroyNow);
        }
    }

    internal static void DestroyNow(Object obj)
    {
        if (obj is null || obj.destroyed)
            return;
        if (obj is GameObject go)
        {
            foreach (Transform child in go.transform.children.ToArray())
                DestroyNow(child.gameObject);
            Array.ForEach(go.components.ToArray(), Kill);
            go.transform.Attach(null);
            objects.Remove(go);
            go.destroyed = true;
        }
        else if (obj is Component c)
        {
            if (ReferenceEquals(c, c.gameObject.transform))
            {
                Debug.LogError("Can't destroy the Transform of '" + c.name + "'.");
                return;
            }
            c.gameObject.components.Remove(c);
            Kill(c);
        }
        else
        {
            obj.destroyed = true;
        }
    }

    private static void Kill(Component c)
    {
        if (c is MonoBehaviour b)
        {
            Scheduler.StopAll(b);
            Scheduler.CancelInvokes(b);
            behaviours.Remove(b);
            if (b.awoken)
                Message(b, "OnDestroy");
        }
        c.destroyed = true;
    }
}
