/// <summary>
/// A teacher's class: its name and the code students join with.
/// </summary>
[System.Serializable]
public class Group
{
    public string alias;
    public string code;
}
