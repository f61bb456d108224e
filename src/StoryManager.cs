/*
 * Drives a scripted story scene from an XML resource. It loads the scene file, walks its top-level
 * storyItem elements in order, and shows each line as typewriter text beside a character placed on
 * the left, right or middle of the screen. LoadStoryItem and LoadResponseStoryItem turn XML nodes
 * into Line and Answer objects, spawn each new actor's prefab once, queue the line's '#'-separated
 * actions and start the TypeText coroutine. ShowFullText is the tap handler: it either finishes
 * the typing at once or moves on to ShowNextLine, to the choice buttons, to the next item or to
 * the end of the scene. Shared fields carry the state between these steps: the item and line
 * indexes, the active side, the last speaker, the thinking and chat flags, and a working copy of
 * the story conditions that actions edit and that gate conditional items. When no later item
 * qualifies, the conditions and any chosen next scene are written back to GlobalVariables and the
 * gameplay manager's GameOver is called.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System.Xml;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TMPro;


/// <summary>
/// Awake stores this object in the static instance even when the story mode check fails, so
/// Instance returns it in any game mode once Awake has run.
/// </summary>
public class StoryManager : MonoBehaviour
{
    /// <summary>
    /// Each holder's parent carries the Animator that plays Show and Hide for that position, and
    /// each text label's grandparent carries the Animator that plays ShowText and HideText. The
    /// code reaches them through transform.parent and transform.parent.parent, so the scene
    /// hierarchy must keep exactly those levels.
    /// </summary>
    public GameObject leftCharacterHolder;
    public GameObject rightCharacterHolder;
    public GameObject middleCharacterHolder;
    public TextMeshProUGUI leftCharacterText;
    public TextMeshProUGUI rightCharacterText;
    public TextMeshProUGUI middleCharacterText;
    /// <summary>
    /// Name labels are filled from characterNames with the speaker's base name, so each side shows
    /// the same translated name on its speech bubble and on its thought cloud.
    /// </summary>
    public TextMeshProUGUI leftCharacterNameHolder;
    public TextMeshProUGUI leftCharacterCloudNameHolder;
    public TextMeshProUGUI rightCharacterNameHolder;
    public TextMeshProUGUI rightCharacterCloudNameHolder;
    public TextMeshProUGUI middleCharacterNameHolder;
    public TextMeshProUGUI middleCharacterCloudNameHolder;
    /// <summary>
    /// Choice buttons are parented to these transforms. ShowFullText reuses children left from the
    /// previous choice and expects the question button to be the last child. Each holder's parent
    /// animates ShowChoices and HideChoices, and its grandparent must contain a child named
    /// ChoicesTransparentBG.
    /// </summary>
    public Transform leftCharacterChoicesHolder;
    public Transform rightCharacterChoicesHolder;
    public Transform middleCharacterChoicesHolder;
    /// <summary>
    /// Only the two sides have thought clouds; the middle panel has a single text label.
    /// </summary>
    public TextMeshProUGUI leftCharacterCloudText;
    public TextMeshProUGUI rightCharacterCloudText;
    /// <summary>
    /// Reset to false at the start of every TypeText call and set again only by a SelfCloud
    /// parameter or a Thinking action in that line's own list, so a thought cloud lasts for one
    /// line unless each line asks for it.
    /// </summary>
    public bool currentCharacterIsThinking;

    /// <summary>
    /// Parsed once in Awake. Every item lookup goes through xml/storyItem, so item indexes count
    /// only those top-level elements.
    /// </summary>
    public XmlDocument xml;

    /// <summary>
    /// Index of the top-level storyItem being played. LoadStoryItem advances it together with its
    /// own local index when it skips items, so both end on the item actually shown.
    /// </summary>
    public int currentStoryItemIndex;
    /// <summary>
    /// Counts the lines of the current list that have been fully typed; TypeText raises it after
    /// each line, so it is also the index of the next line to show. For a Choices item it goes from
    /// 0 to 1 once the question is typed.
    /// </summary>
    public int currentStoryLineIndex;

    /// <summary>
    /// Either StoryLine or Choices; ShowFullText switches on it to decide what a tap does once
    /// typing is complete.
    /// </summary>
    public string currentStoryLineType;

    /// <summary>
    /// Both objects are created on first use and afterwards cleared and refilled, so the same
    /// instances serve every item of the scene.
    /// </summary>
    public StoryLine storyLineItem;
    public Choices choicesItem;

    /// <summary>
    /// Set by a tap while a line is typing; the typing loops then skip their remaining characters,
    /// and TypeText clears it again after assigning the full text.
    /// </summary>
    public bool showFullMessage;
    /// <summary>
    /// True only between the end of one typed line and the next tap that acts on it; ShowFullText
    /// clears it before doing anything else.
    /// </summary>
    public bool canTapToContinue;

    private static StoryManager instance;

    /// <summary>
    /// Every character spawned in this scene. Each GameObject is named after the full actor string,
    /// including any _SMS, _Phone, _Clock or _Calendar suffix, and all lookups compare against that
    /// full name.
    /// </summary>
    public List<StoryCharacter> listOfCharacters;
    /// <summary>
    /// Position in listOfCharacters of the character currently on screen; TypeText sets it whenever
    /// it activates a speaker.
    /// </summary>
    public int currentCharacterIndex;

    /// <summary>
    /// Empty until the first line is shown. TypeText uses the empty value to pick the entrance
    /// animation and compares later speakers against it to decide between moving sides and
    /// switching bubbles.
    /// </summary>
    public string lastCharacterName;

    /// <summary>
    /// Holds left or right and flips on every change between side speakers. Narrator, Note and SMS
    /// lines leave it as it was, so the next side speaker after them enters on the side opposite
    /// the one last used.
    /// </summary>
    public string activeCharacterPosition;
    public Animator transparentBackgroundAnimator;

    public GameObject choicePrefab;
    public GameObject questionPrefab;

    /// <summary>
    /// Static, so other scripts share it. Awake sets it to -1, and TypeText sets it back to -1 on
    /// every line after the first of an item.
    /// </summary>
    public static int selectedChoiceResponseIndex;

    /// <summary>
    /// Static flag cleared in Awake and again whenever choice buttons are filled in ShowFullText.
    /// </summary>
    public static bool responseSelected;

    /// <summary>
    /// Actions waiting to run before the next line is typed; TypeText runs them all in order and
    /// then empties the list.
    /// </summary>
    public List<string> listOfActions;

    /// <summary>
    /// Seconds TypeText waits after each action; DoTheAction sets it from the action's parameter.
    /// </summary>
    public float currentActionLenght;

    /// <summary>
    /// True while the middle panel holds a Narator, Note or SMS speaker; the next side speaker then
    /// closes the middle panel instead of a side panel.
    /// </summary>
    public bool naratorActive;

    /// <summary>
    /// Set by a NextScene action. When nextStoryXml is non-empty at the end of the scene, both
    /// values are appended to GlobalVariables.choiceXmlNames and storyLocations, and Awake later
    /// loads the last choiceXmlNames entry for a level that lists several scene files.
    /// </summary>
    public string nextStoryLocation;
    public string nextStoryXml;

    public string xmlName; 

    /// <summary>
    /// Working copy of GlobalVariables.listOfConditions. Condition, SetCondition and ClearCondition
    /// actions edit it, conditional storyItems play only if their condition is in it, and it
    /// replaces the global list when the scene ends.
    /// </summary>
    public List<string> listOfTemporaryConditions;

    /// <summary>
    /// Both are reset by LoadStoryItem for each top-level item. chatingStarted records that the SMS
    /// window is open, so later SMS lines are typed at once instead of first opening the window.
    /// </summary>
    public bool phoneCallStarted;
    public bool chatingStarted;

    /// <summary>
    /// Maps an actor's base name, the part of the XML entry before any '#', to the translated
    /// display name at the same position; TypeText looks names up with the part of the actor before
    /// the first '_'.
    /// </summary>
    public Dictionary<string, string> characterNames;


    /// <summary>
    /// Returns the stored instance, or searches the loaded scene for a StoryManager when none is
    /// stored yet; the result is null if no such object exists.
    /// </summary>
    public static StoryManager Instance
    {
        get {
            if (instance == null)
                instance = FindObjectOfType(typeof(StoryManager)) as StoryManager;

            return instance;
        }
    }


    private void Awake()
    {
        // A story is loaded and started only when the game mode equals 10; in any other mode Awake
        // only registers the instance.
        if (GlobalVariables.gameMode == 10)
        {
            Input.multiTouchEnabled = false;
            TextAsset storyRead;
            // A level entry holding several file names separated by '!' makes Awake load the most
            // recent entry in choiceXmlNames, which the end of an earlier scene appends from a
            // NextScene action; otherwise the level entry itself is loaded. Only the text before
            // the first '.' is kept, so scene_0012.xml becomes scene_0012 and the asset is read
            // from Story/<selectedLanguage>/scene_0012.
            if (GlobalVariables.storyLevelXmls[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel].Split('!').Length > 1)
            {
                storyRead = (TextAsset)Resources.Load("Story/" + LanguageManager.selectedLanguage + "/" + GlobalVariables.choiceXmlNames[GlobalVariables.choiceXmlNames.Count-1].Split('.')[0]);
                Debug.Log(GlobalVariables.choiceXmlNames[GlobalVariables.choiceXmlNames.Count - 1].Split('.')[0]);
                xmlName = GlobalVariables.choiceXmlNames[GlobalVariables.choiceXmlNames.Count -1].Split('.')[0];
            }
            else
            {
                storyRead = (TextAsset)Resources.Load("Story/" + LanguageManager.selectedLanguage + "/" + GlobalVariables.storyLevelXmls[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel].Split('.')[0]);
                Debug.Log(GlobalVariables.storyLevelXmls[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel].Split('.')[0]);
                xmlName = GlobalVariables.storyLevelXmls[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel].Split('.')[0];
            }
               
            xml = new XmlDocument();
            // With a null resolver, LoadXml does not fetch any external DTD or entity referenced
            // by the story file.
            xml.XmlResolver = null;
            xml.LoadXml(storyRead.text);

            // Per-scene flags start cleared; the static responseSelected is shared with other
            // scripts, so it is reset here as well.
            showFullMessage = false;
            canTapToContinue = false;

            responseSelected = false;

            currentCharacterIsThinking = false;

            listOfActions = new List<string>();

            listOfTemporaryConditions = new List<string>();
            // The conditions are copied, so changes made during the scene stay local until the end
            // of the scene copies them back.
            listOfTemporaryConditions.AddRange(GlobalVariables.listOfConditions);

            characterNames = new Dictionary<string, string>();

            // Both lists are comma-separated and matched by position, so they need the same length
            // and order: names A#1,B with translations X,Y map A to X and B to Y. A repeated base
            // name makes Add throw, and a shorter translation list makes the index throw.
            string[] names = xml.SelectSingleNode("xml/characters_en").InnerText.Split(',');
            string[] namesTranslation = xml.SelectSingleNode("xml/characters_Translation").InnerText.Split(',');
            for (int i = 0; i < names.Length; i++)
            {
                characterNames.Add(names[i].Split('#')[0],namesTranslation[i]);

            }



            currentStoryItemIndex = 0;
            currentStoryLineIndex = 0;

            nextStoryLocation = string.Empty;
            nextStoryXml = string.Empty;

            selectedChoiceResponseIndex = -1;
            lastCharacterName = string.Empty;

            // The camera clip starts after half a second, while the first item waits about four
            // and a half seconds in LoadFirstStoryItem, so the opening move plays before any text
            // appears.
            Invoke("PlayCameraAnimation", 0.5f);

            //load first element in node
            StartCoroutine("LoadFirstStoryItem");

        }
        instance = this;
    }

    /// <summary>
    /// Plays the opening clip from its start. The main camera needs an Animator, which TypeText
    /// also uses for its MiddleToLeft, LeftToRight and RightToLeft moves.
    /// </summary>
    public void PlayCameraAnimation()
    {
        Camera.main.GetComponent<Animator>().Play("StoryBeginningAnimation", 0, 0);
    }

    /// <summary>
    /// Waits four seconds, shows the transparent text background, waits half a second more for it,
    /// then loads the item at currentStoryItemIndex, which Awake set to 0.
    /// </summary>
    IEnumerator LoadFirstStoryItem()
    {
        yield return new WaitForSeconds(4f);
        //show transparent text bg and then text animation
        transparentBackgroundAnimator.Play("Show", 0, 0);
        yield return new WaitForSeconds(0.5f);
        LoadStoryItem(currentStoryItemIndex);
    }

    /// <summary>
    /// Plays the top-level item at storyItemIndex after moving past items whose condition attribute
    /// is not in the working list. Callers pass currentStoryItemIndex, which is why both indexes
    /// are advanced together. For example, with conditions {met} and item 3 marked condition=lost
    /// and item 4 condition=met, a call with 3 plays item 4 and leaves currentStoryItemIndex at 4.
    /// Items without a condition attribute are always accepted.
    /// </summary>
    public void LoadStoryItem(int storyItemIndex)
    {
        bool conditionOk = false;
        while (!conditionOk)
        {
            if (xml.SelectNodes("xml/storyItem").Item(storyItemIndex).Attributes != null && xml.SelectNodes("xml/storyItem").Item(storyItemIndex).Attributes["condition"] != null)
            {
                if (!listOfTemporaryConditions.Contains(xml.SelectNodes("xml/storyItem").Item(storyItemIndex).Attributes["condition"].Value))
                {
                    currentStoryItemIndex += 1;
                    storyItemIndex += 1;

                }
                else
                {
                    conditionOk = true;
                }

            }
            else
            {
                conditionOk = true;
            }
        }



        // Each item starts at its first line with the phone and chat flags cleared.
        currentStoryLineIndex = 0;

        phoneCallStarted = false;
        chatingStarted = false;

        XmlNode storyItem = xml.SelectNodes("xml/storyItem").Item(storyItemIndex);

        // Only one Background item is stepped over, and the item after it is played without
        // checking its condition.
        if (storyItem.Attributes["type"].Value == "Background")
        {
            storyItemIndex += 1;
            currentStoryItemIndex += 1;
            storyItem = xml.SelectNodes("xml/storyItem").Item(storyItemIndex);
        }

        // StoryLine and Narator items are both played as a list of lines; each line's speaker
        // name, not the item type, decides how TypeText shows it.
        if (storyItem.Attributes["type"].Value == "StoryLine" || storyItem.Attributes["type"].Value == "Narator")
        {
            currentStoryLineType = "StoryLine";
            List<Line> lines = new List<Line>();

            foreach (XmlNode item in storyItem.ChildNodes)
            {
                // Children whose actor contains Empty are left out of the list entirely.
                if (!item.Attributes["actor"].Value.Contains("Empty"))
                {
                    
                    Line lineNew;
                    if (item.Attributes["action"] != null)
                    {
                        // The emotion is normalised to one capital followed by lower case, so
                        // HAPPY or happy becomes Happy, because TypeText plays it as an Animator
                        // state name. An empty emotion attribute makes First throw.
                        lineNew = new Line(item.Attributes["actor"].Value, item.Attributes["emotion"].Value.First().ToString().ToUpper() + item.Attributes["emotion"].Value.Substring(1).ToLower(), item.InnerText, item.Attributes["action"].Value);
                        // The test is case-insensitive over the whole action, and only the first
                        // match in the order sms, phone, clock, calendar adds a suffix. An actor
                        // Guard with action Open_SMS becomes Guard_SMS and so loads its prefab
                        // from Characters/Guard_SMS/Character.
                        if (lineNew.action.ToLower().Contains("sms"))
                        {
                            lineNew.actor += "_SMS";
                        }else if (lineNew.action.ToLower().Contains("phone"))
                        {
                            lineNew.actor += "_Phone";
                        }else if (lineNew.action.ToLower().Contains("clock"))
                        {
                            lineNew.actor += "_Clock";
                        }else if (lineNew.action.ToLower().Contains("calendar"))
                        {
                            lineNew.actor += "_Calendar";
                        }
                        
                    }
                    else
                    {
                        lineNew = new Line(item.Attributes["actor"].Value, item.Attributes["emotion"].Value.First().ToString().ToUpper() + item.Attributes["emotion"].Value.Substring(1).ToLower(), item.InnerText);
                    }

                    
                    lines.Add(lineNew);


                    // Each distinct actor name gets one prefab instance for the whole scene; later
                    // lines by the same actor reuse it.
                    bool characterExistsAlready = false;
                    for (int i = 0; i < listOfCharacters.Count; i++)
                    {
                        if (lineNew.actor == listOfCharacters[i].name)
                        {
                            characterExistsAlready = true;
                        }                       
                    }
                    if (!characterExistsAlready)
                    {
                        GameObject character = Instantiate(Resources.Load("Characters/" + lineNew.actor + "/Character")) as GameObject;
                        character.name = lineNew.actor;
                        // Narator and SMS characters start in the middle holder and all others on
                        // the left; TypeText reparents them to wherever they appear.
                        if (lineNew.actor.Contains("Narator") || lineNew.actor.Contains("SMS"))
                        {
                            character.transform.SetParent(middleCharacterHolder.transform);
                        }
                        else
                        {
                            character.transform.SetParent(leftCharacterHolder.transform);
                        }
                        // Scale and anchored position are reset after SetParent because parenting
                        // keeps the world transform by default, which would leave the element at
                        // its prefab scale and offset.
                        character.transform.localScale = character.GetComponent<StoryCharacter>().scaleOnScene;
                        character.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
                        listOfCharacters.Add(character.GetComponent<StoryCharacter>());
                        // Spawned inactive; TypeText activates only the current speaker.
                        character.SetActive(false);
                    }

                }
            }

            // The first StoryLine keeps this list object itself; later items clear it and copy the
            // new lines in.
            if (storyLineItem == null)
            {
                
                storyLineItem = new StoryLine(lines);
            }
            else
            {
                
                storyLineItem.ClearAllLines();
                storyLineItem.AddLinesToList(lines);
            }

            // Only the first line's actions are queued here; ShowNextLine queues those of later
            // lines. Several actions are separated by '#', so Condition_met#Thinking gives two
            // entries, and a one-character action string fails the length test and is ignored.
            if (lines[currentStoryLineIndex].action.Length > 1)
            {
                
                List<string> actions = lines[currentStoryLineIndex].action.Split('#').ToList();
                // Actions are added to anything still queued; TypeText runs and clears the whole
                // list.
                listOfActions.AddRange(actions);
            }

            // The coroutine runs on its own, so LoadStoryItem returns before the line has been
            // typed.
            StartCoroutine(TypeText(lines[currentStoryLineIndex].actor, lines[currentStoryLineIndex].emotion, lines[currentStoryLineIndex].text));


            
        }
        else if (storyItem.Attributes["type"].Value == "Choices" || storyItem.Attributes["type"].Value == "ChoicesHairClothes")
        {
            // A Choices item types its question first; the answer buttons appear only on the
            // following tap, once currentStoryLineIndex has become 1.
            currentStoryLineType = "Choices";
            
            Line questionLine;
            
            // The first child is taken as the question whatever its element name, and unlike story
            // lines a question whose actor contains Empty is not filtered out.
            if (storyItem.ChildNodes.Item(0).Attributes["action"] != null)
            {
                questionLine = new Line(storyItem.ChildNodes.Item(0).Attributes["actor"].Value, storyItem.ChildNodes.Item(0).Attributes["emotion"].Value.First().ToString().ToUpper() + storyItem.ChildNodes.Item(0).Attributes["emotion"].Value.Substring(1).ToLower(), storyItem.ChildNodes.Item(0).InnerText, storyItem.ChildNodes.Item(0).Attributes["action"].Value);
            }
            else
            {
                questionLine = new Line(storyItem.ChildNodes.Item(0).Attributes["actor"].Value, storyItem.ChildNodes.Item(0).Attributes["emotion"].Value.First().ToString().ToUpper() + storyItem.ChildNodes.Item(0).Attributes["emotion"].Value.Substring(1).ToLower(), storyItem.ChildNodes.Item(0).InnerText,string.Empty);
            }

            if (questionLine.action.ToLower().Contains("sms"))
            {
                questionLine.actor += "_SMS";
            }
            else if (questionLine.action.ToLower().Contains("phone"))
            {
                questionLine.actor += "_Phone";
            }
            else if (questionLine.action.ToLower().Contains("clock"))
            {
                questionLine.actor += "_Clock";
            }
            else if (questionLine.action.ToLower().Contains("calendar"))
            {
                questionLine.actor += "_Calendar";
            }
            // Only answer children become answers; the nested storyItem responses read by
            // LoadResponseStoryItem are not touched here.
            XmlNodeList itemAnswers = storyItem.SelectNodes("answer");
            List<Answer> answers = new List<Answer>();

            bool characterExistsAlready = false;
            for (int i = 0; i < listOfCharacters.Count; i++)
            {
                if (questionLine.actor == listOfCharacters[i].name)
                {
                    characterExistsAlready = true;
                    
                }
            }
            // The question speaker is always spawned on the left holder, including SMS actors.
            if (!characterExistsAlready)
            {
                GameObject character = Instantiate(Resources.Load("Characters/" + questionLine.actor + "/Character")) as GameObject;
                character.name = questionLine.actor;
                character.transform.SetParent(leftCharacterHolder.transform);
                character.transform.localScale = character.GetComponent<StoryCharacter>().scaleOnScene;
                character.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
                listOfCharacters.Add(character.GetComponent<StoryCharacter>());
                character.SetActive(false);
            }

            foreach (XmlNode item in itemAnswers)
            {
                
                Answer answerNew;
                // idResponse and price are read with int.Parse, so a missing idResponse or a
                // non-numeric value throws; an answer without a price attribute costs 0.
                if (item.Attributes["price"] == null)
                {
                    
                    answerNew = new Answer(int.Parse(item.Attributes["idResponse"].Value), item.InnerText);
                }
                else
                {
                    
                    answerNew = new Answer(int.Parse(item.Attributes["idResponse"].Value), item.InnerText, int.Parse(item.Attributes["price"].Value));
                }
                answers.Add(answerNew);
            }

            // The Choices object is created once and later refilled with the new question and
            // answers.
            if (choicesItem == null)
            {
                
                choicesItem = new Choices(questionLine, answers);

            }
            else
            {
                
                choicesItem.ClearAllAnswers();
                choicesItem.question = questionLine;
                choicesItem.AddAnswersToList(answers);
            }

            // The question's actions are queued the same way as a story line's and run before it
            // is typed.
            if (questionLine.action.Length > 1)
            {
                
                List<string> actions = questionLine.action.Split('#').ToList();
                listOfActions.AddRange(actions);
            }

            StartCoroutine(TypeText(questionLine.actor, questionLine.emotion, questionLine.text));


        }
    }

    /// <summary>
    /// Plays the response branch picked for the current Choices item. It first hides the choice
    /// panel on the active side, then takes the nested storyItem at position responseIndex inside
    /// the current top-level item and reads the lines from that element's first child. With
    /// responseIndex 1, the lines come from the first child of the second nested storyItem.
    /// currentStoryItemIndex is not advanced, so after the branch's last line the next tap moves on
    /// to the item after the Choices.
    /// </summary>
    public void LoadResponseStoryItem(int responseIndex)
    {
        if (activeCharacterPosition == "left")
        {
            leftCharacterChoicesHolder.parent.parent.Find("ChoicesTransparentBG").GetComponent<Animator>().Play("BGHide");
            leftCharacterChoicesHolder.parent.GetComponent<Animator>().Play("HideChoices");
        }
        else if (activeCharacterPosition == "right")
        {
            rightCharacterChoicesHolder.parent.parent.Find("ChoicesTransparentBG").GetComponent<Animator>().Play("BGHide");
            rightCharacterChoicesHolder.parent.GetComponent<Animator>().Play("HideChoices");
        }

        currentStoryLineIndex = 0;

        XmlNode storyItem = xml.SelectNodes("xml/storyItem").Item(currentStoryItemIndex).SelectNodes("storyItem").Item(responseIndex).FirstChild;

        // A response element with no child nodes plays nothing: the scene goes straight to the
        // next top-level item, with unmet conditional items skipped as usual.
        if (storyItem == null)
        {
            currentStoryItemIndex += 1;
            LoadStoryItem(currentStoryItemIndex);
            return;
        }
        // Response lines are played as a StoryLine so ShowFullText treats them like any other line
        // list; unlike LoadStoryItem, the phone and chat flags are kept.
        currentStoryLineType = "StoryLine";
        List<Line> lines = new List<Line>();

        // Lines are built exactly as in LoadStoryItem: Empty actors dropped, emotion normalised,
        // an action keyword appended to the actor name, and one prefab spawned per new actor.
        foreach (XmlNode item in storyItem.ChildNodes)
        {
            if (!item.Attributes["actor"].Value.Contains("Empty"))
            {
                Line lineNew;
                if (item.Attributes["action"] != null)
                {
                    lineNew = new Line(item.Attributes["actor"].Value, item.Attributes["emotion"].Value.First().ToString().ToUpper() + item.Attributes["emotion"].Value.Substring(1).ToLower(), item.InnerText, item.Attributes["action"].Value);
                    if (lineNew.action.ToLower().Contains("sms"))
                    {
                        lineNew.actor += "_SMS";
                    }
                    else if (lineNew.action.ToLower().Contains("phone"))
                    {
                        lineNew.actor += "_Phone";
                    }
                    else if (lineNew.action.ToLower().Contains("clock"))
                    {
                        lineNew.actor += "_Clock";
                    }
                    else if (lineNew.action.ToLower().Contains("calendar"))
                    {
                        lineNew.actor += "_Calendar";
                    }

                }
                else
                {
                    lineNew = new Line(item.Attributes["actor"].Value, item.Attributes["emotion"].Value.First().ToString().ToUpper() + item.Attributes["emotion"].Value.Substring(1).ToLower(), item.InnerText);
                }

                lines.Add(lineNew);

                bool characterExistsAlready = false;
                for (int i = 0; i < listOfCharacters.Count; i++)
                {
                    if (lineNew.actor == listOfCharacters[i].name)
                    {
                        characterExistsAlready = true;
                    }
                }
                if (!characterExistsAlready)
                {
                    GameObject character = Instantiate(Resources.Load("Characters/" + lineNew.actor + "/Character")) as GameObject;
                    character.name = lineNew.actor;
                    if (lineNew.actor.Contains("Narator") || lineNew.actor.Contains("SMS"))
                    {
                        character.transform.SetParent(middleCharacterHolder.transform);
                    }
                    else
                    {
                        character.transform.SetParent(leftCharacterHolder.transform);
                    }
                    character.transform.localScale = character.GetComponent<StoryCharacter>().scaleOnScene;
                    character.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
                    listOfCharacters.Add(character.GetComponent<StoryCharacter>());
                    character.SetActive(false);
                }

            }
        }

        if (storyLineItem == null)
        {
            storyLineItem = new StoryLine(lines);
        }
        else
        {
            storyLineItem.ClearAllLines();
            storyLineItem.AddLinesToList(lines);
        }


        // As in LoadStoryItem, only the first line's actions are queued before typing starts.
        if (lines[currentStoryLineIndex].action.Length > 1)
        {
            List<string> actions = lines[currentStoryLineIndex].action.Split('#').ToList();
            listOfActions.AddRange(actions);
        }

        StartCoroutine(TypeText(lines[currentStoryLineIndex].actor, lines[currentStoryLineIndex].emotion, lines[currentStoryLineIndex].text));
    }


    /// <summary>
    /// Shows one line: runs its queued actions, moves characters and panels for the speaker, plays
    /// the emotion and types the text one visible character every 0.04 seconds. The speaker's name
    /// decides the path: Narator or Note use the middle text, SMS uses a label inside the SMS
    /// character's own prefab, Empty hands over to ShowNextLine, and any other name is a side
    /// character. When typing ends it normally raises currentStoryLineIndex and sets
    /// canTapToContinue, which lets the next tap in ShowFullText proceed.
    /// </summary>
    IEnumerator TypeText(string characterName, string characterEmotion, string text)
    {
        // The static choice index survives only the first line of each item, including the first
        // line of a response branch; from the second line on it is -1.
        if (currentStoryLineIndex > 0)
        {
            selectedChoiceResponseIndex = -1;
        }
        // The thinking flag must be cleared before the actions run, since a SelfCloud parameter or
        // Thinking action in this line's list sets it again.
        currentCharacterIsThinking = false;
        // Every four-asterisk placeholder in the text is replaced with the main character name
        // from GlobalVariables.
        text = text.Replace("****", GlobalVariables.mainCharacterName);

        // Actions run in list order, each followed by a wait of currentActionLenght seconds and
        // one frame, so their effects, such as the thinking flag, a condition or a NextScene
        // target, are in place before the text appears.
        if (listOfActions.Count > 0)
        {
            for (int i = 0; i < listOfActions.Count; i++)
            {
                DoTheAction(listOfActions[i]);
                yield return new WaitForSeconds(currentActionLenght);
                yield return new WaitForEndOfFrame();
            }
            listOfActions.Clear();
        }


        

        // Side characters are speakers whose name contains none of Narator, SMS, Note or Empty.
        if (!characterName.Contains("Narator") && !characterName.Contains("SMS") && !characterName.Contains("Note") && !characterName.Contains("Empty"))
        {
            



            // First line of the scene: the speaker always enters on the left with the MiddleToLeft
            // camera move.
            if (lastCharacterName == string.Empty)
            {



                //postavi ga da bude prvi
                activeCharacterPosition = "left";

                for (int i = 0; i < listOfCharacters.Count; i++)
                {
                    if (listOfCharacters[i].name == characterName)
                    {
                        listOfCharacters[i].gameObject.SetActive(true);
                        currentCharacterIndex = i;
                        break;
                    }
                }

                Camera.main.GetComponent<Animator>().Play("MiddleToLeft", 0, 0);

                // Names are looked up by the part before the first '_', so Guard_Phone shows the
                // translation stored for Guard; a base name missing from characterNames throws
                // here.
                leftCharacterNameHolder.text = characterNames[characterName.Split('_')[0]];
                leftCharacterCloudNameHolder.text = characterNames[characterName.Split('_')[0]];
                leftCharacterHolder.transform.parent.GetComponent<Animator>().Play("Show", 0, 0);
                // The thinking flag may already be set by this line's actions, so the opening line
                // can appear as a thought cloud; an empty text shows no bubble at all.
                if (currentCharacterIsThinking && text != string.Empty)
                {
                    leftCharacterCloudText.transform.parent.parent.GetComponent<Animator>().Play("ShowText", 0, 0);
                }
                else if (text != string.Empty)
                {
                    leftCharacterText.transform.parent.parent.GetComponent<Animator>().Play("ShowText", 0, 0);
                }

            }
            else if (lastCharacterName != characterName)
            {
                // A different side speaker: all side texts are cleared before anything moves, so
                // the old words do not flash on the new side.
                rightCharacterText.text = string.Empty;
                rightCharacterCloudText.text = string.Empty;
                leftCharacterText.text = string.Empty;
                leftCharacterCloudText.text = string.Empty;

                // Speakers alternate sides: when the left was active the new speaker goes to the
                // right, and the other way round. With A on the left, B goes right, then A comes
                // back on the left.
                if (activeCharacterPosition == "left")
                {
                    for (int i = 0; i < listOfCharacters.Count; i++)
                    {
                        if (listOfCharacters[i].name == characterName)
                        {
                            listOfCharacters[i].gameObject.SetActive(true);
                            listOfCharacters[i].transform.SetParent(rightCharacterHolder.transform);
                            listOfCharacters[i].transform.localScale = listOfCharacters[i].GetComponent<StoryCharacter>().scaleOnScene;
                            listOfCharacters[i].transform.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
                            currentCharacterIndex = i;
                            break;
                        }
                    }

                    // After a middle speaker only the middle panel is closed, since the side panel
                    // was already hidden when that speaker came in. The middle text is left alone
                    // after an SMS speaker because the SMS path never plays ShowText on it.
                    if (naratorActive)
                    {
                        naratorActive = false;
                        middleCharacterHolder.transform.parent.GetComponent<Animator>().Play("Hide", 0, 0);
                        if (!lastCharacterName.Contains("SMS")) {
                            middleCharacterText.transform.parent.parent.GetComponent<Animator>().Play("HideText", 0, 0);
                        }
                    }
                    else
                    {
                        leftCharacterHolder.transform.parent.GetComponent<Animator>().Play("Hide", 0, 0);



                        // HideText is played only on a bubble that is actually in its ShowText
                        // state, so a hidden bubble is not animated again.
                        if (leftCharacterCloudText.transform.parent.parent.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("ShowText"))
                        {
                            leftCharacterCloudText.transform.parent.parent.GetComponent<Animator>().Play("HideText", 0, 0);
                        }

                        if (leftCharacterText.transform.parent.parent.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("ShowText"))
                        {
                            leftCharacterText.transform.parent.parent.GetComponent<Animator>().Play("HideText", 0, 0);
                        }

                    }
                    // The 0.4 second wait lets the camera move and the hide animations run before
                    // the new side is shown.
                    Camera.main.GetComponent<Animator>().Play("LeftToRight", 0, 0);
                    
                    yield return new WaitForSeconds(0.4f);

                    rightCharacterText.text = string.Empty;
                    rightCharacterNameHolder.text = characterNames[characterName.Split('_')[0]];
                    rightCharacterCloudNameHolder.text = characterNames[characterName.Split('_')[0]];
                    rightCharacterHolder.transform.parent.GetComponent<Animator>().Play("Show", 0, 0);
                    if (currentCharacterIsThinking && text != string.Empty)
                    {
                        rightCharacterCloudText.transform.parent.parent.GetComponent<Animator>().Play("ShowText", 0, 0);
                    }
                    else if (text != string.Empty)
                    {
                        rightCharacterText.transform.parent.parent.GetComponent<Animator>().Play("ShowText", 0, 0);
                    }
                    // The new side becomes the active one, which the next change of speaker
                    // switches away from.
                    activeCharacterPosition = "right";

                }
                else if (activeCharacterPosition == "right")
                {
                    for (int i = 0; i < listOfCharacters.Count; i++)
                    {
                        if (listOfCharacters[i].name == characterName)
                        {
                            listOfCharacters[i].gameObject.SetActive(true);
                            listOfCharacters[i].transform.SetParent(leftCharacterHolder.transform);
                            listOfCharacters[i].transform.localScale = listOfCharacters[i].GetComponent<StoryCharacter>().scaleOnScene;
                            listOfCharacters[i].transform.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
                            currentCharacterIndex = i;
                            break;
                        }
                    }

                    // Mirror of the left case: the new speaker moves to the left holder while the
                    // right side or the middle panel closes.
                    if (naratorActive)
                    {
                        naratorActive = false;
                        middleCharacterHolder.transform.parent.GetComponent<Animator>().Play("Hide", 0, 0);
                        if (!lastCharacterName.Contains("SMS")) {
                            middleCharacterText.transform.parent.parent.GetComponent<Animator>().Play("HideText", 0, 0);
                        }
                    }
                    else
                    {
                        rightCharacterHolder.transform.parent.GetComponent<Animator>().Play("Hide", 0, 0);


                        if (rightCharacterCloudText.transform.parent.parent.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("ShowText"))
                        {
                            rightCharacterCloudText.transform.parent.parent.GetComponent<Animator>().Play("HideText", 0, 0);
                        }

                        if (rightCharacterText.transform.parent.parent.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("ShowText"))
                        {
                            rightCharacterText.transform.parent.parent.GetComponent<Animator>().Play("HideText", 0, 0);
                        }

                    }

                    Camera.main.GetComponent<Animator>().Play("RightToLeft", 0, 0);
                    
                    yield return new WaitForSeconds(0.4f);


                    leftCharacterText.text = string.Empty;
                    leftCharacterNameHolder.text = characterNames[characterName.Split('_')[0]];
                    leftCharacterCloudNameHolder.text = characterNames[characterName.Split('_')[0]];
                    leftCharacterHolder.transform.parent.GetComponent<Animator>().Play("Show", 0, 0);

                    
                    if (currentCharacterIsThinking && text != string.Empty)
                    {
                        leftCharacterCloudText.transform.parent.parent.GetComponent<Animator>().Play("ShowText", 0, 0);
                    }
                    else if (text != string.Empty)
                    {
                        leftCharacterText.transform.parent.parent.GetComponent<Animator>().Play("ShowText", 0, 0);
                    }
                    activeCharacterPosition = "left";
                }

            }
            else if ((activeCharacterPosition == "left" && !leftCharacterText.transform.parent.parent.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("ShowText")) || (activeCharacterPosition == "left" && !leftCharacterCloudText.transform.parent.parent.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("ShowText")))
            {


                // Same speaker on the left with at least one bubble not showing. The bubble type
                // is matched to this line's thinking flag: going to a cloud hides the speech
                // bubble, waits half a second and shows the cloud; going to speech hides the
                // cloud, waits a frame, then shows the speech bubble after half a second. Nothing
                // changes when the matching bubble is already showing.
                if (currentCharacterIsThinking)
                {
                    if (!leftCharacterCloudText.transform.parent.parent.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("ShowText"))
                    {
                        if (leftCharacterText.transform.parent.parent.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("ShowText"))
                        {
                            leftCharacterText.transform.parent.parent.GetComponent<Animator>().Play("HideText", 0, 0);
                        }
                        yield return new WaitForSeconds(0.5f);

                        if (text != string.Empty)
                        {
                            leftCharacterCloudText.transform.parent.parent.GetComponent<Animator>().Play("ShowText", 0, 0);
                        }


                    }
                }
                else if (!leftCharacterText.transform.parent.parent.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("ShowText"))
                {
                    if (!currentCharacterIsThinking)
                    {
                        if (leftCharacterCloudText.transform.parent.parent.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("ShowText"))
                        {
                            leftCharacterCloudText.transform.parent.parent.GetComponent<Animator>().Play("HideText", 0, 0);
                            yield return new WaitForEndOfFrame();
                        }
                    }
                    if (!leftCharacterCloudText.transform.parent.parent.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("ShowText"))
                    {
                        yield return new WaitForSeconds(0.5f);

                        if (text != string.Empty)
                        {
                            leftCharacterText.transform.parent.parent.GetComponent<Animator>().Play("ShowText", 0, 0);
                        }

                    }



                }
                
            }
            else if ((activeCharacterPosition == "right" && !rightCharacterText.transform.parent.parent.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("ShowText")) || (activeCharacterPosition == "right" && !rightCharacterCloudText.transform.parent.parent.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("ShowText")))
            {
                // Mirror of the left-side case for a speaker who stays on the right.
                if (currentCharacterIsThinking)
                {
                    
                    if (!rightCharacterCloudText.transform.parent.parent.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("ShowText"))
                    {
                        if (rightCharacterText.transform.parent.parent.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("ShowText"))
                        {
                            rightCharacterText.transform.parent.parent.GetComponent<Animator>().Play("HideText", 0, 0);
                        }
                        yield return new WaitForSeconds(0.5f);

                        if (text != string.Empty)
                        {
                            rightCharacterCloudText.transform.parent.parent.GetComponent<Animator>().Play("ShowText", 0, 0);
                        }


                    }
                }
                else if (!rightCharacterText.transform.parent.parent.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("ShowText"))
                { 
                    
                    if (!currentCharacterIsThinking)
                    {
                        if (rightCharacterCloudText.transform.parent.parent.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("ShowText"))
                        {
                            rightCharacterCloudText.transform.parent.parent.GetComponent<Animator>().Play("HideText", 0, 0);
                            yield return new WaitForEndOfFrame();
                        }
                    }
                    if (!rightCharacterCloudText.transform.parent.parent.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("ShowText"))
                    {
                        yield return new WaitForSeconds(0.5f);

                        if (text != string.Empty)
                        {
                            rightCharacterText.transform.parent.parent.GetComponent<Animator>().Play("ShowText", 0, 0);
                        }

                    }


                    
                }
                
            }

            // Remembering the speaker makes the next line by the same character take the bubble
            // path instead of moving sides; the half-second pause follows only a change of
            // speaker.
            if (characterName != lastCharacterName)
            {
                lastCharacterName = characterName;
                yield return new WaitForSeconds(0.5f);
            }



            // Only the current speaker stays active; every other spawned character is hidden.
            for (int i = 0; i < listOfCharacters.Count; i++)
            {
                if (listOfCharacters[i].name != characterName)
                {
                    listOfCharacters[i].gameObject.SetActive(false);
                }
            }

            // The emotion is played as a state name, such as Happy, on the Animator of the
            // character's first child; characters with Phone in their name keep their current
            // animation.
            if (!characterName.Contains("Phone"))
            {
                listOfCharacters[currentCharacterIndex].transform.GetChild(0).GetComponent<Animator>().Play(characterEmotion, 0, 0);
            }

            // Typing targets the active side; if the side is neither left nor right, no text is
            // typed.
            switch (activeCharacterPosition)
            {
                case "left":
                    leftCharacterText.text = string.Empty;
                    leftCharacterCloudText.text = string.Empty;
                    string invisibleText = string.Empty;
                    bool dontShowCharacter = false;
                    text.Replace("&lt;", "<").Replace("&gt;", ">");
                    

                    // One visible character is added every 0.04 seconds, while rich-text tags are
                    // held back: a '<' starts collecting characters and the matching '>' appends
                    // the whole tag at once. So <b>Hi</b> types H and i with a delay each, and
                    // both tags appear instantly. Once a tap sets showFullMessage, the remaining
                    // iterations do nothing.
                    for (int i = 0; i < text.Length; i++)
                    {
                        if (!showFullMessage)
                        {
                            if (text[i] == '<')
                            {
                                dontShowCharacter = true;
                            }
                            else if (text[i] == '>')
                            {

                                invisibleText += text[i];

                                if (currentCharacterIsThinking)
                                {
                                    leftCharacterCloudText.text += invisibleText;
                                    
                                }
                                else
                                {
                                    leftCharacterText.text += invisibleText;
                                }

                                invisibleText = string.Empty;
                                dontShowCharacter = false;
                                continue;
                            }

                            if (!dontShowCharacter)
                            {                                
                                if (currentCharacterIsThinking)
                                {
                                    leftCharacterCloudText.text += text[i];
                                }
                                else
                                {
                                    leftCharacterText.text += text[i];
                                }
                                yield return new WaitForSeconds(0.04f);
                            }
                            else
                            {
                                invisibleText += text[i];
                            }                           
                        }
                    }
                    // The whole text is assigned at the end, which completes a line that was cut
                    // short and leaves exactly the source text in the label.
                    if (currentCharacterIsThinking)
                    {
                        leftCharacterCloudText.text = text;
                    }
                    else
                    {
                        leftCharacterText.text = text;
                    }
                    
                    // Raising the line index and then allowing taps is what ShowFullText reads to
                    // choose its next step; for a Choices question this moves the index from 0 to
                    // 1 and lets the next tap build the answer buttons.
                    showFullMessage = false;
                    currentStoryLineIndex += 1;

                    canTapToContinue = true;
                    break;

                // Same tag-aware typing as the left case, written to the right-side labels.
                case "right":
                    rightCharacterText.text = string.Empty;
                    rightCharacterCloudText.text = string.Empty;
                    invisibleText = string.Empty;
                    dontShowCharacter = false;
                    text.Replace("&lt;", "<").Replace("&gt;", ">");
                    

                    for (int i = 0; i < text.Length; i++)
                    {
                        if (!showFullMessage)
                        {
                            if (text[i] == '<')
                            {
                                dontShowCharacter = true;
                            }
                            else if (text[i] == '>')
                            {

                                invisibleText += text[i];
                                if (currentCharacterIsThinking)
                                {
                                    rightCharacterCloudText.text += invisibleText;

                                }
                                else
                                {
                                    rightCharacterText.text += invisibleText;
                                }
                                
                                invisibleText = string.Empty;
                                dontShowCharacter = false;
                                continue;
                            }

                            if (!dontShowCharacter)
                            {
                                if (currentCharacterIsThinking)
                                {
                                    rightCharacterCloudText.text += text[i];
                                }
                                else
                                {
                                    rightCharacterText.text += text[i];
                                }
                                yield return new WaitForSeconds(0.04f);
                            }
                            else
                            {
                                invisibleText += text[i];
                            }
                            
                        }
                    }
                    if (currentCharacterIsThinking)
                    {
                        rightCharacterCloudText.text = text;
                    }
                    else
                    {
                        rightCharacterText.text = text;
                    }
                    
                    showFullMessage = false;
                    currentStoryLineIndex += 1;

                    canTapToContinue = true;

                    break;

                default:
                    break;
            }
        }
        else if (characterName.Contains("Narator") || characterName.Contains("Note"))
        {

            // Narator and Note lines use the middle panel; naratorActive tells the next side
            // speaker to close this panel instead of a side.
            naratorActive = true;
            // As the scene's first line, the middle panel is shown directly and the side is set to
            // right, so the first side speaker after it enters on the left.
            if (lastCharacterName == string.Empty)
            {

                //postavi ga da bude prvi
                activeCharacterPosition = "right";

                for (int i = 0; i < listOfCharacters.Count; i++)
                {
                    if (listOfCharacters[i].name == characterName)
                    {
                        listOfCharacters[i].gameObject.SetActive(true);

                        currentCharacterIndex = i;
                        break;
                    }
                }

                middleCharacterHolder.transform.parent.GetComponent<Animator>().Play("Show", 0, 0);
                if (text != string.Empty)
                {
                    middleCharacterText.transform.parent.parent.GetComponent<Animator>().Play("ShowText", 0, 0);
                }


            }
            else if (lastCharacterName != characterName)
            {
                //idu hide animacije karaktera

                if (!lastCharacterName.Contains("Narator") && !lastCharacterName.Contains("SMS") && !lastCharacterName.Contains("Note"))
                {
                    // After a side speaker, the narrator is moved into the middle holder, the
                    // active side and any bubble it shows are hidden, and after 0.4 seconds the
                    // middle panel opens. The active side is kept, so the next side speaker
                    // switches away from it.
                    if (activeCharacterPosition == "left")
                    {
                     
                        for (int i = 0; i < listOfCharacters.Count; i++)
                        {
                            if (listOfCharacters[i].name == characterName)
                            {
                                listOfCharacters[i].gameObject.SetActive(true);
                                listOfCharacters[i].transform.SetParent(middleCharacterHolder.transform);
                                listOfCharacters[i].transform.localScale = listOfCharacters[i].GetComponent<StoryCharacter>().scaleOnScene;
                                listOfCharacters[i].transform.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;

                                currentCharacterIndex = i;
                                break;
                            }
                        }

                        leftCharacterHolder.transform.parent.GetComponent<Animator>().Play("Hide", 0, 0);


                        if (leftCharacterCloudText.transform.parent.parent.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("ShowText"))
                        {
                            leftCharacterCloudText.transform.parent.parent.GetComponent<Animator>().Play("HideText", 0, 0);
                        }

                        if (leftCharacterText.transform.parent.parent.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("ShowText"))
                        {
                            leftCharacterText.transform.parent.parent.GetComponent<Animator>().Play("HideText", 0, 0);
                        }


                        yield return new WaitForSeconds(0.4f);

                        middleCharacterText.text = string.Empty;
                        middleCharacterHolder.transform.parent.GetComponent<Animator>().Play("Show", 0, 0);

                        if (text != string.Empty)
                        {
                            middleCharacterText.transform.parent.parent.GetComponent<Animator>().Play("ShowText", 0, 0);
                        }

                    }
                    else if (activeCharacterPosition == "right")
                    {
                        for (int i = 0; i < listOfCharacters.Count; i++)
                        {
                            if (listOfCharacters[i].name == characterName)
                            {
                                listOfCharacters[i].gameObject.SetActive(true);
                                listOfCharacters[i].transform.SetParent(middleCharacterHolder.transform);
                                listOfCharacters[i].transform.localScale = listOfCharacters[i].GetComponent<StoryCharacter>().scaleOnScene;
                                listOfCharacters[i].transform.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;

                                currentCharacterIndex = i;
                                break;
                            }
                        }

                        rightCharacterHolder.transform.parent.GetComponent<Animator>().Play("Hide", 0, 0);


                        if (rightCharacterCloudText.transform.parent.parent.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("ShowText"))
                        {
                            rightCharacterCloudText.transform.parent.parent.GetComponent<Animator>().Play("HideText", 0, 0);
                        }

                        if (rightCharacterText.transform.parent.parent.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("ShowText"))
                        {
                            rightCharacterText.transform.parent.parent.GetComponent<Animator>().Play("HideText", 0, 0);
                        }

                        yield return new WaitForSeconds(0.4f);

                        middleCharacterText.text = string.Empty;
                        middleCharacterHolder.transform.parent.GetComponent<Animator>().Play("Show", 0, 0);

                        if (text != string.Empty)
                        {
                            middleCharacterText.transform.parent.parent.GetComponent<Animator>().Play("ShowText", 0, 0);
                        }
                    }

                }
                else
                {

                    // After another middle speaker, the middle panel and its text close and reopen
                    // around the swap; this loop has no break, so it also deactivates every other
                    // character.
                    middleCharacterHolder.transform.parent.GetComponent<Animator>().Play("Hide", 0, 0);
                    middleCharacterText.transform.parent.parent.GetComponent<Animator>().Play("HideText", 0, 0);
                    yield return new WaitForSeconds(0.4f);

                    for (int i = 0; i < listOfCharacters.Count; i++)
                    {
                        if (listOfCharacters[i].name == characterName)
                        {
                            listOfCharacters[i].gameObject.SetActive(true);
                            listOfCharacters[i].transform.SetParent(middleCharacterHolder.transform);
                            listOfCharacters[i].transform.localScale = listOfCharacters[i].GetComponent<StoryCharacter>().scaleOnScene;
                            listOfCharacters[i].transform.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
                            currentCharacterIndex = i;
                        }
                        else
                        {
                            listOfCharacters[i].gameObject.SetActive(false);
                        }
                    }
                    middleCharacterText.text = string.Empty;
                    middleCharacterHolder.transform.parent.GetComponent<Animator>().Play("Show", 0, 0);

                    if (text != string.Empty)
                    {
                        middleCharacterText.transform.parent.parent.GetComponent<Animator>().Play("ShowText", 0, 0);
                    }


                }

            }

            // The same bookkeeping as for side speakers: record the new speaker, pause only on a
            // change, and hide everyone else.
            if (characterName != lastCharacterName)
            {
                lastCharacterName = characterName;
                yield return new WaitForSeconds(0.5f);
            }


            for (int i = 0; i < listOfCharacters.Count; i++)
            {
                if (listOfCharacters[i].name != characterName)
                {
                    listOfCharacters[i].gameObject.SetActive(false);
                }
            }

            // The middle text is typed with the same tag-aware loop as the side texts, and
            // completed, counted and unlocked the same way.
            middleCharacterText.text = string.Empty;
            string invisibleText = string.Empty;
            bool dontShowCharacter = false;
            text.Replace("&lt;", "<").Replace("&gt;", ">");

            for (int i = 0; i < text.Length; i++)
            {
                if (!showFullMessage)
                {

                    if (text[i] == '<')
                    {
                        dontShowCharacter = true;
                    }
                    else if (text[i] == '>')
                    {

                        invisibleText += text[i];
                        middleCharacterText.text += invisibleText;
                        invisibleText = string.Empty;
                        dontShowCharacter = false;
                        continue;
                    }

                    if (!dontShowCharacter)
                    {
                        middleCharacterText.text += text[i];
                        yield return new WaitForSeconds(0.04f);
                    }
                    else
                    {
                        invisibleText += text[i];
                    }
                    
                }
            }
            middleCharacterText.text = text;
            showFullMessage = false;
            currentStoryLineIndex += 1;
            canTapToContinue = true;

        }
        else if (characterName.Contains("SMS"))
        {

            // SMS speakers also count as middle speakers, but their text goes into a label inside
            // their own prefab rather than into middleCharacterText.
            naratorActive = true;
            // On the first line the middle holder is shown without opening the phone, so the chat
            // is not yet started unless an SmsMe action ran.
            if (lastCharacterName == string.Empty)
            {

                //postavi ga da bude prvi
                activeCharacterPosition = "right";

                for (int i = 0; i < listOfCharacters.Count; i++)
                {
                    if (listOfCharacters[i].name == characterName)
                    {
                        listOfCharacters[i].gameObject.SetActive(true);

                        currentCharacterIndex = i;
                        break;
                    }
                }

                middleCharacterHolder.transform.parent.GetComponent<Animator>().Play("Show", 0, 0);



            }
            else if (lastCharacterName != characterName)
            {
                //idu hide animacije karaktera

                if (!lastCharacterName.Contains("Narator") && !lastCharacterName.Contains("SMS") && !lastCharacterName.Contains("Note"))
                {
                    if (activeCharacterPosition == "left")
                    {

                        for (int i = 0; i < listOfCharacters.Count; i++)
                        {
                            if (listOfCharacters[i].name == characterName)
                            {
                                listOfCharacters[i].gameObject.SetActive(true);
                                listOfCharacters[i].transform.SetParent(middleCharacterHolder.transform);
                                listOfCharacters[i].transform.localScale = listOfCharacters[i].GetComponent<StoryCharacter>().scaleOnScene;
                                listOfCharacters[i].transform.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;

                                currentCharacterIndex = i;
                                break;
                            }
                        }

                        leftCharacterHolder.transform.parent.GetComponent<Animator>().Play("Hide", 0, 0);


                        if (leftCharacterCloudText.transform.parent.parent.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("ShowText"))
                        {
                            leftCharacterCloudText.transform.parent.parent.GetComponent<Animator>().Play("HideText", 0, 0);
                        }

                        if (leftCharacterText.transform.parent.parent.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("ShowText"))
                        {
                            leftCharacterText.transform.parent.parent.GetComponent<Animator>().Play("HideText", 0, 0);
                        }


                        yield return new WaitForSeconds(0.4f);

                        middleCharacterText.text = string.Empty;
                        middleCharacterHolder.transform.parent.GetComponent<Animator>().Play("Show", 0, 0);
                        
                    }
                    else if (activeCharacterPosition == "right")
                    {
                        for (int i = 0; i < listOfCharacters.Count; i++)
                        {
                            if (listOfCharacters[i].name == characterName)
                            {
                                listOfCharacters[i].gameObject.SetActive(true);
                                listOfCharacters[i].transform.SetParent(middleCharacterHolder.transform);
                                listOfCharacters[i].transform.localScale = listOfCharacters[i].GetComponent<StoryCharacter>().scaleOnScene;
                                listOfCharacters[i].transform.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;

                                currentCharacterIndex = i;
                                break;
                            }
                        }
                        rightCharacterHolder.transform.parent.GetComponent<Animator>().Play("Hide", 0, 0);


                        if (rightCharacterCloudText.transform.parent.parent.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("ShowText"))
                        {
                            rightCharacterCloudText.transform.parent.parent.GetComponent<Animator>().Play("HideText", 0, 0);
                        }

                        if (rightCharacterText.transform.parent.parent.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("ShowText"))
                        {
                            rightCharacterText.transform.parent.parent.GetComponent<Animator>().Play("HideText", 0, 0);
                        }

                        yield return new WaitForSeconds(0.4f);

                        middleCharacterText.text = string.Empty;
                        middleCharacterHolder.transform.parent.GetComponent<Animator>().Play("Show", 0, 0);
                    }

                }
                else if (lastCharacterName.Contains("Narator") || lastCharacterName.Contains("Note"))
                {

                    // After a Narator or Note both the middle panel and its text bubble close,
                    // since this path never shows the middle text bubble.
                    middleCharacterHolder.transform.parent.GetComponent<Animator>().Play("Hide", 0, 0);
                    middleCharacterText.transform.parent.parent.GetComponent<Animator>().Play("HideText", 0, 0);
                    yield return new WaitForSeconds(0.4f);

                    for (int i = 0; i < listOfCharacters.Count; i++)
                    {
                        if (listOfCharacters[i].name == characterName)
                        {
                            listOfCharacters[i].gameObject.SetActive(true);
                            listOfCharacters[i].transform.SetParent(middleCharacterHolder.transform);
                            listOfCharacters[i].transform.localScale = listOfCharacters[i].GetComponent<StoryCharacter>().scaleOnScene;
                            listOfCharacters[i].transform.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
                            currentCharacterIndex = i;
                        }
                        else
                        {
                            listOfCharacters[i].gameObject.SetActive(false);
                        }
                    }
                    middleCharacterText.text = string.Empty;
                    middleCharacterHolder.transform.parent.GetComponent<Animator>().Play("Show", 0, 0);
                    
                }
                else
                {
                    // After a different SMS speaker only the middle panel closes and reopens.
                    middleCharacterHolder.transform.parent.GetComponent<Animator>().Play("Hide", 0, 0);
                    yield return new WaitForSeconds(0.4f);
                    for (int i = 0; i < listOfCharacters.Count; i++)
                    {
                        if (listOfCharacters[i].name == characterName)
                        {
                            listOfCharacters[i].gameObject.SetActive(true);
                            listOfCharacters[i].transform.SetParent(middleCharacterHolder.transform);
                            listOfCharacters[i].transform.localScale = listOfCharacters[i].GetComponent<StoryCharacter>().scaleOnScene;
                            listOfCharacters[i].transform.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
                            currentCharacterIndex = i;
                        }
                        else
                        {
                            listOfCharacters[i].gameObject.SetActive(false);
                        }
                    }
                    middleCharacterText.text = string.Empty;

                    middleCharacterHolder.transform.parent.GetComponent<Animator>().Play("Show", 0, 0);
                    
                }

                // With the chat already open, the new SMS character's window jumps to the end of
                // OpenSMS, normalized time 1, so it appears open without replaying the opening.
                if (chatingStarted)
                {
                    
                    listOfCharacters[currentCharacterIndex].transform.Find("TextHolder").GetComponent<Animator>().Play("OpenSMS", 0, 1f);
                }
            }
            else if(listOfCharacters[currentCharacterIndex].transform.Find("TextHolder").GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("SMSDefault"))
            {
                // Same SMS speaker again while the window is still in SMSDefault: it opens now,
                // the chat counts as started, and a one-second wait lets the opening finish before
                // typing. A replayed SMS line that was first shown with the chat closed takes this
                // path.
                listOfCharacters[currentCharacterIndex].transform.Find("TextHolder").GetComponent<Animator>().Play("OpenSMS", 0, 0);
                chatingStarted = true;
                yield return new WaitForSeconds(1f);
            }

            // The prefab's own name tag is filled with the translated base name, found by path
            // inside the SMS prefab.
            listOfCharacters[currentCharacterIndex].transform.Find("TextHolder/NameTagHolder/NameHolder/Text").GetComponent<TextMeshProUGUI>().text = characterNames[characterName.Split('_')[0]];
            if (characterName != lastCharacterName)
            {
                lastCharacterName = characterName;
                yield return new WaitForSeconds(0.5f);
            }


            for (int i = 0; i < listOfCharacters.Count; i++)
            {
                if (listOfCharacters[i].name != characterName)
                {
                    listOfCharacters[i].gameObject.SetActive(false);
                }
            }
            // The text label is also found by path, so every SMS character prefab needs
            // TextHolder/CharacterTextHolder/Text.
            TextMeshProUGUI currentCharacterText = listOfCharacters[currentCharacterIndex].transform.Find("TextHolder/CharacterTextHolder/Text").GetComponent<TextMeshProUGUI>();
            currentCharacterText.text = string.Empty;

            // Before the chat is open the text is blanked, nothing is typed and the line index
            // stays where it is; the next tap replays the same line through ShowNextLine, which
            // opens the window and types it. A first SMS line saying hi is shown with the phone
            // closed, and the first tap opens it and types hi.
            if (!chatingStarted)
            {
                text = string.Empty;
            }
            string invisibleText = string.Empty;
            bool dontShowCharacter = false;
            text.Replace("&lt;", "<").Replace("&gt;", ">");

            for (int i = 0; i < text.Length; i++)
            {
                if (!showFullMessage)
                {

                    if (text[i] == '<')
                    {
                        dontShowCharacter = true;
                    }
                    else if (text[i] == '>')
                    {

                        invisibleText += text[i];
                        currentCharacterText.text += invisibleText;
                        invisibleText = string.Empty;
                        dontShowCharacter = false;
                        continue;
                    }

                    if (!dontShowCharacter)
                    {
                        currentCharacterText.text += text[i];
                        yield return new WaitForSeconds(0.04f);
                    }
                    else
                    {
                        invisibleText += text[i];
                    }

                }
            }
            // Both the prefab label and the middle text end up holding the full message.
            currentCharacterText.text = text;
            middleCharacterText.text = text;
            showFullMessage = false;
            // The index advances only once the chat is open, which is what makes the replay
            // described above possible.
            if (chatingStarted)
            {
                currentStoryLineIndex += 1;
            }
            
            canTapToContinue = true;

        }
        else if (characterName.Contains("Empty"))
        {
            // An Empty speaker types nothing and hands over to ShowNextLine without raising the
            // line index.
            ShowNextLine();
        }
    }

    /// <summary>
    /// Queues the actions of the line at currentStoryLineIndex and starts typing it. It reads
    /// storyLineItem, so it plays story lines, not a Choices question.
    /// </summary>
    public void ShowNextLine()
    {
        if (storyLineItem.lines[currentStoryLineIndex].action.Length > 1)
        {
            List<string> actions = storyLineItem.lines[currentStoryLineIndex].action.Split('#').ToList();
            listOfActions.AddRange(actions);
        }
        StartCoroutine(TypeText(storyLineItem.lines[currentStoryLineIndex].actor, storyLineItem.lines[currentStoryLineIndex].emotion, storyLineItem.lines[currentStoryLineIndex].text));
    }

    /// <summary>
    /// Handles a tap. While a line is still being prepared or typed, the first tap only sets
    /// showFullMessage, so the typing loop finishes at once. Once canTapToContinue is set, a tap
    /// plays the click and moves on: to the next line, to the next qualifying top-level item, to
    /// the end of the scene, or for a Choices item to the answer buttons.
    /// </summary>
    public void ShowFullText()
    {
        if (canTapToContinue)
        {
            StorySoundManager.storySoundManager.Play_ClickSound();
            // Taps are blocked first, so a quick second tap cannot start another transition before
            // TypeText allows taps again.
            canTapToContinue = false;
            switch (currentStoryLineType)
            {
                case "StoryLine":
                    // All lines of the current list have been shown, so the next step is chosen at
                    // item level.
                    if (currentStoryLineIndex >= storyLineItem.lines.Count)
                    {
                        // A later top-level item without a condition, or whose condition is in
                        // the working list, remains, so the next one is loaded; otherwise the
                        // scene ends.
                        if (xml.SelectNodes("xml/storyItem").Cast<XmlNode>().Skip(currentStoryItemIndex + 1).Any(item => item.Attributes["condition"] == null || listOfTemporaryConditions.Contains(item.Attributes["condition"].Value)))
                        {
                            // LoadStoryItem still skips any unmet conditional items between here
                            // and the qualifying one.
                            currentStoryItemIndex += 1;
                            LoadStoryItem(currentStoryItemIndex);
                        }
                        else
                        {
                            //zavrsi scenu
                            if (!lastCharacterName.Contains("Narator") && !lastCharacterName.Contains("SMS") && !lastCharacterName.Contains("Note"))
                            {
                                // Ending the scene closes the panel the last speaker used: the
                                // active side with its speech bubble or cloud, picked by the
                                // thinking flag, or the middle panel and text for Narator, SMS or
                                // Note.
                                if (activeCharacterPosition == "left")
                                {
                                    leftCharacterHolder.transform.parent.GetComponent<Animator>().Play("Hide", 0, 0);
                                    if (currentCharacterIsThinking)
                                    {
                                        leftCharacterCloudText.transform.parent.parent.GetComponent<Animator>().Play("HideText", 0, 0);
                                    }
                                    else
                                    {
                                        leftCharacterText.transform.parent.parent.GetComponent<Animator>().Play("HideText", 0, 0);
                                    }
                                    
                                }
                                else if (activeCharacterPosition == "right")
                                {
                                    rightCharacterHolder.transform.parent.GetComponent<Animator>().Play("Hide", 0, 0);
                                    if (currentCharacterIsThinking)
                                    {
                                        rightCharacterCloudText.transform.parent.parent.GetComponent<Animator>().Play("HideText", 0, 0);
                                    }
                                    else
                                    {
                                        rightCharacterText.transform.parent.parent.GetComponent<Animator>().Play("HideText", 0, 0);
                                    }
                                    
                                }
                            }
                            else
                            {
                                middleCharacterHolder.transform.parent.GetComponent<Animator>().Play("Hide", 0, 0);
                                middleCharacterText.transform.parent.parent.GetComponent<Animator>().Play("HideText", 0, 0);
                            }
                            // The transparent text background is hidden together with the
                            // speaker's panel.
                            transparentBackgroundAnimator.Play("Hide", 0, 0);

                            // The conditions and a chosen next scene carry over to later story
                            // levels.
                            GlobalVariables.listOfConditions = new List<string>(listOfTemporaryConditions);
                            // An empty nextStoryXml means no NextScene action found its file in
                            // the level lists during this scene, so nothing is appended.
                            if (nextStoryXml != string.Empty)
                            {
                                GlobalVariables.choiceXmlNames.Add(nextStoryXml);
                                GlobalVariables.storyLocations.Add(nextStoryLocation);
                            }

                            // The score is set from element 4 of the star value table for the
                            // level's difficulty, 0 to 4; any other difficulty leaves the score as
                            // it was before GameOver.
                            switch (GlobalVariables.levelStarsDifficulty[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel])
                            {

                                case 0:
                                    GameplayManager.gameplayManager.score = GlobalVariables.starValuesLevel1[4];
                                    break;
                                case 1:
                                    GameplayManager.gameplayManager.score = GlobalVariables.starValuesLevel2[4];
                                    break;
                                case 2:
                                    GameplayManager.gameplayManager.score = GlobalVariables.starValuesLevel3[4];
                                    break;
                                case 3:
                                    GameplayManager.gameplayManager.score = GlobalVariables.starValuesLevel4[4];
                                    break;
                                case 4:
                                    GameplayManager.gameplayManager.score = GlobalVariables.starValuesLevel5[4];
                                    break;
                                default:
                                    break;
                            }

                            GameplayManager.gameplayManager.GameOver();


                        }
                    }
                    else
                    {
                        // More lines remain in the current list.
                        ShowNextLine();
                    }
                    break;
                case "Choices":
                    // Index 1 means the question has been fully typed. Buttons left from an
                    // earlier choice are reused. Destroy takes effect only after the current
                    // Update loop, so childCount still counts children destroyed in this method,
                    // which is why the reuse test below compares with childCount - 2.
                    if (currentStoryLineIndex == 1)
                    {


                        if (activeCharacterPosition == "left")
                        {
                            // The last child is the question button added after the answers in the
                            // previous round, so it is destroyed first; answer buttons beyond the
                            // new answer count are then removed from the end.
                            if (leftCharacterChoicesHolder.childCount > 0)
                            {
                                Destroy(leftCharacterChoicesHolder.GetChild(leftCharacterChoicesHolder.childCount -1).gameObject);
                            }
                            if (choicesItem.answers.Count < leftCharacterChoicesHolder.childCount)
                            {
                                for (int i = leftCharacterChoicesHolder.childCount - 1; i > choicesItem.answers.Count - 1; i--)
                                {
                                    Destroy(leftCharacterChoicesHolder.GetChild(i).gameObject);
                                }
                            }

                        }
                        if(activeCharacterPosition == "right")
                        {
                            if (rightCharacterChoicesHolder.childCount > 0)
                            {
                                Destroy(rightCharacterChoicesHolder.GetChild(rightCharacterChoicesHolder.childCount - 1).gameObject);
                            }
                            if (choicesItem.answers.Count < rightCharacterChoicesHolder.childCount)
                            {
                                for (int i = rightCharacterChoicesHolder.childCount - 1; i > choicesItem.answers.Count - 1; i--)
                                {
                                    Destroy(rightCharacterChoicesHolder.GetChild(i).gameObject);
                                }
                            }

                        }

                        // Example: last time 3 answers plus the question made 4 children. With 4
                        // new answers, child 3 is destroyed but still counted, so answers 0 to 2
                        // reuse children 0 to 2 and answer 3, being greater than 2, gets a new
                        // button. With 2 new answers, children 2 and 3 are destroyed and answers 0
                        // and 1 reuse. With an empty holder the bound is -2 and every answer gets
                        // a new button.
                        for (int i = 0; i < choicesItem.answers.Count; i++)
                        {
                            if (activeCharacterPosition == "left")
                            {
                                if (i > leftCharacterChoicesHolder.childCount - 2)
                                {
                                    GameObject tempChoiceButton = Instantiate(choicePrefab, leftCharacterChoicesHolder);
                                    tempChoiceButton.transform.localScale = Vector3.one;
                                    tempChoiceButton.transform.Find("Text").GetComponent<TextMeshProUGUI>().text = choicesItem.answers[i].text;
                                    // Each button keeps the answer's idResponse as its
                                    // responseIndex and receives the price through SetPrice,
                                    // whether new or reused.
                                    tempChoiceButton.GetComponent<ChoiceButton>().responseIndex = choicesItem.answers[i].idResponse;
                                    tempChoiceButton.GetComponent<ChoiceButton>().SetPrice(choicesItem.answers[i].price);
                                    responseSelected = false;
                                }
                                else
                                {
                                    leftCharacterChoicesHolder.GetChild(i).transform.Find("Text").GetComponent<TextMeshProUGUI>().text = choicesItem.answers[i].text;
                                    leftCharacterChoicesHolder.GetChild(i).GetComponent<ChoiceButton>().responseIndex = choicesItem.answers[i].idResponse;
                                    leftCharacterChoicesHolder.GetChild(i).GetComponent<ChoiceButton>().SetPrice(choicesItem.answers[i].price);
                                    responseSelected = false;
                                }


                            }
                            else if (activeCharacterPosition == "right")
                            {
                                if (i > rightCharacterChoicesHolder.childCount - 2)
                                {
                                    GameObject tempChoiceButton = Instantiate(choicePrefab, rightCharacterChoicesHolder);
                                    tempChoiceButton.transform.localScale = Vector3.one;
                                    tempChoiceButton.transform.Find("Text").GetComponent<TextMeshProUGUI>().text = choicesItem.answers[i].text;
                                    tempChoiceButton.GetComponent<ChoiceButton>().responseIndex = choicesItem.answers[i].idResponse;
                                    tempChoiceButton.GetComponent<ChoiceButton>().SetPrice(choicesItem.answers[i].price);
                                    responseSelected = false;
                                }
                                else
                                {
                                    rightCharacterChoicesHolder.GetChild(i).transform.Find("Text").GetComponent<TextMeshProUGUI>().text = choicesItem.answers[i].text;
                                    rightCharacterChoicesHolder.GetChild(i).GetComponent<ChoiceButton>().responseIndex = choicesItem.answers[i].idResponse;
                                    rightCharacterChoicesHolder.GetChild(i).GetComponent<ChoiceButton>().SetPrice(choicesItem.answers[i].price);
                                    responseSelected = false;
                                }
                            }
                        }

                        // The question button is added after the answers, which makes it the last
                        // child that the next choice round destroys first.
                        if (activeCharacterPosition == "left")
                        {
                            GameObject tempQuestionButton = Instantiate(questionPrefab, leftCharacterChoicesHolder);
                            tempQuestionButton.transform.localScale = Vector3.one;
                            tempQuestionButton.transform.Find("Text").GetComponent<TextMeshProUGUI>().text = choicesItem.question.text.Replace("****", GlobalVariables.mainCharacterName);
                        }
                        else if (activeCharacterPosition == "right")
                        {
                            GameObject tempQuestionButton = Instantiate(questionPrefab, rightCharacterChoicesHolder);
                            tempQuestionButton.transform.localScale = Vector3.one;
                            tempQuestionButton.transform.Find("Text").GetComponent<TextMeshProUGUI>().text = choicesItem.question.text.Replace("****", GlobalVariables.mainCharacterName);
                        }

                        bool isFirstChoice = false;

                        // If the question came from a Narator, the middle panel closes and the
                        // character named Me is shown on the active side instead, created from
                        // Characters/Me/Character the first time. isFirstChoice then keeps the
                        // code after this block from hiding a side bubble that was never shown.
                        // Only Narator is checked here, not Note or SMS.
                        if (lastCharacterName.Contains("Narator"))
                        {
                            
                            isFirstChoice = true;
                            naratorActive = false;
                            middleCharacterHolder.transform.parent.GetComponent<Animator>().Play("Hide", 0, 0);
                            middleCharacterText.transform.parent.parent.GetComponent<Animator>().Play("HideText", 0, 0);

                            // Setting lastCharacterName to Me before the search loop makes that
                            // loop find and activate the Me character.
                            lastCharacterName = "Me";

                            if (activeCharacterPosition == "left")
                            {

                                bool characterExistsAlready = false;
                                for (int i = 0; i < listOfCharacters.Count; i++)
                                {
                                    if (listOfCharacters[i].name == "Me")
                                    {
                                        characterExistsAlready = true;
                                    }
                                }
                                if (!characterExistsAlready)
                                {
                                    GameObject character = Instantiate(Resources.Load("Characters/Me/Character")) as GameObject;
                                    character.name = "Me";

                                    character.transform.SetParent(leftCharacterHolder.transform);
                                    character.transform.localScale = character.GetComponent<StoryCharacter>().scaleOnScene;
                                    character.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
                                    listOfCharacters.Add(character.GetComponent<StoryCharacter>());
                                    character.SetActive(false);

                                }

                                for (int i = 0; i < listOfCharacters.Count; i++)
                                {
                                    if (listOfCharacters[i].name == lastCharacterName)
                                    {
                                        listOfCharacters[i].gameObject.SetActive(true);
                                        listOfCharacters[i].transform.SetParent(leftCharacterHolder.transform);
                                        listOfCharacters[i].transform.localScale = listOfCharacters[i].GetComponent<StoryCharacter>().scaleOnScene;
                                        listOfCharacters[i].transform.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
                                        currentCharacterIndex = i;
                                        break;
                                    }
                                }
                                leftCharacterHolder.transform.parent.GetComponent<Animator>().Play("Show", 0, 0);

                            }
                            else if (activeCharacterPosition == "right")
                            {
                                bool characterExistsAlready = false;
                                for (int i = 0; i < listOfCharacters.Count; i++)
                                {
                                    if (listOfCharacters[i].name == "Me")
                                    {
                                        characterExistsAlready = true;
                                    }
                                }
                                if (!characterExistsAlready)
                                {
                                    GameObject character = Instantiate(Resources.Load("Characters/Me/Character")) as GameObject;
                                    character.name = "Me";

                                    character.transform.SetParent(rightCharacterHolder.transform);
                                    character.transform.localScale = character.GetComponent<StoryCharacter>().scaleOnScene;
                                    character.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
                                    listOfCharacters.Add(character.GetComponent<StoryCharacter>());
                                    character.SetActive(false);
                                }

                                for (int i = 0; i < listOfCharacters.Count; i++)
                                {
                                    if (listOfCharacters[i].name == lastCharacterName)
                                    {
                                        listOfCharacters[i].gameObject.SetActive(true);
                                        listOfCharacters[i].transform.SetParent(rightCharacterHolder.transform);
                                        listOfCharacters[i].transform.localScale = listOfCharacters[i].GetComponent<StoryCharacter>().scaleOnScene;
                                        listOfCharacters[i].transform.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
                                        currentCharacterIndex = i;
                                        break;
                                    }
                                }
                                rightCharacterHolder.transform.parent.GetComponent<Animator>().Play("Show", 0, 0);

                            }
                        }

                        // The choice background and the choice panel open on the active side,
                        // after the speaker's bubble is hidden.
                        if (activeCharacterPosition == "left")
                        {
                            leftCharacterChoicesHolder.parent.parent.Find("ChoicesTransparentBG").GetComponent<Animator>().Play("BGShow", 0, 0);
                            if (!isFirstChoice)
                            {
                                if (currentCharacterIsThinking)
                                {
                                    leftCharacterCloudText.transform.parent.parent.GetComponent<Animator>().Play("HideText", 0, 0);
                                }
                                else
                                {
                                    leftCharacterText.transform.parent.parent.GetComponent<Animator>().Play("HideText", 0, 0);
                                    
                                }
                                
                            }
                            

                            leftCharacterChoicesHolder.parent.GetComponent<Animator>().Play("ShowChoices", 0, 0);
                        }
                        else if (activeCharacterPosition == "right")
                        {
                            rightCharacterChoicesHolder.parent.parent.Find("ChoicesTransparentBG").GetComponent<Animator>().Play("BGShow", 0, 0);
                            if (!isFirstChoice)
                            {
                                if (currentCharacterIsThinking)
                                {
                                    rightCharacterCloudText.transform.parent.parent.GetComponent<Animator>().Play("HideText", 0, 0);
                                }
                                else
                                {
                                    rightCharacterText.transform.parent.parent.GetComponent<Animator>().Play("HideText", 0, 0);
                                }
                                
                            }
                            rightCharacterChoicesHolder.parent.GetComponent<Animator>().Play("ShowChoices", 0, 0);
                        }
                    }
                    // An SMS question typed before the chat was open left the index at 0, so the
                    // tap replays it, as for an SMS story line: the phone opens and the text is typed.
                    else
                    {
                        StartCoroutine(TypeText(choicesItem.question.actor, choicesItem.question.emotion, choicesItem.question.text));
                    }
                    break;
                    
                default:
                    break;
            }
        }
        else
        {
            // A tap during typing: the click plays once and showFullMessage makes TypeText finish
            // the line; further taps before it finishes do nothing.
            if (!showFullMessage)
            {
                StorySoundManager.storySoundManager.Play_ClickSound();
                showFullMessage = true;
            }
            
        }


    }

    /// <summary>
    /// Runs one action string of the form name or name_parameter. Only the first two '_' parts are
    /// used, so Condition_met_a adds the condition met. Without '_' the whole string is the name
    /// and the parameter stays empty. The parameter is checked first for the thinking switches and
    /// the wait, then the name picks the effect.
    /// </summary>
    public void DoTheAction(string action)
    {
        string actionToPreform = string.Empty;
        string parameter = string.Empty;
        if (action.Split('_').Length > 1)
        {
            actionToPreform = action.Split('_')[0];
            parameter = action.Split('_')[1];
        }
        else
        {
            actionToPreform = action.Split('_')[0];
        }
        

        // SelfCloud and SelfCloudStop turn the thought cloud on or off for this line. Every
        // parameter except Bell sets the wait after the action to zero; Bell leaves the previous
        // wait unchanged.
        switch (parameter)
        {
            case "SelfCloud":
                currentActionLenght = 0f;
                currentCharacterIsThinking = true;
                break;
            case "SelfCloudStop":
                currentActionLenght = 0f;
                currentCharacterIsThinking = false;
                break;
            case "Bell":
                break;

            default:
                currentActionLenght = 0f;
                break;
        }

        switch (actionToPreform)
        {
            case "NextScene":
                // The scene number is zero-padded until it has at least four characters that are
                // not ASCII letters: 12 becomes 0012, 7b becomes 0007b, and 12345 stays as it is.
                // The result names the file, for example scene_0012.xml.
                int numOfLetters = System.Text.RegularExpressions.Regex.Matches(parameter, "[a-zA-Z]").Count;

                if(parameter.Length - numOfLetters < 4)
                {
                    string temp = parameter;
                    for (int i = 0; i < 4 - parameter.Length + numOfLetters; i++)
                    {
                        temp = "0" + temp;                      
                    }
                    parameter = temp;

                }
                
                
                
                nextStoryXml = "scene_" + parameter + ".xml";

                bool alreadyFound = false;
                int choiceXmlIndex = -1;

                // The file is looked for only in level entries that list several scene files
                // separated by '!'. Its position k within that entry is kept, and the first match
                // ends the search.
                for (int i = 0; i < GlobalVariables.storyLevelXmls.Length; i++)
                {
                    for (int j = 0; j < GlobalVariables.storyLevelXmls[i].Count; j++)
                    {
                        if (!alreadyFound && GlobalVariables.storyLevelXmls[i][j].Split('!').Length > 1)
                        {
                            
                            string[] sceneFiles = GlobalVariables.storyLevelXmls[i][j].Split('!');
                            
                            
                            for (int k = 0; k < sceneFiles.Length; k++)
                            {
                                
                                if (sceneFiles[k] == nextStoryXml)
                                {
                                    choiceXmlIndex = k;
                                    alreadyFound = true;
                                    
                                    break;
                                }
                            }
                        } else if (!alreadyFound && GlobalVariables.storyLevelXmls[i][j] == nextStoryXml && GlobalVariables.storyLevelXmls[i][j] == "0")
                        {
                            nextStoryLocation = string.Empty;
                            nextStoryXml = string.Empty;
                            alreadyFound = true;
                            break;
                        }
                    }
                    if (alreadyFound)
                    {
                        break;
                    }
                }

                if (alreadyFound)
                {
                    // The location is taken from the possible-locations entry indexed by how many
                    // locations are already stored, split on '!' and read at the same position k
                    // as the file, so file lists and location lists must line up entry by entry.
                    nextStoryLocation = GlobalVariables.possibleStoryLocationsFromXml[GlobalVariables.storyLocations.Count].Split('!')[choiceXmlIndex];
                }
                else
                {
                    // A scene file not found in any multi-file entry clears both values, so
                    // nothing is passed on when the scene ends.
                    nextStoryLocation = string.Empty;
                    nextStoryXml = string.Empty;
                }

                break;
            // Condition and SetCondition both add the parameter once, and ClearCondition removes
            // it. These edits decide which conditional storyItems play later in this scene and,
            // once copied back at the end, in later scenes.
            case "Condition":
                if (!listOfTemporaryConditions.Contains(parameter))
                {
                    listOfTemporaryConditions.Add(parameter);
                }
                
                break;
            case "SoundOn":
                break;
            // SmsMe marks the chat as already open, so a following SMS line is typed without the
            // opening step.
            case "SmsMe":
                chatingStarted = true;
                break;
            // Thinking makes this line use the thought cloud, like a SelfCloud parameter.
            case "Thinking":
                currentCharacterIsThinking = true;
                break;
            case "SetCondition":
                Debug.Log("testis da li ulazi u set condition");
                if (!listOfTemporaryConditions.Contains(parameter))
                {
                    listOfTemporaryConditions.Add(parameter);
                }
                break;
            case "ClearCondition":
                if (listOfTemporaryConditions.Contains(parameter))
                {
                    listOfTemporaryConditions.Remove(parameter);
                }
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// Returns the first spawned character whose GameObject name equals name exactly, including any
    /// suffix such as _SMS, or null when there is none.
    /// </summary>
    public StoryCharacter FindCharacterWithName(string name)
    {
        for (int i = 0; i < listOfCharacters.Count; i++)
        {
            if (listOfCharacters[i].name == name)
            {
                return listOfCharacters[i];
            }
        }

        return null;
    }
    #region Subclasses

    /// <summary>
    /// Holds the lines of the item being played; the list constructor keeps the caller's list
    /// object itself rather than a copy.
    /// </summary>
    public class StoryLine
    {
        public List<Line> lines;

        public StoryLine()
        {
            lines = new List<Line>();
        }

        public StoryLine(List<Line> lines)
        {
            this.lines = lines;
        }

        /// <summary>
        /// Clearing and refilling keeps the same list object, so any reference taken to lines sees
        /// the new item's lines.
        /// </summary>
        public void ClearAllLines()
        {
            lines.Clear();
        }

        public void AddLinesToList(List<Line> newLines)
        {
            lines.AddRange(newLines);
        }
    }

    /// <summary>
    /// A question line plus its answers in XML order, which is also the order of the buttons.
    /// </summary>
    public class Choices
    {
        public Line question;
        public List<Answer> answers;

        public Choices(Line question, List<Answer> answers)
        {
            this.question = question;
            this.answers = answers;
        }

        /// <summary>
        /// The answers list is cleared and refilled in place, as storyLineItem's lines are.
        /// </summary>
        public void ClearAllAnswers()
        {
            answers.Clear();
        }

        public void AddAnswersToList(List<Answer> answers)
        {
            this.answers.AddRange(answers);
        }
    }

    /// <summary>
    /// actor is the full speaker name including any suffix, emotion the Animator state to play, and
    /// action a '#'-separated list for DoTheAction or empty.
    /// </summary>
    public class Line
    {
        public string actor;
        public string emotion;
        public string text;
        public string action;

        /// <summary>
        /// Without an action the field is the empty string, not null, so the action.Length &gt; 1
        /// tests treat the line as having no action.
        /// </summary>
        public Line(string actor, string emotion, string text)
        {
            this.actor = actor;
            this.emotion = emotion;
            this.text = text;
            this.action = string.Empty;
        }

        public Line(string actor, string emotion, string text, string action)
        {
            this.actor = actor;
            this.emotion = emotion;
            this.text = text;
            this.action = action;
        }
    }

    /// <summary>
    /// idResponse is stored on the answer's button as its responseIndex, text labels the button,
    /// and price is passed to the button's SetPrice; the two-argument constructor sets price to 0.
    /// </summary>
    public class Answer
    {
        public int idResponse;
        public string text;
        public int price;

        public Answer(int idResponce, string text)
        {
            this.idResponse = idResponce;
            this.text = text;
            this.price = 0;
        }

        public Answer(int idResponce, string text, int price)
        {
            this.idResponse = idResponce;
            this.text = text;
            this.price = price;
        }
    }

    #endregion
}
