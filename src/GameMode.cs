/// <summary>
/// Three modes; LEVEL is another name for CAMPAIGN, with the same value 0.
/// </summary>
[System.Serializable]
public enum GameMode
{
    CAMPAIGN, ENDLESS, BOSS,
    LEVEL = CAMPAIGN
}
