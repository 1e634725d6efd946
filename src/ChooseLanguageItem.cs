using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One language in the choose-language popup's grid; a tap switches the game to it.
/// </summary>
public class ChooseLanguageItem : MonoBehaviour
{
    public Image flagIcon;
    public Text tName;
    public LanguageType language;

    /// <summary>
    /// Wired here because the grid makes its items at run time from a template.
    /// </summary>
    void Awake()
    {
        GetComponent<Button>().onClick.AddListener(Choose);
    }

    /// <summary>
    /// Named after its language so each copy of the template has its own path.
    /// </summary>
    void Start()
    {
        name = language.ToString();
    }

    public void Choose()
    {
        SoundManager.instance.PlaySound(AudioClipType.CLICK);
        LanguageManager.currentLanguage = language;
        GameManager.currentLanguage = language;
        // SaveData copies currentLanguage into the save.
        GameManager.SaveData();
        PopupSettingControl.instance.SetLanguage(language, flagIcon.sprite);
        PopupManager.instance.HidePopup(PopupName.POPUP_CHOOSE_LANGUAGE);
    }
}
