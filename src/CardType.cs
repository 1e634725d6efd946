/// <summary>
/// Six card types, read only as numbers 0 to 5 (GameManager casts the index).
/// </summary>
[System.Serializable]
public enum CardType
{
}
