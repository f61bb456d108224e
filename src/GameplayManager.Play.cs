using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public partial class GameplayManager : MonoBehaviour
{
    public static GameplayManager gameplayManager;

    public int score;
    public int gameMode;
    public bool gameStarted;
    public bool gamePaused;

    public int hiddenObjectsNumber;
    public int numberOfOfferedObjectsForSearching;
    public float hintCountDownTime;
    public float timeAttackModeTime;
    public int basicPointsValue;
    public int maxBonusPointsMultiplier;
    public int bonusPointsMultiplier;
    public float bonusTime;
    public int coinsCollected;
    public bool isMovingZoomedImage;
    public bool isZooming;
    public bool isZoomedIn;

    public ObjectProperties[] listOfAllHiddenObjects;
    public List<ObjectProperties> remainingHiddenObjectsList;
    public List<ObjectProperties> currentHiddenObjects;
    public List<AudioSource> ambientAndIdleSounds;
    public int hintedObjectIndex;

    public int hintValue;
    public bool hintReady;
    public float hintFillStartTime;
    public float hintTimeLeftWhenPaused;
    public float bonusTimerStartTime;
    public float bonusTimeLeftWhenPaused;

    // Missed taps: this many inside clicksTimeoutTime seconds force a pause with a countdown.
    public float clicksTimeoutStartTime;
    public int clicksTimeoutCounter;
    public int clicksTimeoutLimit = 6;
    public float clicksTimeoutTime = 2f;
    public float pauseCounterTime = 3f;

    // World units from the centre of the screen to its side, taken before mode 7 halves the view.
    public float halfScreenWidth;

    public MenuManager menuManager;
    public GameObject tutorialPrefab;
    public Transform tutorialObject;
    public GameObject sceneHolderObject;
    public GameObject hiddenObjectsHolder;
    public GameObject flashLightHolder;
    public GameObject findTheDifferenceCamera;
    public GameObject textureRenderCamera;
    public GameObject cardGamePanelHolder;

    public GameObject levelCompletePopup;
    public Text levelCompleteScoreText;
    public Text levelCompleteStarsText;

    void Awake()
    {
        halfScreenWidth = Camera.main.orthographicSize * Camera.main.aspect;
    }

    /// <summary>
    /// Play begins once Start has set the level up. With isAmazon the hint charges first;
    /// otherwise it is ready and its button reminds the player.
    /// </summary>
    void StartGameplay()
    {
        gameStarted = true;
        bonusTimerStartTime = -bonusTime;
        clicksTimeoutStartTime = Time.time;

        // Story levels hide the hint button.
        if (gameMode == 10)
            return;

        if (GlobalVariables.isAmazon)
        {
            ChargeHint();
        }
        else
        {
            hintReady = true;
            StartCoroutine("PLayHintButtonAnimation");
        }
    }

    /// <summary>
    /// How many objects the level asks for: five, plus one for each step of its star difficulty.
    /// </summary>
    public int GetNumberOfHiddenObjects()
    {
        return 5 + GlobalVariables.levelStarsDifficulty[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel];
    }

    public void ShuffleListElements<T>(List<T> list)
    {
        for (int i = list.Count - 1; i > 0; i--)
        {
            int j = Random.Range(0, i + 1);
            T temp = list[i];
            list[i] = list[j];
            list[j] = temp;
        }
    }

    void Update()
    {
        // Only modes 0 to 7 have objects to tap.
        if (!gameStarted || gamePaused || gameMode > 7 || !Input.GetMouseButtonDown(0))
            return;

        // In mode 7 the tap is read through the camera whose half of the screen holds it.
        Camera tapCamera = Camera.main;
        if (findTheDifferenceCamera != null && findTheDifferenceCamera.GetComponent<Camera>().pixelRect.Contains(Input.mousePosition))
            tapCamera = findTheDifferenceCamera.GetComponent<Camera>();

        Collider2D tappedCollider = Physics2D.OverlapPoint(tapCamera.ScreenToWorldPoint(Input.mousePosition));
        string colliderPath = gameMode != 6 ? "AnimationHolder/ObjectSprite" : "AnimationHolder/RawImageHolder/ScenePartImage";

        if (tappedCollider != null)
        {
            foreach (ObjectProperties hiddenObject in currentHiddenObjects)
            {
                if (hiddenObject.transform.Find(colliderPath).GetComponent<Collider2D>() == tappedCollider)
                {
                    HiddenObjectFound(hiddenObject, colliderPath);
                    return;
                }
            }
        }

        // A miss: too many of them in a short time force a pause.
        if (Time.time - clicksTimeoutStartTime > clicksTimeoutTime)
        {
            clicksTimeoutStartTime = Time.time;
            clicksTimeoutCounter = 0;
        }

        clicksTimeoutCounter += 1;
        if (clicksTimeoutCounter >= clicksTimeoutLimit)
            StartCoroutine("PauseCountDownAfterRepetitveClicks");
    }

    /// <summary>
    /// Scores the object, takes it out of play and offers the next one in its place.
    /// </summary>
    void HiddenObjectFound(ObjectProperties foundObject, string colliderPath)
    {
        foundObject.transform.Find(colliderPath).GetComponent<Collider2D>().enabled = false;
        foundObject.gameObject.SetActive(false);

        // Each find inside the bonus window raises the multiplier by one.
        float bonusLeft = bonusTimeLeftWhenPaused > 0 ? bonusTimeLeftWhenPaused : bonusTime;
        if (bonusLeft + bonusTimerStartTime > Time.time)
            bonusPointsMultiplier = Mathf.Min(bonusPointsMultiplier + 1, maxBonusPointsMultiplier);
        else
            bonusPointsMultiplier = 1;

        AddPoints(basicPointsValue * bonusPointsMultiplier);

        if (gameMode <= 6)
        {
            StopCoroutine("BonusProgresBarCoroutine");
            StopCoroutine("BonusProgresBarCoroutineAfterPause");
            bonusTimeLeftWhenPaused = 0;
            bonusTimerStartTime = Time.time;
            StartCoroutine("BonusProgresBarCoroutine");
            RefreshInterfaceOfferedHiddenObjects(foundObject);
        }

        int foundIndex = currentHiddenObjects.IndexOf(foundObject);
        currentHiddenObjects.RemoveAt(foundIndex);
        if (hintedObjectIndex == foundIndex)
            hintedObjectIndex = -1;
        else if (hintedObjectIndex > foundIndex)
            hintedObjectIndex -= 1;

        if (remainingHiddenObjectsList.Count > 0)
        {
            ObjectProperties nextObject = remainingHiddenObjectsList[0];
            remainingHiddenObjectsList.RemoveAt(0);
            nextObject.transform.Find(colliderPath).GetComponent<Collider2D>().enabled = true;
            currentHiddenObjects.Add(nextObject);
        }

        if (gameMode == 7)
        {
            int foundCount = hiddenObjectsNumber - currentHiddenObjects.Count;
            LevelControler.Instance.findTheDifferenceText.text = foundCount.ToString();
            LevelControler.Instance.bonusPointsTimeBar.fillAmount = (float)foundCount / hiddenObjectsNumber;
        }

        if (currentHiddenObjects.Count == 0)
            GameOver();
    }

    /// <summary>
    /// Hint button: marks a random object still to find. With isAmazon the button then charges
    /// again.
    /// </summary>
    public void UseHint()
    {
        if (!gameStarted || gamePaused || !hintReady || currentHiddenObjects.Count == 0)
            return;

        hintedObjectIndex = Random.Range(0, currentHiddenObjects.Count);
        LevelControler.Instance.hintHolder.transform.position = currentHiddenObjects[hintedObjectIndex].transform.position;
        LevelControler.Instance.hintHolder.transform.GetChild(0).GetComponent<Animator>().Play("HintShow", 0, 0);
        StopCoroutine("PLayHintButtonAnimation");

        if (GlobalVariables.isAmazon)
            ChargeHint();
    }

    /// <summary>
    /// The hint button is off while the next hint charges.
    /// </summary>
    void ChargeHint()
    {
        hintReady = false;
        LevelControler.Instance.hintButton.enabled = false;
        LevelControler.Instance.hintButtonIcon.color = Color.black;
        LevelControler.Instance.hintProgressImage.fillAmount = 0;
        hintFillStartTime = Time.time;
        StartCoroutine("HintProgressCoroutine");
    }

    /// <summary>
    /// Ends play and opens the level-complete popup with the score and the stars it earns in the
    /// level's star table.
    /// </summary>
    public void GameOver()
    {
        gameStarted = false;
        StopCoroutine("BonusProgresBarCoroutine");
        StopCoroutine("BonusProgresBarCoroutineAfterPause");
        StopCoroutine("HintProgressCoroutine");
        StopCoroutine("HintProgressAfterPauseCoroutine");
        StopCoroutine("PLayHintButtonAnimation");

        int[] starValues;
        switch (GlobalVariables.levelStarsDifficulty[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel])
        {
            case 0: starValues = GlobalVariables.starValuesLevel1; break;
            case 1: starValues = GlobalVariables.starValuesLevel2; break;
            case 2: starValues = GlobalVariables.starValuesLevel3; break;
            case 3: starValues = GlobalVariables.starValuesLevel4; break;
            default: starValues = GlobalVariables.starValuesLevel5; break;
        }

        int stars = 0;
        foreach (int starValue in starValues)
        {
            if (score >= starValue)
                stars += 1;
        }

        menuManager.ShowPopUpMenu(levelCompletePopup);
        levelCompleteScoreText.text = score.ToString();
        levelCompleteStarsText.text = stars.ToString();
    }
}
