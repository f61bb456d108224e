/*
 * Plays story levels, mode 10, in the host's gameplay scene. StartStory launches a level and waits
 * until its first line is fully typed; Tap clicks the tap area and waits for the next line the
 * same way, and StartStoryAtTheChoices uses both to bring level 0 to its question. The last test
 * finishes a level, checks its score and what it carried into GlobalVariables, then loads the next
 * level to show those values are used.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// Story levels (mode 10) in the host's gameplay scene: lines, choices, actions and the end.
/// </summary>
public class StoryTests : IDisposable
{
    public void Dispose()
    {
        TestGame.AssertNoScriptErrors();
    }

    static StoryManager StartStory(int level)
    {
        // Arguments are the scene, mode 10, a 0 and the level number.
        TestGame.Start(Host.GameplaySceneName, "10", "0", level.ToString());
        WaitForTheLine();
        return StoryManager.Instance;
    }

    /// <summary>
    /// Runs frames until the line being typed is shown in full.
    /// </summary>
    static void WaitForTheLine()
    {
        // At most 900 frames are run; the assert then stops the test at an unfinished line instead
        // of letting it go on.
        for (int frame = 0; frame < 900 && !StoryManager.Instance.canTapToContinue; frame++)
            Engine.Frame();
        Assert.True(StoryManager.Instance.canTapToContinue);
    }

    static void Tap(int taps = 1)
    {
        for (int tap = 0; tap < taps; tap++)
        {
            TestGame.Run("click StoryCanvas/TapArea");
            // Waiting after each click makes the next tap advance to a new line rather than finish
            // typing the current one.
            WaitForTheLine();
        }
    }

    /// <summary>
    /// Plays level 0 up to its choices and shows them.
    /// </summary>
    static StoryManager StartStoryAtTheChoices()
    {
        StoryManager story = StartStory(0);
        // Six taps reach the last line before the question; the seventh click shows the choices,
        // which callers read after the 0.1 s wait.
        Tap(6);
        TestGame.Run("click StoryCanvas/TapArea", "wait 0.1");
        return story;
    }

    [Fact]
    public void LinesAreTypedIntoTheSpeakersSlotsAndATapFinishesTheLine()
    {
        StoryManager story = StartStory(0);
        Assert.Equal("A rainy morning in the old house.", story.middleCharacterText.text);
        // The narrator's line goes to the middle slot, and the narrator object sits under the
        // middle holder.
        Assert.Equal(story.middleCharacterHolder.transform, story.FindCharacterWithName("Narator").transform.parent);

        // The first tap during typing finishes the line, with **** as the main character's name.
        TestGame.Run("click StoryCanvas/TapArea", "wait 1.2");
        // Advancing and waiting 1.2 s leaves the second line mid-typing: StartsWith takes the
        // expected prefix first, so the shown text must be a start of the full line.
        Assert.False(story.canTapToContinue);
        Assert.NotEmpty(story.leftCharacterText.text);
        Assert.StartsWith(story.leftCharacterText.text, "Good morning, Alex!");
        Assert.NotEqual("Good morning, Alex!", story.leftCharacterText.text);
        TestGame.Run("click StoryCanvas/TapArea", "wait 0.1");
        Assert.Equal("Good morning, Alex!", story.leftCharacterText.text);
        Assert.Equal("Anna", story.leftCharacterNameHolder.text);

        Tap();
        StoryCharacter ben = story.FindCharacterWithName("Ben");
        Assert.Equal("Anna, have you seen my keys?", story.rightCharacterText.text);
        Assert.Equal("Ben", story.rightCharacterNameHolder.text);
        // Ben speaks from the right slot in his Idle state, and Anna, who spoke before, is
        // inactive.
        Assert.Equal(story.rightCharacterHolder.transform, ben.transform.parent);
        Assert.Equal("Idle", ben.transform.GetChild(0).GetComponent<Animator>().currentState);
        Assert.False(story.FindCharacterWithName("Anna").gameObject.activeSelf);

        Tap();
        Assert.Equal("He loses them every day.", story.leftCharacterCloudText.text);
        // The cloud line plays the ShowText state of the animator two levels above it, with Anna
        // back under the left holder.
        Assert.Equal("ShowText", story.leftCharacterCloudText.transform.parent.parent.GetComponent<Animator>().currentState);
        Assert.Equal(story.leftCharacterHolder.transform, story.FindCharacterWithName("Anna").transform.parent);

        // An SMS opens the phone in the middle on the next tap, then shows the text.
        Tap();
        Transform phone = story.FindCharacterWithName("Ben_SMS").transform;
        Assert.Equal(story.middleCharacterHolder.transform, phone.parent);
        Assert.Equal("SMSDefault", phone.Find("TextHolder").GetComponent<Animator>().currentState);
        Tap();
        Assert.Equal("OpenSMS", phone.Find("TextHolder").GetComponent<Animator>().currentState);
        Assert.Equal("Meet me downstairs.", phone.Find("TextHolder/CharacterTextHolder/Text").GetComponent<TMPro.TextMeshProUGUI>().text);
        Assert.Equal(0, SoundManager.Instance.hintInactiveSound.playCount);
    }

    [Fact]
    public void ChoicesShowEachAnswerWithItsPriceAndTheFirstClickPicksTheResponse()
    {
        StoryManager story = StartStoryAtTheChoices();
        Transform choices = story.leftCharacterChoicesHolder;
        // Two answers, then the question last: the free first answer hides its price holder, and
        // the second shows a price of 20.
        Assert.Equal(3, choices.childCount);
        Assert.Equal("To the park", choices.GetChild(0).Find("Text").GetComponent<TMPro.TextMeshProUGUI>().text);
        Assert.False(choices.GetChild(0).GetComponent<ChoiceButton>().priceHolder.activeSelf);
        Assert.Equal("To the cafe", choices.GetChild(1).Find("Text").GetComponent<TMPro.TextMeshProUGUI>().text);
        Assert.Equal("20", choices.GetChild(1).GetComponent<ChoiceButton>().priceText.text);
        Assert.True(choices.GetChild(1).GetComponent<ChoiceButton>().priceHolder.activeSelf);
        Assert.Equal("Where should Alex go?", choices.GetChild(2).Find("Text").GetComponent<TMPro.TextMeshProUGUI>().text);
        Assert.True(story.FindCharacterWithName("Me").gameObject.activeSelf);
        Assert.Equal("ShowChoices", choices.parent.GetComponent<Animator>().currentState);

        // Only the first click counts: answer 1 is kept although answer 0 is clicked right after,
        // and the choices hide.
        TestGame.Run("click ChoicesHolder/1", "click ChoicesHolder/0");
        Assert.Equal(1, StoryManager.selectedChoiceResponseIndex);
        Assert.Equal("HideChoices", choices.parent.GetComponent<Animator>().currentState);
        WaitForTheLine();
        Assert.Equal("I will order the coffee.", story.rightCharacterText.text);
    }

    [Fact]
    public void AnSmsQuestionOpensThePhoneOnTheNextTapAndThenShowsTheChoices()
    {
        // Statics are reset, then given a chosen scene file and a condition as a finished level
        // would leave them; Launch, unlike Start, does not reset them again.
        TestGame.ResetStatics();
        GlobalVariables.choiceXmlNames.Add("scene_0003.xml");
        GlobalVariables.listOfConditions.Add("coffee");
        TestGame.Launch(Host.GameplaySceneName, "10", "0", "1");
        WaitForTheLine();
        StoryManager story = StoryManager.Instance;
        Tap(2);
        Transform phone = story.FindCharacterWithName("Ben_SMS").transform;
        Assert.Equal("SMSDefault", phone.Find("TextHolder").GetComponent<Animator>().currentState);
        Tap();
        Assert.Equal("OpenSMS", phone.Find("TextHolder").GetComponent<Animator>().currentState);
        Assert.Equal("Can you bring me one?", phone.Find("TextHolder/CharacterTextHolder/Text").GetComponent<TMPro.TextMeshProUGUI>().text);
        TestGame.Run("click StoryCanvas/TapArea", "wait 0.1");
        // The SMS text is also the question, the third child of the choices holder.
        Assert.Equal("Can you bring me one?", story.leftCharacterChoicesHolder.GetChild(2).Find("Text").GetComponent<TMPro.TextMeshProUGUI>().text);
    }

    [Theory]
    [InlineData(0, "The rain has stopped.", "metBen", "scene_0002.xml", "Park")]
    [InlineData(1, "And so the day began.", "rain,coffee", "scene_0003.xml", "Cafe")]
    public void ActionsSetConditionsThatKeepOrSkipItemsAndNameTheNextScene(int answer, string afterResponse, string conditions, string nextXml, string nextLocation)
    {
        StoryManager story = StartStoryAtTheChoices();
        // Level 0 has set the condition rain by the time its choices show.
        Assert.Equal(new List<string> { "rain" }, story.listOfTemporaryConditions);

        TestGame.Run("click ChoicesHolder/" + answer);
        WaitForTheLine();
        Tap();
        // The response line may be in the right or the middle slot, and answer 0 needs one more
        // tap to reach the end of its actions.
        Assert.Contains(afterResponse, new[] { story.rightCharacterText.text, story.middleCharacterText.text });
        if (answer == 0)
            Tap();
        // Answer 0 leaves only metBen and names scene_0002.xml in Park; answer 1 keeps rain, adds
        // coffee and names scene_0003.xml in Cafe.
        Assert.Equal(conditions, string.Join(",", story.listOfTemporaryConditions));
        Assert.Equal(nextXml, story.nextStoryXml);
        Assert.Equal(nextLocation, story.nextStoryLocation);
    }

    [Fact]
    public void TheEndScoresTheLevelAndTheChosenSceneAndConditionsCarryOver()
    {
        StartStoryAtTheChoices();
        TestGame.Run("click ChoicesHolder/0");
        WaitForTheLine();
        Tap(2);
        GameplayManager game = GameplayManager.gameplayManager;
        // Two taps after the response the popup is still hidden; the next tap ends the level, so
        // it is not followed by WaitForTheLine.
        Assert.False(game.levelCompletePopup.activeSelf);
        TestGame.Run("click StoryCanvas/TapArea");
        Assert.Equal("1000", game.levelCompleteScoreText.text);
        Assert.Equal("5", game.levelCompleteStarsText.text);
        // The level's temporary conditions, chosen scene file and location are now in
        // GlobalVariables.
        Assert.Equal(new List<string> { "metBen" }, GlobalVariables.listOfConditions);
        Assert.Equal(new List<string> { "scene_0002.xml" }, GlobalVariables.choiceXmlNames);
        Assert.Equal(new List<string> { "Park" }, GlobalVariables.storyLocations);

        // The 4.5 s wait covers the loading scene's fill and switch; the story then uses the
        // carried scene file, named without its extension.
        TestGame.Run("load LoadingScene 10 0 1", "wait 4.5");
        StoryManager story = StoryManager.Instance;
        Assert.Equal("scene_0002", story.xmlName);
        WaitForTheLine();
        Tap();
        Assert.Equal("Glad you came, Alex.", story.leftCharacterText.text);
        Tap();
        // The last item needs "coffee", which the park path never set, so this tap ends the scene.
        TestGame.Run("click StoryCanvas/TapArea");
        Assert.Equal("1500", GameplayManager.gameplayManager.levelCompleteScoreText.text);
    }
}
