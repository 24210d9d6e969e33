/*
 * Serializable record of one answered exercise, copying its identifying fields, the chosen text
 * and the loot.
 */
using UnityEngine;

[System.Serializable]
public struct Answer
{
    public string id;
    public string mechanic;
    public string difficulty;
    public string question;
    public string answered;
    public string result;
    public float totalseconds;
    public int loot;

    /// <summary>
    /// Uppercases the stored lowercase name for Enum.Parse, which throws if the text names no
    /// Result member.
    /// </summary>
    public Result Result { get { return (Result)System.Enum.Parse(typeof(Result), result.ToUpper()); } set { result = value.ToString().ToLower(); } }

    public Answer(Exercise exercise, string choice, float totalTime, int lootAmount, Result result)
    {
        id = exercise.id;
        mechanic = exercise.mechanic;
        difficulty = exercise.difficulty;
        question = exercise.question;
        answered = choice;
        this.result = result.ToString().ToLower();
        // Rounds to hundredths: 12.3456 becomes 1234.56, rounds to 1235, then 12.35.
        totalseconds = Mathf.Round(totalTime * 100) / 100;
        loot = lootAmount;
    }
}
