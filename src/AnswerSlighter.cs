using UnityEngine;

/// <summary>
/// Guarda la información de una respuesta de forma comprimida.
/// </summary>
[System.Serializable]
public struct AnswerSlighter
{
    /// <summary>
    /// A smaller form of Answer that leaves out the question text, for sending to the server.
    /// </summary>
    public string idCompressed;
    public string teamCompressed;
    public byte resultCompressed;
    public uint totalTimeCompressed;
    public uint lootAmountCompressed;
    private const int multiplier = 1000;

    public string id { get => idCompressed; set => idCompressed = value; }
    public string team { get => teamCompressed; set => teamCompressed = value; }
    /// <summary>
    /// The byte cast keeps only Result values from 0 to 255.
    /// </summary>
    public Result result { get => (Result)resultCompressed; set => resultCompressed = (byte)value; }
    /// <summary>
    /// Time is stored as whole milliseconds; 1.2345 s becomes 1235 and reads back as 1.235.
    /// Negative values become 0.
    /// </summary>
    public float totalTime { get => totalTimeCompressed / (float)multiplier; set => totalTimeCompressed = value >= 0 ? (uint)Mathf.Round(value * multiplier) : 0; }
    public int lootAmount { get => (int)lootAmountCompressed; set => lootAmountCompressed = value >= 0 ? (uint)value : 0; }

    /// <summary>
    /// Creates a new compressed Answer to player send it to the server.
    /// </summary>
    /// <param name="answer"></param>
    /// <param name="id"></param>
    /// <param name="team"></param>
    public AnswerSlighter(Answer answer, string id, string team)
    {
        idCompressed = id;
        teamCompressed = team;
        resultCompressed = (byte)answer.Result;
        totalTimeCompressed =  answer.totalseconds >=0 ? (uint)Mathf.Round(answer.totalseconds * multiplier) : 0; // Precision up to 3 decimals.
        lootAmountCompressed = (uint)(answer.loot >= 0 ? answer.loot : 0);
    }

    public AnswerSlighter(string id, string team, Result result, float totalTime, int lootAmount)
    {
        idCompressed = id;
        teamCompressed = team;
        resultCompressed = (byte)result;
        totalTimeCompressed = totalTime >= 0 ? (uint)Mathf.Round(totalTime * multiplier) : 0; // Precision up to 3 decimals.
        lootAmountCompressed = (uint)(lootAmount >= 0 ? lootAmount : 0);
    }
}
