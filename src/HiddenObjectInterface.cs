using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One offered entry in the gameplay interface: the word, picture, silhouette or scene part that
/// the player looks for.
/// </summary>
public class HiddenObjectInterface : MonoBehaviour
{
    public Text hiddenObjectText;
    public Image hiddenObjectImage;
    public RawImage hiddenObjectRawImage;
    public GameObject imagesGameplayHolder;

    public void SetRawImage(RawImage rawImage)
    {
        hiddenObjectRawImage = rawImage;
    }

    public void RefreshTextGraphics(string text)
    {
        hiddenObjectText.text = text;
    }

    public void RefreshImageGraphics(Sprite sprite)
    {
        hiddenObjectImage.sprite = sprite;
    }

    public void RefreshRawImageGraphics(RawImage rawImage)
    {
        hiddenObjectRawImage.texture = rawImage.texture;
        hiddenObjectRawImage.uvRect = rawImage.uvRect;
    }
}
