/*
 * Gives other scripts, such as GameplayManager for the hint and find-the-difference widgets, one
 * shared reference to the gameplay scene's interface objects through Instance. The fields are
 * plain public references; this class only stores them.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The gameplay scene's interface: the offered-object panels of each mode, timers, bonus and hint
/// controls and popups.
/// </summary>
public class LevelControler : MonoBehaviour
{
    /// <summary>
    /// One interface prefab and one holder for each offered-object style: text, pictures,
    /// silhouettes and scene parts.
    /// </summary>
    public GameObject textHOInterfacePrefab;
    public GameObject picturesHOInterfacePrefab;
    public GameObject silhouettesHOInterfacePrefab;
    public GameObject scenePartsHOInterfacePrefab;
    public GameObject textHOHolder;
    public GameObject picturesHOHolder;
    public GameObject silhouettesHOHolder;
    public GameObject scenePartsHOHolder;

    /// <summary>
    /// Set by GameplayManager to the prefab and holder of the current mode.
    /// </summary>
    public GameObject hiddenObjectInterfacePrefab;
    public Transform hiddenObjectsHolderInterface;

    public GameObject scenePartPrefab;
    public GameObject findTheDifferenceFrameHolder;
    public GameObject mosaicGamePanelHolder;
    public GameObject storyCanvas;
    public GameObject timerHolder;
    public TimeAttackTimer timeAttackTimerHolder;
    public Image bonusPointsTimeBar;
    public GameObject bonusProgressHolder;
    public Image findTheDifferenceBonusProgressImage;
    public Text findTheDifferenceText;
    public Text findTheDifferenceRequirementText;
    public Camera interfaceCamera;
    public Button hintButton;
    public Animator hintButtonAnimator;
    public Image hintButtonIcon;
    public GameObject hintHolder;
    public Image hintProgressImage;
    public GameObject pausePanel;
    public GameObject shopPopup;
    public GameObject continueButtonHolder;

    /// <summary>
    /// Stays null until Instance is first read.
    /// </summary>
    private static LevelControler instance;

    public static LevelControler Instance
    {
        get {
            // The scene is searched only while nothing is cached, so later reads are cheap; if no
            // LevelControler exists, the result stays null and the next read searches again.
            if (instance == null)
                instance = FindObjectOfType(typeof(LevelControler)) as LevelControler;

            return instance;
        }
    }
}
