/// <summary>
/// The saved level of one card type, held as a SafeInt.
/// </summary>
[System.Serializable]
public class CardSaveInfo
{
    public CardType cardType;
    public SafeInt level;
}
