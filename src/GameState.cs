/// <summary>
/// Thirteen serializable game states; declared order fixes each value, with Loading as zero and
/// None as twelve.
/// </summary>
[System.Serializable]
public enum GameState
{
    Loading,
    Lobby,
    Start,
    Pause,
    Continue,
    GameOver,
    Win,
    Tie,
    Lose,
    Countdown,
    Intro,
    Loot,
    None
}
