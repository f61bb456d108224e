using UnityEngine;
using UnityEngine.UI;
using TMPro;
using static SceneTools;

/// <summary>
/// The story part of the gameplay scene: character holders on the left, right and in the middle,
/// their speech bubbles, thought clouds, name tags and choice panels, a tap area, and the character
/// prefabs that the story loads from Resources.
/// </summary>
public static class StoryCanvas
{
    public static GameObject Build()
    {
        GameObject storyCanvas = MakeUI("StoryCanvas", null, typeof(StoryManager), typeof(StorySoundManager), typeof(AudioSource));
        StoryManager storyManager = storyCanvas.GetComponent<StoryManager>();
        storyCanvas.GetComponent<StorySoundManager>().clickSound = storyCanvas.GetComponent<AudioSource>();
        storyManager.transparentBackgroundAnimator = MakeUI("TransparentBackground", storyCanvas.transform, typeof(Image), typeof(Animator)).GetComponent<Animator>();

        storyManager.leftCharacterHolder = MakeHolder("Left", storyCanvas.transform);
        storyManager.leftCharacterText = MakeBubble("LeftTextBubble", storyCanvas.transform, out storyManager.leftCharacterNameHolder);
        storyManager.leftCharacterCloudText = MakeBubble("LeftCloudBubble", storyCanvas.transform, out storyManager.leftCharacterCloudNameHolder);
        storyManager.leftCharacterChoicesHolder = MakeChoices("LeftChoices", storyCanvas.transform);

        storyManager.rightCharacterHolder = MakeHolder("Right", storyCanvas.transform);
        storyManager.rightCharacterText = MakeBubble("RightTextBubble", storyCanvas.transform, out storyManager.rightCharacterNameHolder);
        storyManager.rightCharacterCloudText = MakeBubble("RightCloudBubble", storyCanvas.transform, out storyManager.rightCharacterCloudNameHolder);
        storyManager.rightCharacterChoicesHolder = MakeChoices("RightChoices", storyCanvas.transform);

        storyManager.middleCharacterHolder = MakeHolder("Middle", storyCanvas.transform);
        storyManager.middleCharacterText = MakeBubble("MiddleTextBubble", storyCanvas.transform, out storyManager.middleCharacterNameHolder);
        storyManager.middleCharacterCloudNameHolder = storyManager.middleCharacterNameHolder;
        storyManager.middleCharacterChoicesHolder = MakeChoices("MiddleChoices", storyCanvas.transform);

        MakeButton("TapArea", storyCanvas.transform, storyManager.ShowFullText);

        GameObject choice = MakeUI("Choice", null, typeof(Image), typeof(Button), typeof(ChoiceButton));
        MakeTMP("Text", choice.transform);
        ChoiceButton choiceButton = choice.GetComponent<ChoiceButton>();
        choiceButton.priceHolder = MakeUI("PriceHolder", choice.transform, typeof(Image));
        choiceButton.priceText = MakeTMP("Text", choiceButton.priceHolder.transform);
        storyManager.choicePrefab = Engine.MakePrefab(choice);

        GameObject question = MakeUI("Question", null, typeof(Image));
        MakeTMP("Text", question.transform);
        storyManager.questionPrefab = Engine.MakePrefab(question);

        foreach (string actor in new[] { "Narator", "Anna", "Ben", "Me" })
            RegisterCharacter(actor, false);
        RegisterCharacter("Ben_SMS", true);

        return storyCanvas;
    }

    /// <summary>
    /// A character holder inside a slot whose Animator shows and hides it.
    /// </summary>
    static GameObject MakeHolder(string side, Transform parent)
    {
        GameObject slot = MakeUI(side + "Character", parent, typeof(Animator));
        return MakeUI("CharacterHolder", slot.transform);
    }

    /// <summary>
    /// A bubble (its Animator shows and hides the text) holding a name tag and the text.
    /// </summary>
    static TextMeshProUGUI MakeBubble(string name, Transform parent, out TextMeshProUGUI nameHolder)
    {
        GameObject bubble = MakeUI(name, parent, typeof(Animator));
        GameObject background = MakeUI("Background", bubble.transform, typeof(Image));
        nameHolder = MakeTMP("NameHolder", bubble.transform);
        return MakeTMP("Text", background.transform);
    }

    /// <summary>
    /// The choices holder, inside a panel that shows and hides the choices, beside the transparent
    /// background.
    /// </summary>
    static Transform MakeChoices(string name, Transform parent)
    {
        GameObject choices = MakeUI(name, parent);
        MakeUI("ChoicesTransparentBG", choices.transform, typeof(Image), typeof(Animator));
        GameObject panel = MakeUI("ChoicesPanel", choices.transform, typeof(Animator));
        return MakeUI("ChoicesHolder", panel.transform).transform;
    }

    static TextMeshProUGUI MakeTMP(string name, Transform parent)
    {
        return MakeUI(name, parent, typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>();
    }

    /// <summary>
    /// A character prefab at Characters/actor/Character. An SMS actor shows its text in a phone
    /// whose TextHolder starts closed.
    /// </summary>
    static void RegisterCharacter(string actor, bool sms)
    {
        GameObject character = MakeUI("Character", null, typeof(StoryCharacter));
        character.GetComponent<StoryCharacter>().scaleOnScene = new Vector3(0.8f, 0.8f, 1f);
        if (sms)
        {
            GameObject textHolder = MakeUI("TextHolder", character.transform, typeof(Animator));
            textHolder.GetComponent<Animator>().Play("SMSDefault");
            MakeTMP("Text", MakeUI("NameHolder", MakeUI("NameTagHolder", textHolder.transform).transform).transform);
            MakeTMP("Text", MakeUI("CharacterTextHolder", textHolder.transform).transform);
        }
        else
        {
            MakeUI("Body", character.transform, typeof(Image), typeof(Animator));
        }
        Engine.RegisterResource("Characters/" + actor + "/Character", Engine.MakePrefab(character));
    }
}
