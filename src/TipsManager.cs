using System.Collections.Generic;
using UnityEngine;
using System.Xml;

/// <summary>
/// Loading-screen tips of the selected language, read from Resources/Languages/Tips.xml.
/// </summary>
public class TipsManager : MonoBehaviour
{
    public List<string> listOfTips;

    void Awake()
    {
        listOfTips = new List<string>();

        TextAsset tipsAsset = (TextAsset)Resources.Load("Languages/Tips");
        XmlDocument tipsXml = new XmlDocument();
        tipsXml.LoadXml(tipsAsset.text);

        foreach (XmlNode language in tipsXml.SelectNodes("xml/language"))
        {
            if (language.Attributes["id"].Value.CompareTo(LanguageManager.selectedLanguage) == 0)
            {
                foreach (XmlNode tip in language.SelectNodes("tip"))
                {
                    listOfTips.Add(tip.InnerText);
                }
                break;
            }
        }
    }

    /// <summary>
    /// A random tip; empty when the language has none.
    /// </summary>
    public string GetTip()
    {
        if (listOfTips.Count == 0)
            return string.Empty;

        return listOfTips[Random.Range(0, listOfTips.Count)];
    }
}
