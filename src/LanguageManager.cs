/*
 * Loads one JSON language table per text asset under the Language resources folder, keyed by the
 * asset name parsed as a LanguageType, and serves the selected table through static members. Awake
 * must run before any GetText call, because it sets the static instance, fills the dictionary and
 * then selects the saved language, which fills currenLanguageList.
 */
using System.Collections.Generic;
using UnityEngine;

public class LanguageManager : MonoBehaviour
{
    public Dictionary<LanguageType, LanguageModule> languageDict;

    LanguageType _currentLanguage;

    public static LanguageType currentLanguage
    {
        get { return instance._currentLanguage; }
        set
        {
            instance._currentLanguage = value;
            // Choosing a language with no loaded module throws a KeyNotFoundException from this
            // lookup.
            currenLanguageList = instance.languageDict[value].items;
        }
    }

    public static List<LanguageItem> currenLanguageList;

    public static LanguageManager instance;

    void Awake()
    {
        instance = this;

        LoadLanguage();
        currentLanguage = GameManager.dataSave.language;
    }

    LanguageItem _item;
    /// <summary>
    /// Scans the current list in order and compares the enum name with each item key, ignoring
    /// case. The first match wins, and a key missing from the table returns the literal text Null.
    /// </summary>
    public static string GetText(LanguageKey _key)
    {
        string key = _key.ToString();
        int listCount = currenLanguageList.Count;

        for (int i = 0; i < listCount; i++)
        {
            instance._item = currenLanguageList[i];

            if (instance._item.key.Equals(key, System.StringComparison.OrdinalIgnoreCase))
            {
                return instance._item.value;
            }
        }

        return "Null";
    }

    void LoadLanguage()
    {
        languageDict = new Dictionary<LanguageType, LanguageModule>();

        Object[] assets = Resources.LoadAll("Language/");
        for (int i = 0; i < assets.Length; i++)
        {
            TextAsset data = assets[i] as TextAsset;

            LanguageModule module = JsonUtility.FromJson<LanguageModule>(data.text);

            // Enum.Parse throws if an asset name is not a LanguageType member, and Add throws when
            // two assets name the same language.
            LanguageType type = (LanguageType)System.Enum.Parse(typeof(LanguageType), assets[i].name);

            languageDict.Add(type, module);
        }
    }
}

[System.Serializable]
public class LanguageModule
{
    public List<LanguageItem> items;
}
