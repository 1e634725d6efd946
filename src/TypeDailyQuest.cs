/// <summary>
/// Serializable categories a daily quest can belong to.
/// </summary>
[System.Serializable]
public enum TypeDailyQuest
{
    BOSS, CAMPAIN, ENDLESS, OTHER, SOCIAL
}
