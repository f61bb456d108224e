/*
 * Builds the objects for the scenes before gameplay and the persistent object.
 * MakePersistentObject gives it the language, global-variable, tips and notification components,
 * and fills the gameplay icon list. Each Build method makes its scene's canvas and objects and
 * sets the inspector values and links that the scripts read.
 */
using UnityEngine;
using UnityEngine.UI;
using static SceneTools;

/// <summary>
/// The persistent object and the scenes before gameplay: the splash "Preload", "MainMenu" and
/// "LoadingScene", with the objects and inspector values the editor holds for them.
/// </summary>
public static class MenuScenes
{
    /// <summary>
    /// The object that lives through every scene, with its icon prefabs in mode order.
    /// </summary>
    public static void MakePersistentObject()
    {
        // The object is made by its constructor, not through Make, so it sits at the root with no
        // RectTransform.
        GameObject persistent = new GameObject("GlobalVariables");
        persistent.AddComponent<LanguageManager>();
        GlobalVariables globalVariables = persistent.AddComponent<GlobalVariables>();
        persistent.AddComponent<TipsManager>();
        persistent.AddComponent<NotificationsManager>();

        // The bound is inclusive, giving eleven icons, so the list index equals the mode number:
        // listOfGameplayIcons[3] is the icon for mode 3.
        for (int mode = 0; mode <= 10; mode++)
        {
            GameObject icon = MakeUI("GameplayIcon" + mode, null);
            Image iconImage = MakeUI("IconAnimation", icon.transform, typeof(Image), typeof(Animator)).GetComponent<Image>();
            iconImage.sprite = Sprite.Create(new Texture2D(128, 128), new Rect(0f, 0f, 128f, 128f), new Vector2(0.5f, 0.5f));
            // Host.Show prints this sprite name for any enabled Image showing it.
            iconImage.sprite.name = "ModeIcon" + mode;
            globalVariables.listOfGameplayIcons.Add(Engine.MakePrefab(icon));
        }
    }

    public static void BuildPreload()
    {
        GameObject loading = MakeUI("Loading", null);
        // The inner Image shares the outer object's name and starts empty; Host.Show reports its
        // fill while it stays below 1.
        MakeUI("Loading", loading.transform, typeof(Image)).GetComponent<Image>().fillAmount = 0f;
        Make("CrossPromotion", null, typeof(CrossPromotion)).GetComponent<CrossPromotion>().loadingSeconds = 0.8f;
        Make("Preload", null, typeof(Preload));
    }

    public static void BuildMainMenu()
    {
        GameObject canvas = MakeUI("MenuCanvas", null, typeof(MenuManager));
        MenuManager menuManager = canvas.GetComponent<MenuManager>();

        GameObject mainPanel = MakeUI("MainPanel", canvas.transform);
        MakeText("Title", mainPanel.transform, "Main menu");
        MakeUI("NewBadge", mainPanel.transform, typeof(Image));

        GameObject settingsPanel = MakePanel("SettingsPanel", canvas.transform);
        RectTransform settingsRect = settingsPanel.GetComponent<RectTransform>();
        // Insets the settings panel 40 units from each edge of the canvas.
        settingsRect.offsetMin = new Vector2(40f, 40f);
        settingsRect.offsetMax = new Vector2(-40f, -40f);
        MakeText("Title", settingsPanel.transform, "Settings");

        // Both lambdas capture the same panel and menu manager, so the settings button and close
        // button open and close one popup.
        MakeButton("SettingsButton", mainPanel.transform, () => menuManager.ShowPopUpMenu(settingsPanel));
        MakeButton("CloseButton", settingsPanel.transform, () => menuManager.ClosePopUpMenu(settingsPanel));
    }

    public static void BuildLoadingScene()
    {
        GameObject canvas = MakeUI("Canvas", null);
        // The loading controller and the loading scene share one object, and the scene gets its
        // link to the controller directly below.
        GameObject screen = MakeUI("LoadingScreen", canvas.transform, typeof(LoadingControler), typeof(LoadingScene));

        LoadingControler loadingControler = screen.GetComponent<LoadingControler>();
        loadingControler.gameplayIconHolder = MakeUI("IconHolder", screen.transform).transform;
        loadingControler.gameplayTypeText = MakeText("ModeText", screen.transform);

        LoadingScene loadingScene = screen.GetComponent<LoadingScene>();
        loadingScene.loadingControler = loadingControler;
        loadingScene.tipsTextHolder = MakeText("TipsText", screen.transform);
        loadingScene.tipsTextHolder.tag = "UpperCase";
        loadingScene.loadingAnimator = MakeUI("TipsHolder", screen.transform, typeof(Animator)).GetComponent<Animator>();
        loadingScene.fakeLoadingProgressBar = MakeUI("ProgressBar", screen.transform, typeof(Image)).GetComponent<Image>();
        // The progress bar starts empty, matching the "0%" text.
        loadingScene.fakeLoadingProgressBar.fillAmount = 0f;
        loadingScene.percentageText = MakeText("PercentageText", screen.transform, "0%");
    }
}
