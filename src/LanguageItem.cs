/// <summary>
/// A key paired with its value, both held as strings.
/// </summary>
[System.Serializable]
public class LanguageItem
{
    public string key;
    public string value;
}
