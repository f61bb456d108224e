/*
 * Shows which gameplay mode is about to load on the loading screen: it places that mode's icon
 * under a holder and writes the mode's localized name into a text field. SetGameplayIconAndText
 * reads the shared GlobalVariables.gameMode and uses it as the index into the icon list. It also
 * uses it to pick the matching LanguageManager string, so the order of listOfGameplayIcons must
 * line up with mode numbers 0 to 10. IconPlayFirst depends on the icon created there, reaching
 * into the holder's first child to restart its animation.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class LoadingControler : MonoBehaviour
{
    /// <summary>
    /// Parent for the instantiated mode icon; the code treats its first child as the current icon.
    /// </summary>
    public Transform gameplayIconHolder;
    /// <summary>
    /// Receives the mode name; its tag decides the letter case.
    /// </summary>
    public Text gameplayTypeText;

    /// <summary>
    /// Replaces the current icon and label for the active mode; LoadingScene.Awake calls it before
    /// the arriving animation plays.
    /// </summary>
    public void SetGameplayIconAndText()
    {
        // Only the first child is removed, so the holder is expected to hold at most one icon at a
        // time.
        if (gameplayIconHolder.childCount > 0)
        {
            Destroy(gameplayIconHolder.transform.GetChild(0).gameObject);
        }

        // Target for the final scale reset. If gameMode matches no case, no icon is created, the
        // label keeps its previous text, and only this empty object gets scaled.
        GameObject temp = new GameObject();

        // Every case follows one pattern: instantiate icon N for mode N under the holder, then
        // write mode N's name. For example, gameMode 3 spawns listOfGameplayIcons[3] and shows
        // LanguageManager.silhouettes.
        switch (GlobalVariables.gameMode)
        {
            case 0:
                temp = Instantiate(GlobalVariables.globalVariables.listOfGameplayIcons[0], gameplayIconHolder);
                // A text object tagged UpperCase gets the name in capitals, so a layout chooses
                // its style through the tag alone; any other tag gets the string unchanged.
                if (gameplayTypeText.tag.CompareTo("UpperCase") == 0)
                {
                    gameplayTypeText.text = LanguageManager.classic.ToUpper();
                }
                else
                {
                    gameplayTypeText.text = LanguageManager.classic;
                }
                break;
            case 1:
                temp = Instantiate(GlobalVariables.globalVariables.listOfGameplayIcons[1], gameplayIconHolder);
                if (gameplayTypeText.tag.CompareTo("UpperCase") == 0)
                {
                    gameplayTypeText.text = LanguageManager.timeAttack.ToUpper();
                }
                else
                {
                    gameplayTypeText.text = LanguageManager.timeAttack;
                }
                break;
            case 2:
                temp = Instantiate(GlobalVariables.globalVariables.listOfGameplayIcons[2], gameplayIconHolder);
                if (gameplayTypeText.tag.CompareTo("UpperCase") == 0)
                {
                    gameplayTypeText.text = LanguageManager.hiddenPictures.ToUpper();
                }
                else
                {
                    gameplayTypeText.text = LanguageManager.hiddenPictures;
                }
                break;
            case 3:
                temp = Instantiate(GlobalVariables.globalVariables.listOfGameplayIcons[3], gameplayIconHolder);
                if (gameplayTypeText.tag.CompareTo("UpperCase") == 0)
                {
                    gameplayTypeText.text = LanguageManager.silhouettes.ToUpper();
                }
                else
                {
                    gameplayTypeText.text = LanguageManager.silhouettes;
                }
                break;
            case 4:
                temp = Instantiate(GlobalVariables.globalVariables.listOfGameplayIcons[4], gameplayIconHolder);
                if (gameplayTypeText.tag.CompareTo("UpperCase") == 0)
                {
                    gameplayTypeText.text = LanguageManager.jumbledWords.ToUpper();
                }
                else
                {
                    gameplayTypeText.text = LanguageManager.jumbledWords;
                }
                break;
            case 5:
                temp = Instantiate(GlobalVariables.globalVariables.listOfGameplayIcons[5], gameplayIconHolder);
                if (gameplayTypeText.tag.CompareTo("UpperCase") == 0)
                {
                    gameplayTypeText.text = LanguageManager.flashlight.ToUpper();
                }
                else
                {
                    gameplayTypeText.text = LanguageManager.flashlight;
                }
                break;               
            case 6:
                temp = Instantiate(GlobalVariables.globalVariables.listOfGameplayIcons[6], gameplayIconHolder);
                if (gameplayTypeText.tag.CompareTo("UpperCase") == 0)
                {
                    gameplayTypeText.text = LanguageManager.sceneParts.ToUpper();
                }
                else
                {
                    gameplayTypeText.text = LanguageManager.sceneParts;
                }
                break;
            case 7:
                temp = Instantiate(GlobalVariables.globalVariables.listOfGameplayIcons[7], gameplayIconHolder);
                if (gameplayTypeText.tag.CompareTo("UpperCase") == 0)
                {
                    gameplayTypeText.text = LanguageManager.findTheDifference.ToUpper();
                }
                else
                {
                    gameplayTypeText.text = LanguageManager.findTheDifference;
                }
                break;
            case 8:
                temp = Instantiate(GlobalVariables.globalVariables.listOfGameplayIcons[8], gameplayIconHolder);
                if (gameplayTypeText.tag.CompareTo("UpperCase") == 0)
                {
                    gameplayTypeText.text = LanguageManager.mosaic.ToUpper();
                }
                else
                {
                    gameplayTypeText.text = LanguageManager.mosaic;
                }
                break;            
            case 9:
                temp = Instantiate(GlobalVariables.globalVariables.listOfGameplayIcons[9], gameplayIconHolder);
                if (gameplayTypeText.tag.CompareTo("UpperCase") == 0)
                {
                    gameplayTypeText.text = LanguageManager.memoryGame.ToUpper();
                }
                else
                {
                    gameplayTypeText.text = LanguageManager.memoryGame;
                }
                break;
            case 10:
                temp = Instantiate(GlobalVariables.globalVariables.listOfGameplayIcons[10], gameplayIconHolder);
                if (gameplayTypeText.tag.CompareTo("UpperCase") == 0)
                {
                    gameplayTypeText.text = LanguageManager.story.ToUpper();
                }
                else
                {
                    gameplayTypeText.text = LanguageManager.story;
                }
                break;
        }

        // Forces the new icon to unit local scale whatever scale is stored on the prefab.
        temp.transform.localScale = Vector3.one;
    }

    public void IconPlayIdle()
    {
    }

    public void IconPlayFirst()
    {
        // Expects the holder's first child to be the icon and the icon's first child to carry the
        // Animator. State "First" is played from time 0 on layer 0, so calling this again restarts
        // it. It throws if no icon has been placed.
        gameplayIconHolder.transform.GetChild(0).GetChild(0).GetComponent<Animator>().Play("First", 0, 0f);
    }
}
