/*
 * Holds one exercise: its question, right answers and lures, filled either by the constructors or
 * field by field from a dictionary through AddKey. GetAnswers draws a mixed set of right answers
 * and lures for display, and IsCorrect checks a chosen text against the right answers. Shuffling
 * rearranges the answer and lure lists in place, so their order changes between calls, and auxList
 * is a buffer shared by every GetAnswers call.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Exercise
{
    public string id;
    public string mechanic;
    public string difficulty;
    public int level;
    public string question;
    public string image;
    public string aux1;
    public string aux2;
    public string aux3;
    public List<string> answer;
    public List<string> lure;

    /// <summary>
    /// Reused by each GetAnswers call; ToArray hands the caller a separate array, so later calls do
    /// not alter earlier results.
    /// </summary>
    private List<string> auxList;

    /// <summary>
    /// The setter stores the lowercase name and the getter uppercases it for Enum.Parse, so values
    /// set here round-trip; any other text makes the getter throw.
    /// </summary>
    public DifficultyLevel Difficulty { get { return (DifficultyLevel)System.Enum.Parse(typeof(DifficultyLevel), difficulty.ToUpper()); } set { difficulty = value.ToString().ToLower(); } }

    public Exercise() { }

    public Exercise(string id, string mechanic, DifficultyLevel difficulty, int level, string question,
                    string image, string answer, params string[] lure)
    {
        this.id = id;
        this.mechanic = mechanic;
        Difficulty = difficulty;
        this.level = level;
        this.question = question;
        this.image = image;
        this.answer = new List<string> { answer };
        this.lure = new List<string>();

        for (int i = 0; i < lure.Length; i++)
        {
            this.lure.Add(lure[i]);
        }
    }

    public Exercise(string id, string mechanic, DifficultyLevel difficulty, int level, string question,
                string image, string[] answer, string[] lure)
{
    this.id = id;
    this.mechanic = mechanic;
    Difficulty = difficulty;
    this.level = level;
    this.question = question;
    this.image = image;
    this.answer = new List<string>();

    for (int i = 0; i < answer.Length; i++)
    {
        this.answer.Add(answer[i]);
    }

    this.lure = new List<string>();

    for (int i = 0; i < lure.Length; i++)
    {
        this.lure.Add(lure[i]);
    }
}

    #region METHODS
    public void UpdateWithDictionary(Dictionary<string, object> info)
    {
        AddKey("id",            ref id,         info);
        AddKey("mechanic",      ref mechanic,   info);
        AddKey("difficulty",    ref difficulty, info);
        // AddKey assigns only when the boxed value is exactly of the target type, so level is read
        // as a long and narrowed back; a missing or differently typed value keeps the current
        // level.
        long jsonLevel = level;
        AddKey("level",         ref jsonLevel,  info);
        level = (int)jsonLevel;
        AddKey("question",      ref question,   info);
        AddKey("image",         ref image,      info);
        AddKey("aux1",          ref aux1,       info);
        AddKey("aux2",          ref aux2,       info);
        AddKey("aux3",          ref aux3,       info);

        // The list is replaced only when the key holds a value, which must be a List<object> of
        // strings or the casts throw.
        if (info.ContainsKey("answer") && info["answer"] != null)
        {
            List<object> answers = (List<object>)info["answer"];
            int len = answers.Count;
            answer = new List<string>();
            for (int i = 0; i < len; i++)
                answer.Add((string)answers[i]);
        }

        if (info.ContainsKey("lure") && info["lure"] != null)
        {
            List<object> lures = (List<object>)info["lure"];
            int len = lures.Count;
            lure = new List<string>();
            for (int i = 0; i < len; i++)
                lure.Add((string)lures[i]);
        }
    }

    /// <summary>
    /// Logs and leaves target unchanged when the key is missing, maps to null, or holds another
    /// type.
    /// </summary>
    public void AddKey<TResult>(string key, ref TResult target, Dictionary<string, object> info)
    {
        if (info.ContainsKey(key) && info[key] != null)
        {
            if (info[key] is TResult)
                target = (TResult)info[key];
            else
                Debug.Log(key + " wasn't of type, " + info[key].ToString());
        }
        else
            Debug.Log("Doesn't contain " + key + " or is null");
    }

    /// <summary>
    /// Obtiene una lista de posibles respuestas, separadas entre aliadas y señuelos.
    /// </summary>
    /// <param name="ansCount"></param>
    /// <param name="ansLure"></param>
    /// <param name="shuffle"></param>
    /// <returns></returns>
    public string[] GetAnswers(int ansCount, int ansLure, bool shuffle = true)
    {
        if (auxList == null)
            auxList = new List<string>();
        else
            auxList.Clear();

        if (answer.Count <= 0)
        {
            Debug.LogError("Exercise without right answers: " + question);
        }

        // These checks only log and the method goes on; a negative count simply adds nothing in
        // its loop.
        if (ansLure < 0 || ansCount < 0)
        {
            Debug.LogError("Negative Index in: " + question);
        }

        int start = 0;

        // Right answers repeat in a cycle when more are asked for than exist: with two answers and
        // ansCount 3 the picks are indexes 0, 1, 0 of the freshly shuffled list.
        if (shuffle) Shuffle(answer);
        for (int i = 0; i < ansCount; i++)
        {
            if (start >= answer.Count) start = 0;
            auxList.Add(answer[start++]);
        }

        start = 0;

        if (shuffle) Shuffle(lure);
        for (int i = 0; i < ansLure; i++)
        {
            if (start >= lure.Count) start = 0;
            auxList.Add(lure[start++]);
        }

        // Mixes right answers with lures; without shuffle the right answers come first, then the
        // lures, each in stored order.
        if (shuffle) Shuffle(auxList);

        return auxList.ToArray();
    }

    /// <summary>
    /// Verifica que la respuesta pertenezca a las correctas del ejercicio.
    /// </summary>
    /// <param name="answer"></param>
    /// <returns></returns>
    public bool IsCorrect(string answer)
    {
        // Compares by ordinal string equality against every right answer; an empty answer list
        // yields false.
        bool result = false;
        for (int i = 0; i < this.answer.Count; i++)
        {
            result |= answer == this.answer[i];
        }
        return result;
    }

    /// <summary>
    /// Fisher–Yates shuffle: the integer Random.Range excludes its max, so k lies in 0..n and each
    /// position from the end swaps with itself or an earlier one; lists of 0 or 1 items stay as
    /// they are.
    /// </summary>
    private void Shuffle<T>(IList<T> list)
    {
        int n = list.Count;
        while (n > 1)
        {
            n--;
            int k = UnityEngine.Random.Range(0, n + 1);
            T value = list[k];
            list[k] = list[n];
            list[n] = value;
        }
    }
    #endregion

    #region OVERRIDE
    public override string ToString()
    {
        // The answer and lure lists are left out of the text.
        return " ID: " + id + 
                " Mechanic: " + mechanic + 
                " Difficulty: " + difficulty + 
                " Level: " + level + 
                " Question: " + question + 
                " Image: " + image +
                " Aux1: " + aux1 +
                " Aux2: " + aux2 +
                " Aux3: " + aux3;
    }
    #endregion
}
