/// <summary>
/// Named like the files in Resources/Language.
/// </summary>
[System.Serializable]
public enum LanguageType
{
    English, Vietnamese
}
