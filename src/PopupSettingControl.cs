/*
 * Runs the settings popup. The sound and music toggles pass each new value to the sound manager.
 * Each enable sets the toggles from the saved volumes and refreshes the labels. Start fills a grid
 * with one entry per key in the language dictionary, loading each flag texture from Resources by
 * the language name, and puts the current language's flag on the language button. SetLanguage
 * refreshes this popup's texts and the menu's texts after a choice and swaps that flag.
 */
using UnityEngine;
using UnityEngine.UI;
public class PopupSettingControl : MonoBehaviour
{
    public Text tTitle, tSound, tMusic, tLanguage, tSave;
    public Toggle tgSound, tgMusic;
    public Text tButtonSave;
    public Image iLanguage;
    public static PopupSettingControl instance;
    public GridView gridView;

    void Awake()
    {
        instance = this;
        // The listeners are added in Awake, before OnEnable sets isOn, so setting a toggle to a
        // different state there also calls the sound manager with the saved state.
        tgSound.onValueChanged.AddListener((value) =>
        {
            SoundManager.instance.SetSoundStatus(value);
        });

        tgMusic.onValueChanged.AddListener((value) =>
        {
            SoundManager.instance.SetMusicStatus(value);
        });
    }
    public void InitText()
    {
        tTitle.text = LanguageManager.GetText(LanguageKey.title_setting);
        tSound.text = LanguageManager.GetText(LanguageKey.setting_sound);
        tMusic.text = LanguageManager.GetText(LanguageKey.setting_music);
        tLanguage.text = LanguageManager.GetText(LanguageKey.setting_language);
    }

    // Use this for initialization
    void Start()
    {
        gridView.Init();
        foreach(var lang in LanguageManager.instance.languageDict.Keys)
        {
            var tex = Resources.Load<Texture2D>("NationalsFlag/" + lang.ToString());
            // The sprite covers the whole texture, with its pivot at the center.
            Sprite spr = Sprite.Create(tex, new Rect(0.0f, 0.0f, tex.width, tex.height), new Vector2(0.5f, 0.5f));
            ChooseLanguageItem item = gridView.AddContent().GetComponent<ChooseLanguageItem>();
            item.flagIcon.sprite = spr;
            item.tName.text = lang.ToString();
            item.language = lang;
            if(lang == GameManager.currentLanguage)
            {
                iLanguage.sprite = spr;
                Debug.Log("tex : " + tex.width + ":" + tex.height);
                GameManager.SetNativeSize(iLanguage, 135f, 67.5f);
            }
        }
    }

    public void SetLanguage(LanguageType type, Sprite spr)
    {
        InitText();
        MenuControl.instance.InitText();
        iLanguage.sprite = spr;
    }

    void OnEnable()
    {
        // Any nonzero saved volume counts as on.
        tgSound.isOn = GameManager.dataSave.soundVolume == 0 ? false : true;
        tgMusic.isOn = GameManager.dataSave.musicVolume == 0 ? false : true;
        InitText();
    }

    public void Close()
    {
        SoundManager.instance.PlaySound(AudioClipType.CLICK);
        PopupManager.instance.HidePopup(PopupName.POPUP_SETTING);
    }

    public void ChooseLanguage()
    {
        SoundManager.instance.PlaySound(AudioClipType.CLICK);
        PopupManager.instance.ShowPopup(PopupName.POPUP_CHOOSE_LANGUAGE, 0.7f, 0f);
    }

    
}
