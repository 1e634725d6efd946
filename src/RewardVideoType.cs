/// <summary>
/// Serializable list of what a rewarded video pays for; PopupSaveMe asks AddOneLife.
/// </summary>
[System.Serializable]
public enum RewardVideoType
{
    Noone, AddOneLife, AddOneSpin, Bonus, X2Gold
}
