/// <summary>
/// The web API's answer to a user name check; available is "true" or "false".
/// </summary>
[System.Serializable]
public class CheckingNameServerResponse
{
    public string status;
    public string available;
}
