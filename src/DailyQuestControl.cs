/// <summary>
/// Counts progress on today's daily quests.
/// </summary>
public class DailyQuestControl
{
    /// <summary>
    /// Adds value to today's quest of that id and saves; does nothing if it is not one of today's.
    /// </summary>
    public static void IncreaseQuestValue(IDDailyQuest id, int value)
    {
        DailyQuestSaveModule quest = GameManager.dataSave.listDailyQuest.Find(q => q.id == id);
        if (quest != null)
        {
            quest.value += value;
            GameManager.SaveData();
        }
    }
}
