/*
 * Tests the start-up flow through the host. Each test calls TestGame.Start, which restores the
 * game's statics and launches a named scene, then drives it with TestGame.Run lines such as wait,
 * click, event, background, foreground and quit, and reads scene objects and statics. Any static a
 * test sets by hand is set after Start, because Start's reset would overwrite it. Dispose then
 * fails the test if a script reported an error since the last launch.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The splash, the menu panels, the loading screen and the reminders, through the host's scenes.
/// </summary>
public class StartTests : IDisposable
{
    /// <summary>
    /// xUnit makes a new instance for each test and disposes it afterwards, so an error from any
    /// step of the test fails it here.
    /// </summary>
    public void Dispose()
    {
        TestGame.AssertNoScriptErrors();
    }

    [Fact]
    public void SplashFollowsProgressReplaysAFastLoadAndOpensTheMainMenu()
    {
        TestGame.Start("Preload");
        Image bar = TestGame.Find<Image>("Loading/Loading");

        TestGame.Run("wait 0.65");
        // At 0.65 s the bar mirrors CrossPromotion.progress to three decimal places and is past
        // half but not yet full.
        Assert.Equal(CrossPromotion.progress, bar.fillAmount, 3);
        Assert.InRange(bar.fillAmount, 0.5f, 0.95f);

        // Loading took under 1 s: the bar starts again from empty.
        TestGame.Run("wait 0.3");
        // At 0.95 s the lower bound of 0.01 shows the replay has already moved off zero.
        Assert.InRange(bar.fillAmount, 0.01f, 0.5f);

        TestGame.Run("wait 1.5");
        Assert.Equal("MainMenu", Engine.ActiveSceneName);
        Assert.True(FakeLoading.showFakeLoading);
    }

    [Fact]
    public void SplashAfterASlowLoadIsNotReplayed()
    {
        TestGame.Start("Preload");
        GameObject.Find("CrossPromotion").GetComponent<CrossPromotion>().loadingSeconds = 2f;
        Image bar = TestGame.Find<Image>("Loading/Loading");

        float lastFill = 0f;
        for (int frame = 0; frame < 150; frame++)
        {
            Engine.Frame();
            // The fill may stay equal between frames but must never drop, which is what a replay
            // from empty would cause.
            Assert.True(bar.fillAmount >= lastFill);
            lastFill = bar.fillAmount;
        }
        TestGame.Run("wait 0.5");
        Assert.Equal("MainMenu", Engine.ActiveSceneName);
    }

    [Fact]
    public void SplashWithAnInterstitialReadyShowsItAndLoadsNoScene()
    {
        TestGame.Start("Preload");
        ZenvirixCMS.startInterstitialReady = true;
        StringWriter log = new StringWriter();
        TextWriter console = Console.Out;
        // The interstitial call is detected only through console output, so standard output is
        // captured for the wait and restored in finally even if the wait throws.
        Console.SetOut(log);
        try
        {
            TestGame.Run("wait 4");
        }
        finally
        {
            Console.SetOut(console);
        }

        // After 4 s, longer than the whole splash in the first test, the scene is still Preload
        // and the fake loading flag stays false.
        Assert.Equal("Preload", Engine.ActiveSceneName);
        Assert.Contains("ShowStartInterstitial", log.ToString());
        Assert.False(FakeLoading.showFakeLoading);
    }

    [Fact]
    public void MenuPanelOpensClosesAndIsDisabledByItsAnimationEvents()
    {
        TestGame.Start("MainMenu");
        TestGame.Run("click MenuCanvas/MainPanel/SettingsButton");
        GameObject panel = GameObject.Find("MenuCanvas/SettingsPanel");
        Assert.True(panel.GetComponent<Animator>().GetBool("IsOpen"));
        // Zero offsets at both corners mean the opened panel is stretched exactly over its
        // parent's rectangle.
        Assert.Equal(Vector2.zero, panel.GetComponent<RectTransform>().offsetMin);
        Assert.Equal(Vector2.zero, panel.GetComponent<RectTransform>().offsetMax);

        // DisableObject leaves an unknown name alone and deactivates an active object.
        TestGame.Run("event MenuCanvas/SettingsPanel DisableObject NoSuchObject", "event MenuCanvas/SettingsPanel DisableObject NewBadge");
        // GameObject.Find skips inactive objects, so NewBadge is gone, while Title, another child
        // of MainPanel, shows that only the named object was touched.
        Assert.Null(GameObject.Find("MainPanel/NewBadge"));
        Assert.NotNull(GameObject.Find("MainPanel/Title"));

        TestGame.Run("click SettingsPanel/CloseButton");
        // Closing clears IsOpen but leaves the panel active; it is deactivated only when the
        // ResetObject animation event fires.
        Assert.False(panel.GetComponent<Menu>().IsOpen);
        Assert.True(panel.activeSelf);
        TestGame.Run("event MenuCanvas/SettingsPanel ResetObject");
        Assert.False(panel.activeSelf);
    }

    [Fact]
    public void LoadingScreenShowsTipIconAndModeNameThenFillsAndLoadsTheLevel()
    {
        // Mode argument 1 selects Time Attack and its icon prefab, GameplayIcon1.
        TestGame.Start("LoadingScene", "1", "0", "0");
        Text tip = TestGame.Find<Text>("LoadingScreen/TipsText");
        Assert.NotEqual(string.Empty, tip.text);
        Assert.Equal(tip.text.ToUpper(), tip.text);
        Assert.Equal("Time Attack", TestGame.Find<Text>("LoadingScreen/ModeText").text);
        Transform icon = GameObject.Find("LoadingScreen/IconHolder").transform.GetChild(0);
        Assert.Equal("GameplayIcon1(Clone)", icon.name);

        TestGame.Run("event LoadingScreen IconPlayFirst");
        Assert.True(icon.GetChild(0).GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("First"));

        TestGame.Run("wait 1");
        Text percentage = TestGame.Find<Text>("LoadingScreen/PercentageText");
        // After 1 s of a load that reaches 100% by 3 s, the percentage lies between 20 and 60; the
        // level itself is loaded only 1.5 s after the bar is full.
        Assert.InRange(int.Parse(percentage.text.TrimEnd('%')), 20, 60);
        TestGame.Run("wait 2");
        Assert.Equal("100%", percentage.text);
        Assert.Equal("LoadingScene", Engine.ActiveSceneName);
        TestGame.Run("wait 1.5");
        Assert.Equal(GlobalVariables.sceneToLoad, Engine.ActiveSceneName);
    }

    [Fact]
    public void LoadingScreenNamesEveryModeWithItsIcon()
    {
        string[] names = { "Classic", "Time Attack", "Pictures", "Silhouettes", "Jumbled Words", "Flashlight", "Scene Parts", "Find the Difference", "Mosaic", "Memory Game", "Story" };
        // Modes 0 to 10 match the eleven names by index; each Start resets statics, so one
        // iteration cannot leak into the next.
        for (int mode = 0; mode <= 10; mode++)
        {
            TestGame.Start("LoadingScene", mode.ToString(), "0", "0");
            Assert.Equal(names[mode], TestGame.Find<Text>("LoadingScreen/ModeText").text);
            Assert.Equal("GameplayIcon" + mode + "(Clone)", GameObject.Find("LoadingScreen/IconHolder").transform.GetChild(0).name);
        }

        // A label tagged "UpperCase" shows the name in capitals.
        TestGame.Start("LoadingScene", "9", "0", "0");
        LoadingControler loadingControler = TestGame.Find<LoadingControler>("LoadingScreen");
        // The tag is changed after the scene has already set the label, so SetGameplayIconAndText
        // is called again to apply it; mode 9 gives Memory Game.
        loadingControler.gameplayTypeText.tag = "UpperCase";
        loadingControler.SetGameplayIconAndText();
        Assert.Equal("MEMORY GAME", loadingControler.gameplayTypeText.text);
    }

    [Fact]
    public void RemindersAreScheduledInTheBackgroundAndCancelledOnReturn()
    {
        TestGame.Start("MainMenu");
        TestGame.Run("background");
        // Going to the background schedules three reminders under consecutive ids; the first one's
        // values are the string 86400 and the message text.
        Assert.Equal(new[] { 11223310, 11223311, 11223312 }, Engine.ScheduledNotifications.Keys);
        Assert.Equal("86400", Engine.ScheduledNotifications[11223310][0]);
        Assert.Equal("New objects are hidden in your rooms!", Engine.ScheduledNotifications[11223310][1]);

        TestGame.Run("foreground");
        // Returning to the foreground cancels them all, and quitting schedules the same three
        // again.
        Assert.Empty(Engine.ScheduledNotifications);

        TestGame.Run("quit");
        Assert.Equal(3, Engine.ScheduledNotifications.Count);
    }

    [Fact]
    public void RemindersAreNotScheduledWhenTurnedOffOrMissingForTheLanguage()
    {
        TestGame.Start("MainMenu");
        // With reminders turned off, neither background nor quit schedules anything.
        GlobalVariables.notificationsOn = false;
        TestGame.Run("background", "quit");
        Assert.Empty(Engine.ScheduledNotifications);

        GlobalVariables.notificationsOn = true;
        // After an unknown language code, ChangeNotificationsAccordingToLanguage is called so the
        // manager acts on it, and the background then schedules nothing.
        LanguageManager.selectedLanguage = "xx";
        NotificationsManager notifications = GameObject.Find("GlobalVariables").GetComponent<NotificationsManager>();
        notifications.ChangeNotificationsAccordingToLanguage();
        TestGame.Run("background");
        Assert.Empty(Engine.ScheduledNotifications);
    }
}
