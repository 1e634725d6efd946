using UnityEngine;

/// <summary>
/// The daily quest list: gives each row (DailyQuestItem, by its stt) today's quest when the list
/// shows, and counts progress on today's quests.
/// </summary>
public class DailyQuestControl : MonoBehaviour
{
    void OnEnable()
    {
        foreach (DailyQuestItem item in GetComponentsInChildren<DailyQuestItem>(true))
        {
            item.dailyQuestModule = GameManager.dataSave.listDailyQuest[item.stt];
        }
    }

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
