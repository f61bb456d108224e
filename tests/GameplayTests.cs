/*
 * Drives the hidden-object level end to end. Each test starts the gameplay scene through TestGame
 * with the mode, a fixed "0" and the level, then feeds it scripted input with TestGame.Run: "tap"
 * on an object name or a screen point, "click" on a UI path, or "wait" in seconds. It then reads
 * the outcome from the GameplayManager.gameplayManager and LevelControler.Instance singletons. The
 * Shown and Entries helpers reduce a hidden object and its list entry to the same string in every
 * mode, so offered objects and shown entries can be compared as sorted lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The hidden-object level: setup in every mode, finding, hints, pause, time attack and level end,
/// in the host's gameplay scene.
/// </summary>
public class GameplayTests : IDisposable
{
    /// <summary>
    /// xUnit makes a new instance for each test and disposes it afterwards, so every test ends with
    /// this check, even when its own asserts pass.
    /// </summary>
    public void Dispose()
    {
        TestGame.AssertNoScriptErrors();
    }

    /// <summary>
    /// Gives one single-value row for each mode from 0 to last inclusive; for example, Modes(10)
    /// gives eleven rows, 0 to 10.
    /// </summary>
    public static IEnumerable<object[]> Modes(int last)
    {
        return Enumerable.Range(0, last + 1).Select(mode => new object[] { mode });
    }

    /// <summary>
    /// The manager is read from its static field after Start returns, so it is the one the newly
    /// started scene set up.
    /// </summary>
    static GameplayManager StartLevel(int mode, int level = 0)
    {
        TestGame.Start(Host.GameplaySceneName, mode.ToString(), "0", level.ToString());
        return GameplayManager.gameplayManager;
    }

    /// <summary>
    /// The flag is set after ResetStatics and before Launch, so the level is built with it on.
    /// </summary>
    static GameplayManager StartAmazonLevel(int mode)
    {
        TestGame.ResetStatics();
        GlobalVariables.isAmazon = true;
        TestGame.Launch(Host.GameplaySceneName, mode.ToString(), "0", "0");
        return GameplayManager.gameplayManager;
    }

    /// <summary>
    /// Mode 6 keeps the tappable collider on the scene-part image, and every other mode keeps it on
    /// the object sprite. A path that is not there makes Find return null, and the GetComponent
    /// call then throws.
    /// </summary>
    static Collider2D ColliderOf(ObjectProperties hiddenObject, int mode)
    {
        string path = mode == 6 ? "AnimationHolder/RawImageHolder/ScenePartImage" : "AnimationHolder/ObjectSprite";
        return hiddenObject.transform.Find(path).GetComponent<Collider2D>();
    }

    /// <summary>
    /// What an offered entry of this mode shows for an object.
    /// </summary>
    static string Shown(ObjectProperties hiddenObject, int mode)
    {
        // Modes 2 and 3 compare sprite names and mode 4 compares the anagram. Mode 6 compares the
        // corner of the raw image three first-children down, and every other mode compares the
        // translation.
        switch (mode)
        {
            case 2:
            case 3: return hiddenObject.objectSprite.name;
            case 4: return hiddenObject.anagram;
            case 6: return Corner(hiddenObject.transform.GetChild(0).GetChild(0).GetChild(0).GetComponent<RawImage>().uvRect);
            default: return hiddenObject.translation;
        }
    }

    static string Shown(HiddenObjectInterface entry, int mode)
    {
        // Mode 4 has no case of its own here, so its entry is read from the text, which must then
        // hold the anagram that the object side returns.
        switch (mode)
        {
            case 2:
            case 3: return entry.hiddenObjectImage.sprite.name;
            case 6: return Corner(entry.hiddenObjectRawImage.uvRect);
            default: return entry.hiddenObjectText.text;
        }
    }

    /// <summary>
    /// A scene part is identified only by the x and y of its uv rectangle; for example, a rect at
    /// (0.25, 0.5) gives "0.25 0.5". Both sides are formatted the same way, so the strings match
    /// whatever the culture.
    /// </summary>
    static string Corner(Rect uvRect)
    {
        return uvRect.x + " " + uvRect.y;
    }

    static List<HiddenObjectInterface> Entries()
    {
        List<HiddenObjectInterface> entries = new List<HiddenObjectInterface>();
        // Enumerating the holder walks a copy of its children, and a child without a
        // HiddenObjectInterface adds null.
        foreach (Transform entry in LevelControler.Instance.hiddenObjectsHolderInterface)
            entries.Add(entry.GetComponent<HiddenObjectInterface>());
        return entries;
    }

    static float BonusBarWidth()
    {
        // The bar's length is read from its LayoutElement minWidth and not from the image's fill.
        // The tests expect it to shrink over time and to reach 0 when the bonus window ends.
        return LevelControler.Instance.bonusPointsTimeBar.GetComponent<LayoutElement>().minWidth;
    }

    [Theory]
    [MemberData(nameof(Modes), 10)]
    public void SetupKeepsTheModesPanelsAndOffersTheChosenObjects(int mode)
    {
        GameplayManager game = StartLevel(mode);
        LevelControler level = LevelControler.Instance;

        Assert.True(game.gameStarted);
        // Each mode keeps only its own panels: the story canvas for 10, the time-attack timer for
        // 1, the plain timer for all but 1 and 10, the frame for 7, the flashlight for 5 and the
        // mosaic for 8.
        Assert.Equal(mode == 10, level.storyCanvas != null);
        Assert.Equal(mode == 1, level.timeAttackTimerHolder != null);
        Assert.Equal(mode != 1 && mode != 10, level.timerHolder != null);
        Assert.Equal(mode == 7, level.findTheDifferenceFrameHolder != null);
        Assert.Equal(mode == 5, game.flashLightHolder != null);
        Assert.Equal(mode == 8, level.mosaicGamePanelHolder != null);
        // Modes 8 and above offer no hidden objects, so the remaining checks do not apply to them.
        if (mode >= 8)
        {
            Assert.Empty(game.currentHiddenObjects);
            return;
        }

        // The chosen objects are the offered ones plus those still waiting. Distinct makes a
        // duplicate fail the count of 14 in time attack or 5 in the other modes.
        List<ObjectProperties> chosen = game.currentHiddenObjects.Concat(game.remainingHiddenObjectsList).ToList();
        Assert.Equal(mode == 1 ? 14 : 5, chosen.Distinct().Count());
        // Only offered objects have an enabled collider, so a tap on any other object cannot hit
        // it. Null slots in the list are skipped.
        foreach (ObjectProperties hiddenObject in game.listOfAllHiddenObjects.Where(o => o != null))
            Assert.Equal(game.currentHiddenObjects.Contains(hiddenObject), ColliderOf(hiddenObject, mode).enabled);

        // Find the difference offers all five objects at once, each within a quarter screen width
        // less 0.3 of the camera's x.
        if (mode == 7)
        {
            Assert.Equal(5, game.currentHiddenObjects.Count);
            float cameraX = Camera.main.transform.position.x;
            Assert.All(chosen, o => Assert.True(Mathf.Abs(o.transform.position.x - cameraX) <= game.halfScreenWidth / 2f - 0.3f));
            Assert.Equal("/5", level.findTheDifferenceRequirementText.text);
            return;
        }

        // Modes 2, 3 and 6 offer three objects at a time and the other modes offer four.
        int offered = mode == 2 || mode == 3 || mode == 6 ? 3 : 4;
        Assert.Equal(offered, game.currentHiddenObjects.Count);
        // Both sides are sorted, so the order of the entries does not matter, only that they match
        // the offered objects one for one.
        Assert.Equal(game.currentHiddenObjects.Select(o => Shown(o, mode)).OrderBy(s => s), Entries().Select(e => Shown(e, mode)).OrderBy(s => s));
        if (mode == 1)
            Assert.Equal(2, level.timeAttackTimerHolder.minutes);
        if (mode == 2)
            Assert.All(chosen, o => Assert.NotNull(o.objectSprite));
        if (mode == 3)
        {
            Assert.All(chosen, o => Assert.True(o.isSilhouette));
            Assert.All(Entries(), e => Assert.Equal(Color.black, e.hiddenObjectImage.color));
        }
        if (mode == 4)
        {
            // Every anagram has the same letters as its translation, once both are sorted, but is
            // never the translation itself.
            Assert.All(game.listOfAllHiddenObjects, o => Assert.Equal(o.translation.OrderBy(c => c), o.anagram.OrderBy(c => c)));
            Assert.All(game.listOfAllHiddenObjects, o => Assert.NotEqual(o.translation, o.anagram));
        }
    }

    [Fact]
    public void ScreensWiderThanTwoToOneGetASmallerViewAndALongerBonusBar()
    {
        // The level is started once, then the screen is set to 2400 by 1080 and the scene is
        // loaded again, so that setup runs again on a screen wider than two to one.
        StartLevel(0);
        Engine.SetScreen(2400, 1080);
        Engine.LoadScene(Host.GameplaySceneName);
        Engine.Frame();
        GameplayManager game = GameplayManager.gameplayManager;
        Assert.Equal(4.98f, Camera.main.orthographicSize);
        Assert.Equal(4.98f, Camera.main.GetComponent<CameraZoom>().maxCameraSize);
        Assert.Equal(1740f, LevelControler.Instance.bonusPointsTimeBar.transform.parent.Find("Space").GetComponent<LayoutElement>().preferredWidth);

        TestGame.Run("tap " + game.currentHiddenObjects[0].name, "wait 1");
        // The range 1350 to 1450, one second after a find, is longer than the 1100 to 1200 that
        // the tap test expects on the default screen.
        Assert.InRange(BonusBarWidth(), 1350f, 1450f);
    }

    [Fact]
    public void ReplayOfTheSameLevelBringsTheLastTwoObjectsBack()
    {
        StartLevel(0);
        string[] lastTwo = GlobalVariables.lastTwoObjects.Split(',');

        // The scene is loaded again directly and not through StartLevel, so GlobalVariables still
        // holds the comma-separated names from the first start.
        Engine.LoadScene(Host.GameplaySceneName);
        Engine.Frame();
        GameplayManager game = GameplayManager.gameplayManager;
        List<string> chosen = game.currentHiddenObjects.Concat(game.remainingHiddenObjectsList).Select(o => o.objectName).ToList();
        Assert.Contains(lastTwo[0], chosen);
        Assert.Contains(lastTwo[1], chosen);
    }

    [Theory]
    [MemberData(nameof(Modes), 7)]
    public void TapOnAnOfferedObjectScoresAndOffersTheNextOne(int mode)
    {
        GameplayManager game = StartLevel(mode);
        ObjectProperties found = game.currentHiddenObjects[0];
        // Null when nothing is waiting. In mode 7, all five chosen objects are offered at once,
        // which is why that mode returns before the next object is used.
        ObjectProperties next = game.remainingHiddenObjectsList.FirstOrDefault();

        TestGame.Run("tap " + found.name);
        Assert.Equal(100, game.score);
        Assert.False(found.gameObject.activeSelf);
        Assert.DoesNotContain(found, game.currentHiddenObjects);

        if (mode == 7)
        {
            Assert.Equal("1", LevelControler.Instance.findTheDifferenceText.text);
            // Finding one of five fills the bar to 1/5 = 0.2, compared to three decimals.
            Assert.Equal(0.2f, LevelControler.Instance.bonusPointsTimeBar.fillAmount, 3);
            return;
        }
        Assert.Contains(next, game.currentHiddenObjects);
        Assert.True(ColliderOf(next, mode).enabled);
        Assert.Equal(game.currentHiddenObjects.Select(o => Shown(o, mode)).OrderBy(s => s), Entries().Select(e => Shown(e, mode)).OrderBy(s => s));
        TestGame.Run("wait 1");
        // One second after a find, the bonus bar has shrunk into this range.
        Assert.InRange(BonusBarWidth(), 1100f, 1200f);
    }

    [Fact]
    public void FindsInsideTheBonusWindowScoreMoreAndTheLastEntriesDepart()
    {
        GameplayManager game = StartLevel(0);
        // Picks an object that is neither offered nor waiting, so tapping it must count as a miss.
        ObjectProperties notOffered = game.listOfAllHiddenObjects.First(o => !game.currentHiddenObjects.Contains(o) && !game.remainingHiddenObjectsList.Contains(o));

        // A tap on an object that is not offered, or on nothing, is a miss.
        TestGame.Run("tap " + notOffered.name, "tap 960 1070");
        Assert.Equal(0, game.score);
        // Both misses are counted.
        Assert.Equal(2, game.clicksTimeoutCounter);
        Assert.True(notOffered.gameObject.activeSelf);

        TestGame.Run("tap " + game.currentHiddenObjects[0].name);
        ObjectProperties second = game.currentHiddenObjects[0];
        TestGame.Run("tap " + second.name);
        // The second find inside the bonus window adds 200 to the first find's 100, giving 300.
        Assert.Equal(300, game.score);

        // Nothing is left to offer, so the found object's entry departs.
        HiddenObjectInterface entry = Entries().First(e => e.hiddenObjectText.text == second.translation);
        Assert.Equal("HiddenObjectDeparting", entry.GetComponent<Animator>().currentState);

        // After the bonus window the multiplier starts again at one.
        TestGame.Run("wait 6", "tap " + game.currentHiddenObjects[0].name);
        // The find after the 6 s wait adds only 100, so 300 becomes 400.
        Assert.Equal(400, game.score);
    }

    [Fact]
    public void HintReminderPlaysAndAUsedHintMarksAnObject()
    {
        GameplayManager game = StartLevel(0);
        // In this start the hint is ready at once. After 10.1 s idle, the button animates and the
        // reminder sound has played once.
        Assert.True(game.hintReady);
        TestGame.Run("wait 10.1");
        Assert.Equal("HintButtonActive", LevelControler.Instance.hintButtonAnimator.currentState);
        Assert.Equal(1, SoundManager.Instance.hintInactiveSound.playCount);

        TestGame.Run("click GameplayPanel/HintButton");
        // Mode 0 offers four objects, so the hinted index is 0 to 3, and the hint marker moves
        // onto that object. Here using it leaves the hint ready, unlike the Amazon start in the
        // next test.
        Assert.InRange(game.hintedObjectIndex, 0, 3);
        Assert.Equal(game.currentHiddenObjects[game.hintedObjectIndex].transform.position, LevelControler.Instance.hintHolder.transform.position);
        Assert.True(game.hintReady);
    }

    [Fact]
    public void HintChargesInTiersOfSixTenAndFifteenSeconds()
    {
        GameplayManager game = StartAmazonLevel(0);
        Image progress = LevelControler.Instance.hintProgressImage;

        // While it charges, the button does nothing.
        TestGame.Run("wait 3", "click GameplayPanel/HintButton");
        // The index -1 means no object is hinted. After 3 s, the fill of about 0.5 is half of the
        // first 6 s tier.
        Assert.Equal(-1, game.hintedObjectIndex);
        Assert.InRange(progress.fillAmount, 0.45f, 0.55f);

        float[] tiers = { 6f, 10f, 15f };
        for (int tier = 0; tier < 3; tier++)
        {
            // A pause while the hint is ready leaves it ready.
            TestGame.Run("wait " + (tier == 0 ? 3.1f : tiers[tier] / 2f + 0.1f).ToString(System.Globalization.CultureInfo.InvariantCulture), "click GameplayPanel/PauseButton", "click PausePanel/ContinueHolder/ContinueButtonHolder/ContinueButton", "wait 1");
            Assert.True(game.hintReady);
            Assert.Equal(1f, progress.fillAmount);
            TestGame.Run("click GameplayPanel/HintButton");
            Assert.NotEqual(-1, game.hintedObjectIndex);
            Assert.False(game.hintReady);
            // After each use, waiting half of the next tier gives about 0.5: 5 s of 10 and 7.5 s
            // of 15. The third tier repeats 15 s.
            TestGame.Run("wait " + (tier == 2 ? 15f : tiers[tier + 1]) / 2f);
            Assert.InRange(progress.fillAmount, 0.45f, 0.55f);
        }
    }

    [Fact]
    public void FindingTheHintedObjectInJumbledWordsClearsTheHint()
    {
        GameplayManager game = StartLevel(4);
        TestGame.Run("click GameplayPanel/HintButton");
        ObjectProperties hinted = game.currentHiddenObjects[game.hintedObjectIndex];

        TestGame.Run("tap " + hinted.name);
        // Finding the hinted object resets the index to -1, moves the hint holder back to x =
        // -2200 and returns its animator to idle.
        Assert.Equal(-1, game.hintedObjectIndex);
        Assert.Equal(-2200f, LevelControler.Instance.hintHolder.GetComponent<RectTransform>().anchoredPosition.x);
        Assert.Equal("HintIdle", LevelControler.Instance.hintHolder.transform.GetChild(0).GetComponent<Animator>().currentState);
    }

    [Fact]
    public void PauseKeepsTheBonusBarAndHintChargeAndContinueResumesThem()
    {
        GameplayManager game = StartAmazonLevel(0);
        // The second pause click changes nothing: the game stays paused and the click sound counts
        // only once.
        TestGame.Run("tap " + game.currentHiddenObjects[0].name, "wait 2", "click GameplayPanel/PauseButton", "click GameplayPanel/PauseButton");
        float width = BonusBarWidth();
        float charge = LevelControler.Instance.hintProgressImage.fillAmount;
        Assert.True(game.gamePaused);
        Assert.True(LevelControler.Instance.pausePanel.GetComponent<Menu>().IsOpen);
        Assert.Equal(1, SoundManager.Instance.buttonClickSound.playCount);

        // After 3 s paused, the scene holder is hidden and the gameplay panel is not found. The
        // bar and the hint charge keep the values they had when the pause began.
        TestGame.Run("wait 3");
        Assert.False(game.sceneHolderObject.activeSelf);
        Assert.Null(GameObject.Find("ScenePrefab/Canvas/GameplayPanel"));
        Assert.Equal(width, BonusBarWidth());
        Assert.Equal(charge, LevelControler.Instance.hintProgressImage.fillAmount);

        // After continuing, the scene returns and the bar runs on from its frozen width. After 0.2
        // s more it is within 80 % of that width.
        TestGame.Run("click PausePanel/ContinueHolder/ContinueButtonHolder/ContinueButton", "wait 0.2");
        Assert.False(game.gamePaused);
        Assert.True(game.sceneHolderObject.activeSelf);
        Assert.NotNull(GameObject.Find("ScenePrefab/Canvas/GameplayPanel"));
        Assert.InRange(BonusBarWidth(), width * 0.8f, width);
        // The bar is empty after 3.2 s more, and the hint becomes ready one second later.
        TestGame.Run("wait 3.2");
        Assert.Equal(0f, BonusBarWidth());
        Assert.False(game.hintReady);
        TestGame.Run("wait 1");
        Assert.True(game.hintReady);

        // A continue right after the pause keeps the scene shown.
        TestGame.Run("click GameplayPanel/PauseButton", "click PausePanel/ContinueHolder/ContinueButtonHolder/ContinueButton", "wait 1");
        Assert.True(game.sceneHolderObject.activeSelf);
        Assert.NotNull(GameObject.Find("ScenePrefab/Canvas/GameplayPanel"));
    }

    [Fact]
    public void RapidMissedTapsForceAPauseWithACountdownThatKeepsTheBonusBar()
    {
        GameplayManager game = StartLevel(0);
        TestGame.Run("tap " + game.currentHiddenObjects[0].name, "wait 1");
        // Five quick misses after a find do not pause the game; the sixth miss forces the pause.
        TestGame.Run("tap 960 1070", "tap 960 1070", "tap 960 1070", "tap 960 1070", "tap 960 1070");
        Assert.False(game.gamePaused);

        TestGame.Run("tap 960 1070");
        float width = BonusBarWidth();
        Assert.True(game.gamePaused);
        Assert.True(LevelControler.Instance.pausePanel.GetComponent<Menu>().IsOpen);
        Animator continueHolder = LevelControler.Instance.continueButtonHolder.transform.parent.GetComponent<Animator>();
        // The forced pause runs the countdown state, which 5.1 s later has become the idle start
        // button.
        Assert.Equal("PauseCount", continueHolder.currentState);
        TestGame.Run("wait 5.1");
        Assert.Equal("StartButtonIdle", continueHolder.currentState);

        // Continue runs the bar on from where the pause stopped it, down to 0.
        TestGame.Run("click PausePanel/ContinueHolder/ContinueButtonHolder/ContinueButton", "wait 0.2");
        Assert.InRange(BonusBarWidth(), width * 0.8f, width);
        TestGame.Run("wait 5");
        Assert.Equal(0f, BonusBarWidth());
    }

    [Fact]
    public void TimeAttackCountsDownStopsWhilePausedAndEndsTheLevelAtZero()
    {
        GameplayManager game = StartLevel(1);
        Text timer = LevelControler.Instance.timeAttackTimerHolder.timerText;
        TestGame.Run("wait 1");
        // The first reading is taken after one second of play.
        Assert.Equal("2:28", timer.text);

        TestGame.Run("click GameplayPanel/PauseButton", "wait 30");
        // Thirty seconds paused leave the timer where it stopped.
        Assert.Equal("2:28", timer.text);
        // "2:28" is 148 s left, so 140 s after continuing about 8 s remain. The next 10 s reach
        // zero and end the level with 0 stars and the popup open.
        TestGame.Run("click PausePanel/ContinueHolder/ContinueButtonHolder/ContinueButton", "wait 140");
        Assert.True(game.gameStarted);
        TestGame.Run("wait 10");
        Assert.False(game.gameStarted);
        Assert.Equal("0:00", timer.text);
        Assert.Equal("0", game.levelCompleteStarsText.text);
        Assert.True(game.levelCompletePopup.GetComponent<Menu>().IsOpen);
    }

    /// <summary>
    /// Each row gives the level, the wait between finds, and the score and stars expected at the
    /// end.
    /// </summary>
    [Theory]
    [InlineData(0, 0f, "1500", "5")]
    [InlineData(0, 6f, "500", "2")]
    [InlineData(2, 0f, "2500", "5")]
    public void LevelEndShowsTheScoreAndTheStarsOfTheLevelsTable(int level, float pause, string score, string stars)
    {
        GameplayManager game = StartLevel(0, level);
        // Finds offered objects one by one until none are left. The popup must stay hidden until
        // the last find.
        while (game.currentHiddenObjects.Count > 0)
        {
            Assert.False(game.levelCompletePopup.activeSelf);
            TestGame.Run("tap " + game.currentHiddenObjects[0].name, "wait " + pause);
        }

        Assert.False(game.gameStarted);
        Assert.True(game.levelCompletePopup.GetComponent<Menu>().IsOpen);
        // With no waits, 1500 for level 0 matches finds of 100, 200, 300, 400 and 500. A 6 s wait
        // after each find resets the bonus, so five finds of 100 give 500.
        Assert.Equal(score, game.levelCompleteScoreText.text);
        Assert.Equal(stars, game.levelCompleteStarsText.text);
    }
}
