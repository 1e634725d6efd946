/// <summary>
/// GW_GAME_PLAY has the same value as GW_PLAY, so either name opens the play window.
/// </summary>
[System.Serializable]
public enum GameWindow
{
    GW_MENU, GW_SELECT_LEVEL, GW_PLAY,
    GW_GAME_PLAY = GW_PLAY
}
