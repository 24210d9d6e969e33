/// <summary>
/// Three race stages, valued zero to two: lobby, race and podium.
/// </summary>
public enum ERaceStages
{
    Lobby,
    Race,
    Podium
}
