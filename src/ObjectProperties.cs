using UnityEngine;

/// <summary>
/// On each hidden object: its name, the word the player is given, and what the picture and
/// silhouette modes show.
/// </summary>
public class ObjectProperties : MonoBehaviour
{
    public string objectName;
    public Vector3 objectPosition;
    public string translation;
    public string anagram;
    public Sprite objectSprite;
    public bool isSilhouette;
    public AudioClip soundIdle;

    void Awake()
    {
        // Scene parts get this component at run time, before they have a translation.
        if (!string.IsNullOrEmpty(translation))
            anagram = JumbleLetters(translation);
    }

    /// <summary>
    /// The letters of the word in a random order other than the word's own, unless all its
    /// letters are the same.
    /// </summary>
    string JumbleLetters(string word)
    {
        char[] letters = word.ToCharArray();
        string jumbled = word;
        while (jumbled == word && word.Trim(word[0]).Length > 0)
        {
            for (int i = letters.Length - 1; i > 0; i--)
            {
                int j = Random.Range(0, i + 1);
                char temp = letters[i];
                letters[i] = letters[j];
                letters[j] = temp;
            }
            jumbled = new string(letters);
        }

        return jumbled;
    }
}
