/// <summary>
/// Serializable causes for a disconnection: server left, client left, duplicated or invalid.
/// </summary>
[System.Serializable]
public enum DisconnectionCause
{
    ServerLeft,
    ClientLeft,
    Duplicated,
    Invalid
}
