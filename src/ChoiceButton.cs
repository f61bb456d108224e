using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// One answer of a story choice. A click picks its response, once per set of choices.
/// </summary>
public class ChoiceButton : MonoBehaviour
{
    public int responseIndex;
    public GameObject priceHolder;
    public TextMeshProUGUI priceText;

    void Awake()
    {
        GetComponent<Button>().onClick.AddListener(SelectChoice);
    }

    /// <summary>
    /// Shows the price on the button; a free answer shows none.
    /// </summary>
    public void SetPrice(int price)
    {
        priceHolder.SetActive(price > 0);
        priceText.text = price.ToString();
    }

    public void SelectChoice()
    {
        if (StoryManager.responseSelected)
            return;

        StoryManager.responseSelected = true;
        StoryManager.selectedChoiceResponseIndex = responseIndex;
        StorySoundManager.storySoundManager.Play_ClickSound();
        StoryManager.Instance.LoadResponseStoryItem(responseIndex);
    }
}
