/*
 * Schedules local reminders on Android while the app is paused or quitting, and cancels them when
 * it resumes. Reminder texts and delays come from a Resources XML file, filtered to
 * LanguageManager.selectedLanguage, and are kept in two parallel lists indexed together. Each
 * reminder's ID is startNotificationID plus its index, which lets later calls cancel exactly the
 * ones set earlier. Native work goes through the current Unity Android activity's SendNotification
 * and CancelNotification methods.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Xml;
using System;

public class NotificationsManager : MonoBehaviour {

    /// <summary>
    /// Delays passed to the native side; index i pairs with listOfNotificationTexts[i].
    /// </summary>
    [HideInInspector]
    public List<int> listOfTimes;
    [HideInInspector]
    public List<string> listOfNotificationTexts;

    int startNotificationID;

    void Awake()
    {
        startNotificationID = 11223310;

        ChangeNotificationsAccordingToLanguage();

        // Clears reminders left from an earlier session, assuming the same count as now; for
        // example, three entries cancel IDs base, base+1 and base+2.
        for (int i = 0; i < listOfTimes.Count; i++)
        {
            CancelNottificationWithID(startNotificationID + i);
        }
        
    }

    public void ChangeNotificationsAccordingToLanguage()
    {
        listOfTimes.Clear();
        listOfNotificationTexts.Clear();

        TextAsset xmlSettingsCurrentLanguage = (TextAsset)Resources.Load("Languages/Notifications/Notifications");
        XmlDocument settingsXMLCurrentLanguage = new XmlDocument();
        settingsXMLCurrentLanguage.LoadXml(xmlSettingsCurrentLanguage.text);
        // Expects language elements under a root named xml, each with an id attribute and one
        // child per reminder that carries a time attribute.
        XmlNodeList languagesNodes = settingsXMLCurrentLanguage.SelectNodes("xml/language");

        listOfTimes = new List<int>();
        listOfNotificationTexts = new List<string>();

        foreach (XmlNode languageNode in languagesNodes)
        {
            // Only the first matching language is used; if none matches, both lists stay empty and
            // nothing is scheduled.
            if (languageNode.Attributes["id"].Value.CompareTo(LanguageManager.selectedLanguage) == 0)
            {
                XmlNodeList notificationNodes = languageNode.ChildNodes;

                foreach (XmlNode notificationNode in notificationNodes)
                {
                    // int.Parse throws on a non-integer time, and a missing attribute also throws,
                    // stopping the load.
                    listOfTimes.Add(int.Parse(notificationNode.Attributes["time"].Value));
                    listOfNotificationTexts.Add(notificationNode.InnerText);
                }

                break;
            }
        }
    }

    public void SetNottification(int timeOffset, string title, string message, int id)
    {
        // Any exception, such as when the Android classes are unavailable, is caught and logged,
        // so callers carry on.
        try
        {
            using (AndroidJavaClass javaClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject javaObj = javaClass.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    javaObj.Call("SendNotification", new object[] { timeOffset.ToString(), message, id });
                }
            }
        }
        catch (Exception)
        {
            Debug.Log("Nema native set notif!");
        }
        
    }

    public void CancelAllNotifications()
    {
    }

    public void CancelNottificationWithID(int id)
    {
        try
        {
            using (AndroidJavaClass javaClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject javaObj = javaClass.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    javaObj.Call("CancelNotification", new object[] { id });
                }
            }
        }
        catch (Exception)
        {
            Debug.Log("Nema native cancel notif!");
        }       
    }

    public void RegisterForLocalNottifications()
    {
    }

    void OnApplicationPause(bool pause)
    {
        if (pause == true)
        {
            if (GlobalVariables.notificationsOn == true)
            {
                for (int i = 0; i < listOfTimes.Count; i++)
                {
                    SetNottification(listOfTimes[i], LanguageManager.nameOfApplication, listOfNotificationTexts[i], startNotificationID+i);
                }
            }
        }
        else
        {
            // Resuming removes all pending reminders regardless of notificationsOn.
            for (int i = 0; i < listOfTimes.Count; i++)
            {
                CancelNottificationWithID(startNotificationID + i);
            }
        }
    }

    void OnApplicationQuit()
    {

        if (GlobalVariables.notificationsOn == true)
        {
            for (int i = 0; i < listOfTimes.Count; i++)
            {
                SetNottification(listOfTimes[i], LanguageManager.nameOfApplication, listOfNotificationTexts[i], startNotificationID + i);
            }
        }
    }

    public void CancelAllNotificationsLocaly()
    {
        for (int i = 0; i < listOfTimes.Count; i++)
        {
            CancelNottificationWithID(startNotificationID + i);
        }
    }
}
