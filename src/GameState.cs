/// <summary>
/// RUNNING has PLAYING's value, so the two compare equal.
/// </summary>
[System.Serializable]
public enum GameState
{
    Menu, SELECT_LEVEL, PLAYING, PAUSING, SAVE_LIFE, WIN, WIN_POPUP, LOSE_POPUP,
    RUNNING = PLAYING
}
