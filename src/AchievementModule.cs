/// <summary>
/// One tier of an achievement; six tiers per achievement follow one another in
/// GameManager.AchievementDataList. key names the achievement.
/// </summary>
[System.Serializable]
public class AchievementModule
{
    public LanguageKey key;
    public int condition;
}
