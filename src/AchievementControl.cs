/// <summary>
/// Finds the save entry of an achievement by the key its tiers carry in
/// GameManager.AchievementDataList (six tiers per achievement, one after another).
/// </summary>
public class AchievementControl
{
    /// <summary>
    /// Returns null when no achievement has that key.
    /// </summary>
    public static AchievementSaveInfo GetAchievementSaveInfo(LanguageKey key)
    {
        int index = GameManager.AchievementDataList.FindIndex(a => a.key == key);
        return index < 0 ? null : GameManager.dataSave.listAchievement[index / 6];
    }
}
