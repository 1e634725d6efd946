/// <summary>
/// Two claim states, stored per slot in DataSaveModule.dailyQuestReward.
/// </summary>
[System.Serializable]
public enum ClaimStatus
{
    CANT, CAN
}
