/*
 * Builds the answer area for a math exercise and reads it back. SetUp first despawns everything
 * left from the last exercise. It then picks the question kind from a marker word and shows that
 * kind's container. It fills the container's part texts with question pieces, spawns one or two
 * blanks over the parts that hold the missing values, and spawns one underscore per expected
 * character inside each blank. CheckAnswer later joins the blanks' answer strings with the
 * separator of the kind SetUp stored in type, and passes the result to SelectAnswer. Awake has to
 * run before SetUp, since ClearAll uses the pools Awake creates.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Framework.AssetsBundles;
using Framework.Pooling;
using Framework.Localization;

/// <summary>
/// Answer panel that lays out typing blanks for one of four question kinds. The kind is chosen by
/// marker words inside exercise.question ("bs", "fr", "pr", "cp"), and the blank position by
/// "init", "middle" or "last". Each blank holds one underscore child per expected digit, and every
/// typed digit is parented under the matching underscore.
/// </summary>
public class MathChoicePanel : CalculatorPanel
{

    /// <summary>
    /// Pool for the picture prefab, created in Awake and emptied by ClearAll; the pools for
    /// underscore, number and blank are held in inherited fields.
    /// </summary>
    private PrefabPool imagePool;
    /// <summary>
    /// Prefab for the counting pictures in the proportion layout, one spawned per unit of each
    /// answer number.
    /// </summary>
    public PoolManaged image;
    /// <summary>
    /// Parent of the basic layout's blank; SetUp hides all four containers and then shows only the
    /// one matching the question's marker.
    /// </summary>
    public Transform BasicContainer;
    public Transform FractionsContainer;
    public Transform ProportionsContainer;
    public Transform CompleteContainer;
    /// <summary>
    /// Sprite for each picture counted by the first proportion number; img2 is used for the
    /// pictures of the second number.
    /// </summary>
    public Sprite img1;
    public Sprite img2;

    /// <summary>
    /// Part texts of the basic layout. SetUp writes question pieces into them by index and lays the
    /// blank over the one it clears: index 0 for init, 2 for middle, 3 for last.
    /// </summary>
    [SerializeField]
    private Text[] Basicpart;
    /// <summary>
    /// Part texts of the fraction layout: the blank pair sits on indices 0 and 1 for init, 3 and 4
    /// for middle, 5 and 6 for last, and question pieces fill the other indices.
    /// </summary>
    [SerializeField]
    private Text[] Fraqpart;
    /// <summary>
    /// Part texts of the proportion layout: 0 takes the remaining question text, 1 and 3 hold the
    /// two blanks, and 4 and 5 are the parents of the two rows of pictures.
    /// </summary>
    [SerializeField]
    private Text[] Proppart;
    /// <summary>
    /// Part texts of the complete layout: 0 takes the remaining question text and 1 holds the
    /// single blank.
    /// </summary>
    [SerializeField]
    private Text[] Compart;

    /// <summary>
    /// Set to null at the start of SetUp, then sized per kind alongside digitPos.
    /// </summary>
    private PoolManaged[] digits;


    /// <summary>
    /// Kind picked by the last SetUp that found a marker; CheckAnswer branches on it to choose the
    /// separator. A SetUp whose question has no marker leaves the old value in place.
    /// </summary>
    private string type;
    /// <summary>
    /// First and second answer pieces as split in the answer loops. SetUp does not reset them, so
    /// each keeps the last value any kind wrote; only the proportion branch reads them, to count
    /// pictures.
    /// </summary>
    private string cipher1;
    private string cipher2;


    /// <summary>
    /// Creates one pool per prefab and empties it, so the pools exist before the first SetUp calls
    /// ClearAll.
    /// </summary>
    void Awake()
    {
        underPool = PoolManager.CreatePoolForPrefab(underscore);
        digitPool = PoolManager.CreatePoolForPrefab(number);
        blankPool = PoolManager.CreatePoolForPrefab(blank);
        imagePool = PoolManager.CreatePoolForPrefab(image);

        underPool.Clear();
        digitPool.Clear();
        blankPool.Clear();
        imagePool.Clear();
    }

    void OnEnable()
    {
        // All the work here is the call to the base class's OnEnable.
        base.OnEnable();
    }

    /// <summary>
    /// Rebuilds the panel for one exercise. Shared answer state is reset first. A null exercise
    /// still goes through the despawn and the layout rebuild, but nothing is spawned.
    /// </summary>
    public override void SetUp(Exercise exercise)
    {
        this.exercise = exercise;
        digitPos = null;
        digits = null;
        currentDigit = 0;
        Answer = "";
        currentBlankIndex = 0;
        // Only the entries are cleared; the array itself is kept until a kind branch assigns a new
        // one. A question whose branch allocates no blanks keeps this emptied array.
        if (blanks != null)
        {
            for (int i = 0; i <= blanks.Length - 1; i++)
            {
                if (blanks[i] != null)
                {
                    blanks[i] = null;
                }
            }
        }

        // StartCoroutine runs ClearAll at once up to its first yield, so every pooled object from
        // the previous exercise is despawned before the spawns below. Moving this call after them
        // would despawn the new blanks and underscores as well.
        StartCoroutine(ClearAll());


        if (exercise != null)
        {
            // The whole question, markers included, goes to sentences; the part texts below get it
            // with the markers removed.
            sentences.text = exercise.question;
            // All four layouts are hidden so that only the kind found below shows; if no marker
            // matches, none of them is visible.
            BasicContainer.gameObject.SetActive(false);
            FractionsContainer.gameObject.SetActive(false);
            ProportionsContainer.gameObject.SetActive(false);
            CompleteContainer.gameObject.SetActive(false);

            // A kind marker is a word of its own, so a word that holds its letters does not count.
            string[] words = exercise.question.Split(' ');

            //basic
            if (System.Array.IndexOf(words, "bs") >= 0)
            {
                BasicContainer.gameObject.SetActive(true);

                for (int i = 0; i < Basicpart.Length; i++)
                {
                    Basicpart[i].gameObject.SetActive(true);
                }


                // CheckAnswer passes this kind's single blank answer through with no separator.
                type = "basic";
                // Question and answer pieces are cut at spaces, dots, slashes and equals signs,
                // and empty pieces are dropped.
                char[] delimiterChars = new char[4] { ' ', '.', '/', '=' };

                // Position words are found with Contains, not as whole words, and checked in the
                // order init, middle, last; the first one found anywhere in the question wins. The
                // answer loop below needs one of them to match, because it spawns into blanks[0].
                if (exercise.question.Contains("init"))
                {

                    // The slot the blank covers is emptied so that only the blank shows there.
                    Basicpart[0].gameObject.GetComponent<Text>().text = "";

                    // One blank, though the per-blank digit counters get two entries; only entry 0
                    // is filled for this kind.
                    blanks = new PoolManaged[1];
                    digitsPerBlank = new int[2];
                    currentDigitsPerBlank = new int[2];


                    // Local scale is forced to 1 after spawning, so the blank does not keep
                    // whatever scale it got from the spawn.
                    blanks[0] = PoolManager.SpawnAt(blank, new Vector3(0, 0, 0), new Quaternion(0, 0, 0, 0), BasicContainer, gameObject);
                    blanks[0].transform.localScale = new Vector3(1, 1, 1);

                    // The first blank takes focus and becomes selectedBlank, so typing starts
                    // there.
                    blanks[0].GetComponent<BlankSpace>().SetFoccus();
                    selectedBlank = blanks[0].gameObject;

                    // With the anchors copied from Basicpart[0], the offsets place the blank's
                    // edges 20 units inside that anchor box on every side. The offsets are
                    // measured from the anchors, so they must be set after them.
                    blanks[0].GetComponent<RectTransform>().anchorMax = Basicpart[0].rectTransform.anchorMax;
                    blanks[0].GetComponent<RectTransform>().anchorMin = Basicpart[0].rectTransform.anchorMin;
                    blanks[0].GetComponent<RectTransform>().anchoredPosition = Basicpart[0].rectTransform.anchoredPosition;
                    blanks[0].GetComponent<RectTransform>().offsetMin = new Vector2(20, 20);
                    blanks[0].GetComponent<RectTransform>().offsetMax = new Vector2(-20, -20);
                    blanks[0].GetComponent<RectTransform>().localPosition = blanks[0].GetComponent<RectTransform>().localPosition - new Vector3(0, 0, 0);

                    // Replace removes every occurrence of the markers, also inside longer words.
                    // The pieces then fill Basicpart from index 1 up: pieces A, B, C go to 1, 2
                    // and 3, which leaves 0 for the blank.
                    string question = exercise.question.Replace("bs", "").Replace("init", "");
                    int i = 1;
                    foreach (string split in question.Split(delimiterChars, System.StringSplitOptions.RemoveEmptyEntries))
                    {
                        Basicpart[i].text = split;
                        i++;
                    }
                }
                else if (exercise.question.Contains("middle"))
                {
                    // middle: the blank is laid over Basicpart[2].
                    Basicpart[2].gameObject.GetComponent<Text>().text = "";

                    blanks = new PoolManaged[1];
                    digitsPerBlank = new int[2];
                    currentDigitsPerBlank = new int[2];


                    blanks[0] = PoolManager.SpawnAt(blank, new Vector3(0, 0, 0), new Quaternion(0, 0, 0, 0), BasicContainer, gameObject);
                    blanks[0].transform.localScale = new Vector3(1, 1, 1);

                    blanks[0].GetComponent<BlankSpace>().SetFoccus();
                    selectedBlank = blanks[0].gameObject;

                    blanks[0].GetComponent<RectTransform>().anchorMax = Basicpart[2].rectTransform.anchorMax;
                    blanks[0].GetComponent<RectTransform>().anchorMin = Basicpart[2].rectTransform.anchorMin;
                    blanks[0].GetComponent<RectTransform>().anchoredPosition = Basicpart[2].rectTransform.anchoredPosition;
                    blanks[0].GetComponent<RectTransform>().offsetMin = new Vector2(20, 20);
                    blanks[0].GetComponent<RectTransform>().offsetMax = new Vector2(-20, -20);

                    string question = exercise.question.Replace("bs", "").Replace("middle", "");
                    int i = 0;
                    foreach (string split in question.Split(delimiterChars, System.StringSplitOptions.RemoveEmptyEntries))
                    {
                        // Pieces fill indices 0 and 1, then the index jumps from 2 to 3 so the
                        // blank's slot stays empty: pieces A, B, C, D go to 0, 1, 3 and 4.
                        if (i == 2)
                        {
                            i = 3;
                        }
                        Basicpart[i].text = split;
                        i++;
                    }
                }
                else if (exercise.question.Contains("last"))
                {
                    // last: the blank covers Basicpart[3] and is moved 30 units right once its
                    // offsets are set; any shift made before them would be replaced when the
                    // offsets are assigned.
                    Basicpart[3].gameObject.GetComponent<Text>().text = "";

                    blanks = new PoolManaged[1];
                    digitsPerBlank = new int[2];
                    currentDigitsPerBlank = new int[2];


                    blanks[0] = PoolManager.SpawnAt(blank, new Vector3(0, 0, 0), new Quaternion(0, 0, 0, 0), BasicContainer, gameObject);
                    blanks[0].transform.localScale = new Vector3(1, 1, 1);

                    blanks[0].GetComponent<BlankSpace>().SetFoccus();
                    selectedBlank = blanks[0].gameObject;

                    blanks[0].GetComponent<RectTransform>().anchorMax = Basicpart[3].rectTransform.anchorMax;
                    blanks[0].GetComponent<RectTransform>().anchorMin = Basicpart[3].rectTransform.anchorMin;
                    blanks[0].GetComponent<RectTransform>().anchoredPosition = Basicpart[3].rectTransform.anchoredPosition;
                    blanks[0].GetComponent<RectTransform>().offsetMin = new Vector2(20, 20);
                    blanks[0].GetComponent<RectTransform>().offsetMax = new Vector2(-20, -20);
                    blanks[0].GetComponent<RectTransform>().localPosition = blanks[0].GetComponent<RectTransform>().localPosition + new Vector3(30, 0, 0);

                    string question = exercise.question.Replace("bs", "").Replace("last", "");
                    // Pieces fill from index 0 with no skip, so Basicpart[3] stays empty only when
                    // there are at most three pieces; a fourth piece is written into it.
                    int i = 0;
                    foreach (string split in question.Split(delimiterChars, System.StringSplitOptions.RemoveEmptyEntries))
                    {
                        Basicpart[i].text = split;
                        i++;
                    }
                }


                // The answer is split like the question after slashes become spaces. Example:
                // answer "42" gives one piece, so two underscores are spawned in blanks[0],
                // expected becomes "42" and digitsPerBlank[0] becomes 2.
                string cipher = exercise.answer[0].Replace("/", " ");
                // blankCounter stays 0 in this loop, so every answer piece goes to blanks[0]; each
                // piece rewrites expected and starts its underscore slots again at digitPos[0].
                int blankCounter = 0;
                digitPos = new PoolManaged[exercise.answer[0].Length];
                digits = new PoolManaged[exercise.answer[0].Length];

                foreach (string split in cipher.Split(delimiterChars, System.StringSplitOptions.RemoveEmptyEntries))
                {
                    for (int j = 0; j < split.Length; j++)
                    {
                        if (blankCounter == 0)
                        {
                            cipher1 = split;
                            // Each underscore is a child of its blank, 20 units below the blank's
                            // pivot, and shows "_". Inside the inner loop, expected, answer and
                            // digitsPerBlank receive the same value on every pass.
                            digitPos[j] = PoolManager.SpawnAt(underscore, new Vector3(0, -20, 0), new Quaternion(0, 0, 0, 0), blanks[blankCounter].transform, gameObject);
                            digitPos[j].transform.localScale = new Vector3(1, 1, 1);
                            digitPos[j].GetComponent<Text>().text = "_";
                            blanks[blankCounter].GetComponent<BlankSpace>().expected = split;
                            blanks[blankCounter].GetComponent<BlankSpace>().answer = "";
                            digitsPerBlank[blankCounter] = split.Length;

                        }

                    }
                }


            }
            //fraction
            else if (System.Array.IndexOf(words, "fr") >= 0)
            {
                FractionsContainer.gameObject.SetActive(true);

                for (int i = 0; i < Fraqpart.Length; i++)
                {
                    Fraqpart[i].gameObject.SetActive(true);
                }


                // CheckAnswer joins this kind's two blanks with "/".
                type = "fraction";
                char[] delimiterChars = new char[4] { ' ', '.', '/', '=' };

                if (exercise.question.Contains("init"))
                {

                    Fraqpart[0].gameObject.GetComponent<Text>().text = "";
                    Fraqpart[1].gameObject.GetComponent<Text>().text = "";


                    // Two blanks. The first takes focus and the second has its outline turned off,
                    // so only the focused blank is outlined at the start.
                    blanks = new PoolManaged[2];
                    digitsPerBlank = new int[2];
                    currentDigitsPerBlank = new int[2];


                    blanks[0] = PoolManager.SpawnAt(blank, new Vector3(0, 0, 0), new Quaternion(0, 0, 0, 0), FractionsContainer, gameObject);
                    blanks[0].transform.localScale = new Vector3(1, 1, 1);

                    blanks[0].GetComponent<BlankSpace>().SetFoccus();
                    selectedBlank = blanks[0].gameObject;

                    blanks[1] = PoolManager.SpawnAt(blank, new Vector3(0, 0, 0), new Quaternion(0, 0, 0, 0), FractionsContainer, gameObject);
                    blanks[1].transform.localScale = new Vector3(1, 1, 1);

                    blanks[1].GetComponent<BlankSpace>().disableOutline();

                    // Both blanks take the anchors of their part texts, with 20 units of
                    // horizontal inset and none vertically. The first blank is then raised 30
                    // units; this shift has to follow the offsets, which would otherwise reset it.
                    blanks[0].GetComponent<RectTransform>().anchorMax = Fraqpart[0].rectTransform.anchorMax;
                    blanks[0].GetComponent<RectTransform>().anchorMin = Fraqpart[0].rectTransform.anchorMin;
                    blanks[0].GetComponent<RectTransform>().anchoredPosition = Fraqpart[0].rectTransform.anchoredPosition;
                    blanks[0].GetComponent<RectTransform>().offsetMin = new Vector2(20, 0);
                    blanks[0].GetComponent<RectTransform>().offsetMax = new Vector2(-20, 0);
                    blanks[0].GetComponent<RectTransform>().localPosition = blanks[0].GetComponent<RectTransform>().localPosition + new Vector3(0, 30, 0);
                    blanks[1].GetComponent<RectTransform>().anchorMax = Fraqpart[1].rectTransform.anchorMax;
                    blanks[1].GetComponent<RectTransform>().anchorMin = Fraqpart[1].rectTransform.anchorMin;
                    blanks[1].GetComponent<RectTransform>().anchoredPosition = Fraqpart[1].rectTransform.anchoredPosition;
                    blanks[1].GetComponent<RectTransform>().offsetMin = new Vector2(20, 0);
                    blanks[1].GetComponent<RectTransform>().offsetMax = new Vector2(-20, 0);

                    string question = exercise.question.Replace("fr", "").Replace("init", "");
                    // Pieces fill Fraqpart from index 2, after the two blank slots.
                    int i = 2;
                    foreach (string split in question.Split(delimiterChars, System.StringSplitOptions.RemoveEmptyEntries))
                    {
                        Fraqpart[i].text = split;
                        i++;
                    }
                }
                else if (exercise.question.Contains("middle"))
                {
                    Fraqpart[3].gameObject.GetComponent<Text>().text = "";
                    Fraqpart[4].gameObject.GetComponent<Text>().text = "";


                    blanks = new PoolManaged[2];
                    digitsPerBlank = new int[2];
                    currentDigitsPerBlank = new int[2];


                    blanks[0] = PoolManager.SpawnAt(blank, new Vector3(0, 0, 0), new Quaternion(0, 0, 0, 0), FractionsContainer, gameObject);
                    blanks[0].transform.localScale = new Vector3(1, 1, 1);

                    blanks[0].GetComponent<BlankSpace>().SetFoccus();
                    selectedBlank = blanks[0].gameObject;

                    blanks[1] = PoolManager.SpawnAt(blank, new Vector3(0, 0, 0), new Quaternion(0, 0, 0, 0), FractionsContainer, gameObject);
                    blanks[1].transform.localScale = new Vector3(1, 1, 1);

                    blanks[1].GetComponent<BlankSpace>().disableOutline();

                    blanks[0].GetComponent<RectTransform>().anchorMax = Fraqpart[3].rectTransform.anchorMax;
                    blanks[0].GetComponent<RectTransform>().anchorMin = Fraqpart[3].rectTransform.anchorMin;
                    blanks[0].GetComponent<RectTransform>().anchoredPosition = Fraqpart[3].rectTransform.anchoredPosition;
                    blanks[0].GetComponent<RectTransform>().offsetMin = new Vector2(20, 0);
                    blanks[0].GetComponent<RectTransform>().offsetMax = new Vector2(-20, 0);
                    blanks[0].GetComponent<RectTransform>().localPosition = blanks[0].GetComponent<RectTransform>().localPosition + new Vector3(0, 30, 0);
                    blanks[1].GetComponent<RectTransform>().anchorMax = Fraqpart[4].rectTransform.anchorMax;
                    blanks[1].GetComponent<RectTransform>().anchorMin = Fraqpart[4].rectTransform.anchorMin;
                    blanks[1].GetComponent<RectTransform>().anchoredPosition = Fraqpart[4].rectTransform.anchoredPosition;
                    blanks[1].GetComponent<RectTransform>().offsetMin = new Vector2(20, 0);
                    blanks[1].GetComponent<RectTransform>().offsetMax = new Vector2(-20, 0);

                    string question = exercise.question.Replace("fr", "").Replace("middle", "");
                    int i = 0;
                    foreach (string split in question.Split(delimiterChars, System.StringSplitOptions.RemoveEmptyEntries))
                    {
                        // Pieces fill indices 0 to 2, then the index jumps from 3 to 5 past the
                        // two blank slots: pieces A to E go to 0, 1, 2, 5 and 6.
                        if (i == 3)
                        {
                            i = 5;
                        }
                        Fraqpart[i].text = split;
                        i++;
                    }
                }
                else if (exercise.question.Contains("last"))
                {
                    Fraqpart[5].gameObject.GetComponent<Text>().text = "";
                    Fraqpart[6].gameObject.GetComponent<Text>().text = "";


                    blanks = new PoolManaged[2];
                    digitsPerBlank = new int[2];
                    currentDigitsPerBlank = new int[2];


                    blanks[0] = PoolManager.SpawnAt(blank, new Vector3(0, 0, 0), new Quaternion(0, 0, 0, 0), FractionsContainer, gameObject);
                    blanks[0].transform.localScale = new Vector3(1, 1, 1);

                    blanks[0].GetComponent<BlankSpace>().SetFoccus();
                    selectedBlank = blanks[0].gameObject;

                    blanks[1] = PoolManager.SpawnAt(blank, new Vector3(0, 0, 0), new Quaternion(0, 0, 0, 0), FractionsContainer, gameObject);
                    blanks[1].transform.localScale = new Vector3(1, 1, 1);

                    blanks[1].GetComponent<BlankSpace>().disableOutline();

                    blanks[0].GetComponent<RectTransform>().anchorMax = Fraqpart[5].rectTransform.anchorMax;
                    blanks[0].GetComponent<RectTransform>().anchorMin = Fraqpart[5].rectTransform.anchorMin;
                    blanks[0].GetComponent<RectTransform>().anchoredPosition = Fraqpart[5].rectTransform.anchoredPosition;
                    blanks[0].GetComponent<RectTransform>().offsetMin = new Vector2(20, 0);
                    blanks[0].GetComponent<RectTransform>().offsetMax = new Vector2(-20, 0);
                    blanks[0].GetComponent<RectTransform>().localPosition = blanks[0].GetComponent<RectTransform>().localPosition + new Vector3(0, 30, 0);
                    blanks[1].GetComponent<RectTransform>().anchorMax = Fraqpart[6].rectTransform.anchorMax;
                    blanks[1].GetComponent<RectTransform>().anchorMin = Fraqpart[6].rectTransform.anchorMin;
                    blanks[1].GetComponent<RectTransform>().anchoredPosition = Fraqpart[6].rectTransform.anchoredPosition;
                    blanks[1].GetComponent<RectTransform>().offsetMin = new Vector2(20, 0);
                    blanks[1].GetComponent<RectTransform>().offsetMax = new Vector2(-20, 0);

                    string question = exercise.question.Replace("fr", "").Replace("last", "");
                    // Pieces fill from 0 with no skip, so slots 5 and 6 stay empty only when there
                    // are at most five pieces.
                    int i = 0;
                    foreach (string split in question.Split(delimiterChars, System.StringSplitOptions.RemoveEmptyEntries))
                    {
                        Fraqpart[i].text = split;
                        i++;
                    }
                }


                // Example: answer "12/5" becomes "12 5", with pieces "12" and "5". digitPos gets
                // the answer length minus one (the slash), which is 3 slots. "12" fills slots 0
                // and 1 under blanks[0]; blank1Passed then becomes 2 and "5" fills slot 2 under
                // blanks[1]. digitsPerBlank ends as {2, 1}.
                string cipher = exercise.answer[0].Replace("/", " ");
                int blankCounter = 0;
                // Offset into digitPos for the second blank's underscores. It holds only the
                // length of the previous piece, so the slots line up for two pieces, which is all
                // the two blanks can take.
                int blank1Passed = 0;
                digitPos = new PoolManaged[exercise.answer[0].Length - 1];
                digits = new PoolManaged[exercise.answer[0].Length - 1];

                foreach (string split in cipher.Split(delimiterChars, System.StringSplitOptions.RemoveEmptyEntries))
                {
                    for (int j = 0; j < split.Length; j++)
                    {
                        if (blankCounter == 0)
                        {
                            cipher1 = split;
                            digitPos[j] = PoolManager.SpawnAt(underscore, new Vector3(0, -20, 0), new Quaternion(0, 0, 0, 0), blanks[blankCounter].transform, gameObject);
                            digitPos[j].transform.localScale = new Vector3(1, 1, 1);
                            digitPos[j].GetComponent<Text>().text = "_";
                            blanks[blankCounter].GetComponent<BlankSpace>().expected = split;
                            blanks[blankCounter].GetComponent<BlankSpace>().answer = "";
                            digitsPerBlank[blankCounter] = split.Length;
                        }
                        else
                        {
                            cipher2 = split;
                            digitPos[j + blank1Passed] = PoolManager.SpawnAt(underscore, new Vector3(0, -20, 0), new Quaternion(0, 0, 0, 0), blanks[blankCounter].transform, gameObject);
                            digitPos[j + blank1Passed].transform.localScale = new Vector3(1, 1, 1);
                            digitPos[j + blank1Passed].GetComponent<Text>().text = "_";
                            blanks[blankCounter].GetComponent<BlankSpace>().expected = split;
                            blanks[blankCounter].GetComponent<BlankSpace>().answer = "";
                            digitsPerBlank[blankCounter] = split.Length;
                        }

                    }
                    // Advanced after each piece, so the first piece goes to blanks[0] and the
                    // second to blanks[1]; a third piece would index past the two-entry blanks
                    // array.
                    blankCounter++;
                    blank1Passed = split.Length;
                }
            }
            //proportion
            else if (System.Array.IndexOf(words, "pr") >= 0)
            {
                ProportionsContainer.gameObject.SetActive(true);

                for (int i = 0; i < Proppart.Length; i++)
                {
                    Proppart[i].gameObject.SetActive(true);
                }

                // CheckAnswer joins this kind's two blanks with ":".
                type = "proportion";
                char[] delimiterChars = new char[4] { ' ', '.', '/', '=' };

                // Only init is laid out for this kind. The answer loop below needs the two blanks
                // this block spawns.
                if (exercise.question.Contains("init"))
                {

                    // Both blank slots, Proppart[1] and Proppart[3], are emptied before the blanks
                    // are laid over them.
                    Proppart[1].gameObject.GetComponent<Text>().text = "";
                    Proppart[3].gameObject.GetComponent<Text>().text = "";


                    blanks = new PoolManaged[2];
                    digitsPerBlank = new int[2];
                    currentDigitsPerBlank = new int[2];


                    blanks[0] = PoolManager.SpawnAt(blank, new Vector3(0, 0, 0), new Quaternion(0, 0, 0, 0), ProportionsContainer, gameObject);
                    blanks[0].transform.localScale = new Vector3(1, 1, 1);

                    blanks[0].GetComponent<BlankSpace>().SetFoccus();
                    selectedBlank = blanks[0].gameObject;

                    blanks[1] = PoolManager.SpawnAt(blank, new Vector3(0, 0, 0), new Quaternion(0, 0, 0, 0), ProportionsContainer, gameObject);
                    blanks[1].transform.localScale = new Vector3(1, 1, 1);

                    blanks[1].GetComponent<BlankSpace>().disableOutline();

                    blanks[0].GetComponent<RectTransform>().anchorMax = Proppart[1].rectTransform.anchorMax;
                    blanks[0].GetComponent<RectTransform>().anchorMin = Proppart[1].rectTransform.anchorMin;
                    blanks[0].GetComponent<RectTransform>().anchoredPosition = Proppart[1].rectTransform.anchoredPosition;
                    // Insets are 65 units left and right, 15 at the bottom and 40 at the top of
                    // each part's anchor box.
                    blanks[0].GetComponent<RectTransform>().offsetMin = new Vector2(65, 15);
                    blanks[0].GetComponent<RectTransform>().offsetMax = new Vector2(-65, -40);
                    blanks[0].GetComponent<RectTransform>().localPosition = blanks[0].GetComponent<RectTransform>().localPosition + new Vector3(0, 0, 0);
                    blanks[1].GetComponent<RectTransform>().anchorMax = Proppart[3].rectTransform.anchorMax;
                    blanks[1].GetComponent<RectTransform>().anchorMin = Proppart[3].rectTransform.anchorMin;
                    blanks[1].GetComponent<RectTransform>().anchoredPosition = Proppart[3].rectTransform.anchoredPosition;
                    blanks[1].GetComponent<RectTransform>().offsetMin = new Vector2(65, 15);
                    blanks[1].GetComponent<RectTransform>().offsetMax = new Vector2(-65, -40);
                    blanks[1].GetComponent<RectTransform>().localPosition = blanks[1].GetComponent<RectTransform>().localPosition + new Vector3(0, 0, 0);

                    // The question is not split here. The markers are removed, "last" as well, and
                    // the whole remaining text goes to Proppart[0].
                    string question = exercise.question;
                    question = question.Replace("pr", "");
                    question = question.Replace("init", "");
                    question = question.Replace("last", "");
                    Proppart[0].text = question;
                }


                // Colons become spaces, so answer "2:3" puts pieces "2" and "3" into blanks[0] and
                // blanks[1], and digitPos gets 3 − 1 = 2 slots.
                string cipher = exercise.answer[0].Replace(":", " ");
                int blankCounter = 0;
                int blank1Passed = 0;
                digitPos = new PoolManaged[exercise.answer[0].Length - 1];
                digits = new PoolManaged[exercise.answer[0].Length - 1];


                foreach (string split in cipher.Split(delimiterChars, System.StringSplitOptions.RemoveEmptyEntries))
                {
                    for (int j = 0; j < split.Length; j++)
                    {
                        if (blankCounter == 0)
                        {
                            cipher1 = split;
                            digitPos[j] = PoolManager.SpawnAt(underscore, new Vector3(0, -20, 0), new Quaternion(0, 0, 0, 0), blanks[blankCounter].transform, gameObject);
                            digitPos[j].transform.localScale = new Vector3(1, 1, 1);
                            digitPos[j].GetComponent<Text>().text = "_";
                            blanks[blankCounter].GetComponent<BlankSpace>().expected = split;
                            blanks[blankCounter].GetComponent<BlankSpace>().answer = "";
                            digitsPerBlank[blankCounter] = split.Length;
                        }
                        else
                        {
                            cipher2 = split;
                            digitPos[j + blank1Passed] = PoolManager.SpawnAt(underscore, new Vector3(0, -20, 0), new Quaternion(0, 0, 0, 0), blanks[blankCounter].transform, gameObject);
                            digitPos[j + blank1Passed].transform.localScale = new Vector3(1, 1, 1);
                            digitPos[j + blank1Passed].GetComponent<Text>().text = "_";
                            blanks[blankCounter].GetComponent<BlankSpace>().expected = split;
                            blanks[blankCounter].GetComponent<BlankSpace>().answer = "";
                            digitsPerBlank[blankCounter] = split.Length;
                        }

                    }
                    blankCounter++;
                    blank1Passed = split.Length;
                }


                int firstCount;
                int secondCount;

                // TryParse leaves 0 when the text is null or not a whole number, so such a piece
                // spawns no pictures. For "2:3", firstCount is 2 and secondCount is 3.
                int.TryParse(cipher1, out firstCount);
                int.TryParse(cipher2, out secondCount);

                // First-row pictures go under Proppart[4], each one 100 units further left and 20
                // higher: for a count of 2 they sit at x 0 and −100, y 0 and 20.
                for (int i = 0; i < firstCount; i++)
                {
                    var picture = PoolManager.SpawnAt(image, new Vector3(0 + (i * -100), i * 20, 0), new Quaternion(0, 0, 0, 0), Proppart[4].transform, gameObject);
                    picture.GetComponent<Image>().sprite = img1;
                    picture.transform.localScale = new Vector3(1, 1, 1);
                }

                // Second-row pictures go under Proppart[5], each one 100 units further right and
                // 20 higher: for a count of 3 they sit at x 0, 100 and 200, y 0, 20 and 40.
                for (int i = 0; i < secondCount; i++)
                {
                    var picture = PoolManager.SpawnAt(image, new Vector3(0 + (i * 100), i * 20, 0), new Quaternion(0, 0, 0, 0), Proppart[5].transform, gameObject);
                    picture.GetComponent<Image>().sprite = img2;
                    picture.transform.localScale = new Vector3(1, 1, 1);
                }
            }
            //complete
            else if (System.Array.IndexOf(words, "cp") >= 0)
            {
                CompleteContainer.gameObject.SetActive(true);

                for (int i = 0; i < Compart.Length; i++)
                {
                    Compart[i].gameObject.SetActive(true);
                }

                // CheckAnswer passes this kind's blank answer through with no separator.
                type = "complete";

                if (exercise.question.Contains("init"))
                {

                    Compart[1].gameObject.GetComponent<Text>().text = "";


                    // One blank, and the digit counters get one entry to match.
                    blanks = new PoolManaged[1];
                    digitsPerBlank = new int[1];
                    currentDigitsPerBlank = new int[1];


                    blanks[0] = PoolManager.SpawnAt(blank, new Vector3(0, 0, 0), new Quaternion(0, 0, 0, 0), CompleteContainer, gameObject);
                    blanks[0].transform.localScale = new Vector3(1, 1, 1);

                    blanks[0].GetComponent<BlankSpace>().SetFoccus();
                    selectedBlank = blanks[0].gameObject;

                    blanks[0].GetComponent<RectTransform>().anchorMax = Compart[1].rectTransform.anchorMax;
                    blanks[0].GetComponent<RectTransform>().anchorMin = Compart[1].rectTransform.anchorMin;
                    blanks[0].GetComponent<RectTransform>().anchoredPosition = Compart[1].rectTransform.anchoredPosition;
                    // Insets are 40 units left and right, 20 at the bottom and 80 at the top of
                    // the anchor box of Compart[1].
                    blanks[0].GetComponent<RectTransform>().offsetMin = new Vector2(40, 20);
                    blanks[0].GetComponent<RectTransform>().offsetMax = new Vector2(-40, -80);
                    blanks[0].GetComponent<RectTransform>().localPosition = blanks[0].GetComponent<RectTransform>().localPosition + new Vector3(0, 0, 0);

                    // The markers are removed and the rest of the question goes whole into
                    // Compart[0].
                    string question = exercise.question;
                    question = question.Replace("cp", "");
                    question = question.Replace("init", "");
                    question = question.Replace("last", "");
                    Compart[0].text = question;
                }

                {
                    // This block runs whether or not init matched, and it uses blanks[0], so init
                    // has to be present. The answer is not split: after colons become spaces,
                    // every character, the space included, gets an underscore. Example: "3:4"
                    // becomes "3 4", which gives 3 underscores, expected "3 4" and
                    // digitsPerBlank[0] = 3.
                    string cipher = exercise.answer[0];
                    cipher = cipher.Replace(":", " ");

                    digitPos = new PoolManaged[exercise.answer[0].Length];
                    digits = new PoolManaged[exercise.answer[0].Length - 1];

                    for (int j = 0; j < cipher.Length; j++)
                    {
                        digitPos[j] = PoolManager.SpawnAt(underscore, new Vector3(0, -20, 0), new Quaternion(0, 0, 0, 0), blanks[0].transform, gameObject);
                        digitPos[j].transform.localScale = new Vector3(1, 1, 1);
                        digitPos[j].GetComponent<Text>().text = "_";
                        blanks[0].GetComponent<BlankSpace>().expected = cipher;
                        blanks[0].GetComponent<BlankSpace>().answer = "";
                        digitsPerBlank[0] = cipher.Length;
                    }
                }
            }
        }

        // Rebuilds layout on this panel's rect right away instead of waiting for the next layout
        // pass, so the new blanks and underscores are positioned within this call. It also runs
        // for a null exercise.
        LayoutRebuilder.ForceRebuildLayoutImmediate(GetComponent<RectTransform>());

    }





    /// <summary>
    /// Joins the blanks' answer strings into the form of the stored answer. For fraction and
    /// proportion, "/" and ":" put back the separators SetUp removed, so blanks holding "3" and "4"
    /// give "3/4" or "3:4". If type matches none of the four kinds, Answer keeps its earlier value.
    /// The result is shown in tempAnswer and then passed to SelectAnswer.
    /// </summary>
    public override void CheckAnswer()
    {
        if (type == "basic")
        {
            Answer = blanks[0].GetComponent<BlankSpace>().answer + "";
        }
        else if (type == "fraction")
        {
            Answer = blanks[0].GetComponent<BlankSpace>().answer + @"/" + blanks[1].GetComponent<BlankSpace>().answer;
        }
        else if (type == "proportion")
        {
            Answer = blanks[0].GetComponent<BlankSpace>().answer + @":" + blanks[1].GetComponent<BlankSpace>().answer;
        }
        else if (type == "complete")
        {
            Answer = blanks[0].GetComponent<BlankSpace>().answer + "";
        }


        tempAnswer.text = Answer;
        SelectAnswer(tempAnswer);
    }




    /// <summary>
    /// Despawns everything in the four pools made in Awake, then yields a zero-second wait. The
    /// despawns all run before the first yield, so they finish inside the StartCoroutine call that
    /// SetUp makes.
    /// </summary>
    public IEnumerator ClearAll()
    {
        underPool.DespawnAll();
        digitPool.DespawnAll();
        blankPool.DespawnAll();
        imagePool.DespawnAll();
        yield return new WaitForSeconds(0);
    }
}
