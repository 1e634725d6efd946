using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The windows Menu, SelectLevel and GamePlay; listWindow is indexed by GameWindow. One is shown
/// at a time.
/// </summary>
public class WindowManager : MonoBehaviour
{
    public static WindowManager instance;
    public List<GameObject> listWindow;

    void Awake()
    {
        instance = this;
    }

    public static void OpenWindow(GameWindow window)
    {
        OpenWindow(instance.listWindow[(int)window].name);
    }

    /// <summary>
    /// Hides the other windows first, then shows the one of that name.
    /// </summary>
    public static void OpenWindow(string name)
    {
        foreach (GameObject window in instance.listWindow)
        {
            if (window.name != name)
            {
                window.SetActive(false);
            }
        }
        GetWindowObject(name).SetActive(true);
    }

    /// <summary>
    /// The window whose object is active; a value naming no window (-1) while a popup hides the
    /// menu, so PopupManager.HidePopup shows the menu again.
    /// </summary>
    public static GameWindow GetOpeningWindow()
    {
        return (GameWindow)instance.listWindow.FindIndex(w => w.activeSelf);
    }

    public static GameObject GetWindowObject(string name)
    {
        return instance.listWindow.Find(w => w.name == name);
    }
}
