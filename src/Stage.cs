/// <summary>
/// Saved record of one level: its number and its star count.
/// </summary>
[System.Serializable]
public class Stage
{
    public int level;
    public SafeInt star;
}
