/*
 * On Awake, finds the language element whose id equals selectedLanguage and copies each of its
 * string entries into the public static field named by the entry's name attribute, through
 * reflection. A field with no entry keeps its previous value, and calling LoadLanguage again after
 * changing selectedLanguage overwrites only the fields the new language names.
 */
using UnityEngine;
using System.Xml;

/// <summary>
/// Localized strings of the selected language, read from Resources/Languages/Strings.xml. Each
/// &lt;string name="..."&gt; entry fills the static field of that name.
/// </summary>
public class LanguageManager : MonoBehaviour
{
    public static string selectedLanguage = "en";
    public static string nameOfApplication;
    public static string classic;
    public static string timeAttack;
    public static string hiddenPictures;
    public static string silhouettes;
    public static string jumbledWords;
    public static string flashlight;
    public static string sceneParts;
    public static string findTheDifference;
    public static string mosaic;
    public static string memoryGame;
    public static string story;

    void Awake()
    {
        LoadLanguage();
    }

    public void LoadLanguage()
    {
        TextAsset stringsAsset = (TextAsset)Resources.Load("Languages/Strings");
        XmlDocument stringsXml = new XmlDocument();
        stringsXml.LoadXml(stringsAsset.text);

        foreach (XmlNode language in stringsXml.SelectNodes("xml/language"))
        {
            if (language.Attributes["id"].Value.CompareTo(selectedLanguage) == 0)
            {
                foreach (XmlNode entry in language.SelectNodes("string"))
                {
                    // Each entry name must match a public static field of this class exactly, case
                    // included; otherwise GetField returns null and SetValue throws.
                    typeof(LanguageManager).GetField(entry.Attributes["name"].Value).SetValue(null, entry.InnerText);
                }
                // Only the first language whose id matches is read.
                break;
            }
        }
    }
}
