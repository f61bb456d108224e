using System.Collections.Generic;
using UnityEngine;
using System.Xml;

/// <summary>
/// Lives on the object that is kept through every scene. Holds the player's choices, the game's
/// tunables and the level settings read from Resources/Settings/LevelSettings.xml.
/// </summary>
public class GlobalVariables : MonoBehaviour
{
    public static GlobalVariables globalVariables;

    // Icon prefabs in game mode order, 0 classic to 10 story.
    public List<GameObject> listOfGameplayIcons;

    public static int gameMode;
    public static int selectedWorld;
    public static int selectedLevel;
    public static int lastPlayedWorld = -1;
    public static int lastPlayedLevel = -1;
    public static string lastTwoObjects = string.Empty;
    public static string sceneToLoad = "Gameplay";
    public static bool isAmazon = false;
    public static bool notificationsOn = true;
    public static string mainCharacterName = "Alex";

    // Story state carried from one story level to the next.
    public static List<string> listOfConditions = new List<string>();
    public static List<string>[] storyLevelXmls;
    public static List<string> choiceXmlNames = new List<string>();
    public static List<string> possibleStoryLocationsFromXml = new List<string>();
    public static List<string> storyLocations = new List<string>();

    // Star difficulty of each level, 0 to 4, selecting one of the five star tables below.
    public static List<int>[] levelStarsDifficulty;
    public static int[] starValuesLevel1 = { 200, 400, 600, 800, 1000 };
    public static int[] starValuesLevel2 = { 300, 600, 900, 1200, 1500 };
    public static int[] starValuesLevel3 = { 400, 800, 1200, 1600, 2000 };
    public static int[] starValuesLevel4 = { 500, 1000, 1500, 2000, 2500 };
    public static int[] starValuesLevel5 = { 600, 1200, 1800, 2400, 3000 };

    public static int numberOfOfferedObjectsForSearching = 4;
    public static int numberOfOfferedObjectsForSearching2 = 3;
    public static int numberOfOfferedObjectsForSearching3 = 3;
    public static float hintCountDownTime = 10f;
    public static float timeAttackModeTime = 150f;
    public static int basicPointsValue = 100;
    public static int maxBonusMultiplier = 5;
    public static float bonusTime = 5f;

    public static bool tutorialCompletedRegular;
    public static bool tutorialCompletedTimeAttack;
    public static bool tutorialCompletedPictures;
    public static bool tutorialCompletedSilhouettes;
    public static bool tutorialCompletedAnagram;
    public static bool tutorialCompletedFlashlight;
    public static bool tutorialCompletedSceneParts;
    public static bool tutorialCompletedFindTheDifference;
    public static bool tutorialCompletedMosaicGame;
    public static bool tutorialCompletedMemoryGame;

    void Awake()
    {
        globalVariables = this;
        DontDestroyOnLoad(gameObject);
        LoadLevelSettings();
    }

    /// <summary>
    /// Reads every world's levels: star difficulty, story scene file (or '!'-separated files of a
    /// branching level, "0" for none) and, for branching levels, their '!'-separated locations.
    /// </summary>
    void LoadLevelSettings()
    {
        TextAsset levelSettings = (TextAsset)Resources.Load("Settings/LevelSettings");
        XmlDocument settingsXml = new XmlDocument();
        settingsXml.LoadXml(levelSettings.text);
        XmlNodeList worldNodes = settingsXml.SelectNodes("xml/world");

        storyLevelXmls = new List<string>[worldNodes.Count];
        levelStarsDifficulty = new List<int>[worldNodes.Count];
        possibleStoryLocationsFromXml = new List<string>();

        for (int i = 0; i < worldNodes.Count; i++)
        {
            storyLevelXmls[i] = new List<string>();
            levelStarsDifficulty[i] = new List<int>();

            foreach (XmlNode level in worldNodes[i].SelectNodes("level"))
            {
                levelStarsDifficulty[i].Add(int.Parse(level.Attributes["difficulty"].Value));
                storyLevelXmls[i].Add(level.Attributes["story"].Value);

                if (level.Attributes["locations"] != null)
                {
                    possibleStoryLocationsFromXml.Add(level.Attributes["locations"].Value);
                }
            }
        }
    }
}
