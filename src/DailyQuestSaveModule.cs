/// <summary>
/// One of today's quests in the save; DailyQuestControl finds it by id and adds to value.
/// </summary>
[System.Serializable]
public class DailyQuestSaveModule
{
    public IDDailyQuest id;
    public int value;
    public int valueNeed;
    public bool isCompleted;
}
