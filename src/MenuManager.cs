using UnityEngine;

/// <summary>
/// Opens and closes popup panels; each panel carries a Menu.
/// </summary>
public class MenuManager : MonoBehaviour
{
    public bool popupOpened;

    public void ShowPopUpMenu(GameObject panel)
    {
        panel.SetActive(true);
        panel.GetComponent<Menu>().IsOpen = true;
        popupOpened = true;
    }

    /// <summary>
    /// The panel plays its closing animation, whose ResetObject event deactivates it.
    /// </summary>
    public void ClosePopUpMenu(GameObject panel)
    {
        panel.GetComponent<Menu>().IsOpen = false;
        popupOpened = false;
    }
}
