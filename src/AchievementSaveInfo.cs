/// <summary>
/// One save entry per achievement; AchievementControl reaches it through the tier index divided by
/// six.
/// </summary>
[System.Serializable]
public class AchievementSaveInfo
{
    public int levelRewarded;
    public int completedValue;
}
