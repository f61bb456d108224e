using System;
using System.Globalization;
using System.IO;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Does the engine's part for the game's scripts: registers the scenes, makes the persistent
/// object, starts a scene and carries out input lines.
/// </summary>
public static class Host
{
    public const string GameplaySceneName = "Gameplay";

    /// <summary>
    /// A fresh engine with the game's scenes, resources and persistent object.
    /// </summary>
    public static void Setup()
    {
        Engine.Reset();
        Engine.ResourcesFolder = Path.Combine(AppContext.BaseDirectory, "Resources");
        Engine.RegisterScene("Preload", MenuScenes.BuildPreload);
        Engine.RegisterScene("MainMenu", MenuScenes.BuildMainMenu);
        Engine.RegisterScene("LoadingScene", MenuScenes.BuildLoadingScene);
        Engine.RegisterScene(GameplaySceneName, GameplayScene.Build);
        MenuScenes.MakePersistentObject();
    }

    /// <summary>
    /// Starts the named scene on a fresh engine.
    /// </summary>
    public static void Start(string[] args)
    {
        Setup();
        Load(args);
    }

    /// <summary>
    /// Loads the named scene, with the menu's choice of mode, world and level when given.
    /// </summary>
    static void Load(string[] args)
    {
        if (args.Length >= 4)
        {
            GlobalVariables.gameMode = int.Parse(args[1]);
            GlobalVariables.selectedWorld = int.Parse(args[2]);
            GlobalVariables.selectedLevel = int.Parse(args[3]);
        }
        Engine.LoadScene(args.Length > 0 ? args[0] : "Preload");
    }

    /// <summary>
    /// Carries out one input line; returns false on quit. A line naming no active object throws.
    /// </summary>
    public static bool Execute(string line, TextWriter output)
    {
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
            return true;

        switch (words[0])
        {
            case "wait":
                Engine.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
                break;
            case "tap":
                Engine.Tap(TapPoint(words));
                Engine.Frame();
                break;
            case "click":
                Click(words[1]);
                Engine.Frame();
                break;
            case "event":
                GameObject target = Find(words[1]);
                if (words.Length > 3)
                    target.SendMessage(words[2], words[3]);
                else
                    target.SendMessage(words[2]);
                Engine.Frame();
                break;
            case "load":
                Load(words[1..]);
                Engine.Frame();
                break;
            case "background":
                Engine.SendApplicationPause(true);
                break;
            case "foreground":
                Engine.SendApplicationPause(false);
                break;
            case "quit":
                Engine.SendApplicationQuit();
                return false;
            case "show":
                output.Write(Show());
                break;
            default:
                output.WriteLine("unknown command: " + words[0]);
                break;
        }
        return true;
    }

    /// <summary>
    /// "tap X Y" is a screen point; "tap NAME" is where that object is on screen.
    /// </summary>
    static Vector2 TapPoint(string[] words)
    {
        if (words.Length > 2)
            return new Vector2(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture));

        GameObject target = Find(words[1]);
        BoxCollider2D box = target.GetComponentInChildren<BoxCollider2D>();
        Vector3 position = box != null ? box.transform.position : target.transform.position;
        return Camera.main.WorldToScreenPoint(position);
    }

    /// <summary>
    /// The active object at path; a last part that is a number picks that child of the object
    /// before it, e.g. "ChoicesHolder/1" for the second of several "Choice(Clone)" buttons.
    /// </summary>
    static GameObject Find(string path)
    {
        GameObject found = GameObject.Find(path);
        int slash = path.LastIndexOf('/');
        int index;
        if (found == null && slash > 0 && int.TryParse(path.Substring(slash + 1), out index))
        {
            GameObject parent = GameObject.Find(path.Substring(0, slash));
            if (parent != null && index < parent.transform.childCount)
                found = parent.transform.GetChild(index).gameObject;
        }
        if (found == null)
            throw new ArgumentException("no active object at " + path);
        return found;
    }

    /// <summary>
    /// A click on an active, enabled button; any other is lost, as on a device.
    /// </summary>
    static void Click(string path)
    {
        Button button = Find(path).GetComponent<Button>();
        if (button != null && button.gameObject.activeInHierarchy && button.enabled && button.interactable)
            button.onClick.Invoke();
    }

    /// <summary>
    /// The scene, the texts, pictures and bars on screen, animation states, open panels and
    /// scheduled reminders.
    /// </summary>
    public static string Show()
    {
        StringBuilder shown = new StringBuilder();
        shown.AppendLine("scene " + Engine.ActiveSceneName);
        foreach (GameObject root in Engine.Roots())
            ShowObject(root.transform, root.name, shown);
        foreach (var reminder in Engine.ScheduledNotifications)
            shown.AppendLine("reminder " + reminder.Key + " in " + reminder.Value[0] + "s: " + reminder.Value[1]);
        return shown.ToString();
    }

    static void ShowObject(Transform shownTransform, string path, StringBuilder shown)
    {
        if (!shownTransform.gameObject.activeSelf)
            return;

        Text text = shownTransform.GetComponent<Text>();
        TextMeshProUGUI textMesh = shownTransform.GetComponent<TextMeshProUGUI>();
        Image image = shownTransform.GetComponent<Image>();
        LayoutElement layout = shownTransform.GetComponent<LayoutElement>();
        Menu menu = shownTransform.GetComponent<Menu>();
        if (text != null && !string.IsNullOrEmpty(text.text))
            shown.AppendLine(path + ": " + text.text);
        if (textMesh != null && !string.IsNullOrEmpty(textMesh.text))
            shown.AppendLine(path + ": " + textMesh.text);
        RawImage rawImage = shownTransform.GetComponent<RawImage>();
        if (image != null && image.enabled && image.fillAmount < 1f)
            shown.AppendLine(path + " fill " + image.fillAmount.ToString("0.00", CultureInfo.InvariantCulture));
        if (image != null && image.enabled && image.sprite != null)
            shown.AppendLine(path + " sprite " + image.sprite.name + (image.color == Color.black ? " (black)" : ""));
        if (rawImage != null && rawImage.texture != null)
            shown.AppendLine(path + " part at " + rawImage.uvRect.x.ToString("0.000", CultureInfo.InvariantCulture) + ", " + rawImage.uvRect.y.ToString("0.000", CultureInfo.InvariantCulture));
        if (layout != null && layout.minWidth > 0f)
            shown.AppendLine(path + " width " + layout.minWidth.ToString("0", CultureInfo.InvariantCulture));
        Animator animator = shownTransform.GetComponent<Animator>();
        if (menu != null)
            shown.AppendLine(path + " open " + menu.IsOpen);
        else if (animator != null && animator.enabled && animator.currentState != string.Empty)
            shown.AppendLine(path + " [" + animator.currentState + "]");

        foreach (Transform child in shownTransform)
            ShowObject(child, path + "/" + child.name, shown);
    }
}
