/// <summary>
/// Three serializable difficulty settings, listed in order from easiest to hardest.
/// </summary>
[System.Serializable]
public enum DifficultyLevel
{
    EASY,
    MEDIUM,
    HARD
}
