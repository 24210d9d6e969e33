/*
 * Sets up a two-blank fraction-entry panel for one exercise and checks what was typed into it.
 * SetUp clears the previous exercise's pooled objects and picks which two text slots become input
 * blanks from a keyword in the question. It writes the question's other tokens into the remaining
 * slots and places one underscore marker per expected answer digit inside each blank. The blanks,
 * per-blank digit counts and digit markers live in fields inherited from CalculatorPanel, and each
 * blank gets this panel as its manager. CheckAnswer reads both blanks, so it relies on SetUp
 * having built them first.
 */
using System.Collections;
using Framework.Pooling;
using UnityEngine;
using UnityEngine.UI;

public class CalculatorFractions : CalculatorPanel
{

    /// <summary>
    /// Set by SetUp to the expected digits of the first blank; cipher2 holds those of the second.
    /// </summary>
    public string cipher1;
    public string cipher2;
    /// <summary>
    /// Parent transform under which SetUp spawns both blanks.
    /// </summary>
    public Transform FractionsContainer;
    /// <summary>
    /// Text slots of the fraction layout, addressed by fixed index from 0 to 6; each keyword branch
    /// in SetUp blanks out one adjacent pair and fills the others with question tokens.
    /// </summary>
    [SerializeField]
    UnityEngine.UI.Text[] Fraqpart;

    /// <summary>
    /// Resets the entry state, clears old pooled objects, then, when an exercise is given, builds
    /// two blanks and their digit markers from its question and first answer.
    /// </summary>
    public override void SetUp(Exercise exercise)
    {

		this.exercise = exercise;
        // These resets make typing start again at the first digit of the first blank with an empty
        // answer.
        digitPos = null;
        currentDigit = 0;
        this.Answer = "";
        currentBlankIndex= 0 ;
        if(blanks!=null)
        {
            // Dropping the references keeps no handle on blanks from the last exercise, whose
            // objects ClearAll returns to their pool.
            for (int i=0;i<=blanks.Length-1;i++)
            {
                if(blanks[i]!=null)
                {
                blanks[i] = null;
                }
            }
        }

        // StartCoroutine fails on an inactive object, so while the panel is hidden ClearAll is
        // stepped here directly; its despawns all run before its first yield.
        if (this.gameObject.activeInHierarchy)
        {
            StartCoroutine(ClearAll());
        }
        else
        {
            ClearAll().MoveNext();
        }

        if (exercise != null)
        {
            sentences.text = exercise.question;
            // Turning the container off and on again re-runs its enable callbacks before the new
            // content is laid out.
            FractionsContainer.gameObject.SetActive(false);
            FractionsContainer.gameObject.SetActive(true);

            // Every slot is made visible first, so each exercise starts from the same layout
            // before a branch empties two of them.
            foreach (Text partsfrac in Fraqpart)
            {
                partsfrac.gameObject.SetActive(true);
            }

            
            // Shared by the question split and the answer split below.
            char[] delimiterChars = { ' ', '.', '/', '=' };
            // The keywords are tested in the order init, middle, last, so a question containing
            // more than one takes the first match; with none of them, no new blanks are built
            // here.
            if (exercise.question.Contains("init"))
            {
                // In this branch slots 0 and 1 are emptied and covered by the two blanks.
                Fraqpart[0].gameObject.GetComponent<Text>().text = "";
                Fraqpart[1].gameObject.GetComponent<Text>().text = "";
                // Both per-blank arrays are sized to the two blanks.
                blanks = new PoolManaged[2];
                digitsPerBlank = new int[2];
                currentDigitsPerBlank = new int[2];

                blanks[0] = PoolManager.SpawnAt(blank, new Vector3(0, 0, 0), new Quaternion(0, 0, 0, 0), FractionsContainer, this.gameObject);
                blanks[0].transform.localScale = new Vector3(1, 1, 1);
                // Only the first blank gets focus and becomes selectedBlank, so input starts
                // there; the second is shown without an outline.
                blanks[0].GetComponent<BlankSpace>().SetFoccus();
                selectedBlank = blanks[0].gameObject;
                blanks[1] = PoolManager.SpawnAt(blank, new Vector3(0, 0, 0), new Quaternion(0, 0, 0, 0), FractionsContainer, this.gameObject);
                blanks[1].transform.localScale = new Vector3(1, 1, 1);
                blanks[1].GetComponent<BlankSpace>().disableOutline();


                blanks[0].GetComponent<RectTransform>().anchorMax = Fraqpart[0].rectTransform.anchorMax;
                blanks[0].GetComponent<RectTransform>().anchorMin = Fraqpart[0].rectTransform.anchorMin;
                blanks[0].GetComponent<RectTransform>().anchoredPosition = Fraqpart[0].rectTransform.anchoredPosition;
                // The blank takes the slot's anchors and is inset 20 units from each side
                // horizontally.
                blanks[0].GetComponent<RectTransform>().offsetMin = new Vector2(20, 0);
                blanks[0].GetComponent<RectTransform>().offsetMax = new Vector2(-20, 0);
                // Only the first blank is raised by 30 units; the second stays on its slot's
                // position.
                blanks[0].GetComponent<RectTransform>().localPosition = blanks[0].GetComponent<RectTransform>().localPosition + new Vector3(0, 30, 0);

                blanks[1].GetComponent<RectTransform>().anchorMax = Fraqpart[1].rectTransform.anchorMax;
                blanks[1].GetComponent<RectTransform>().anchorMin = Fraqpart[1].rectTransform.anchorMin;
                blanks[1].GetComponent<RectTransform>().anchoredPosition = Fraqpart[1].rectTransform.anchoredPosition;
                blanks[1].GetComponent<RectTransform>().offsetMin = new Vector2(20, 0);
                blanks[1].GetComponent<RectTransform>().offsetMax = new Vector2(-20, 0);


                // The keyword and "fr" are removed and the rest split on the delimiters, so a
                // question reducing to "1/2 = 2/4" gives the tokens 1, 2, 2, 4.
                string[] splitSent = exercise.question.Replace("fr","").Replace("init","").Split(delimiterChars, System.StringSplitOptions.RemoveEmptyEntries);

                // Tokens fill the slots from index 2 onward, after the two blank slots; the tokens
                // 1, 2, 2, 4 land in slots 2 to 5.
                int z = 2;
                foreach (string word in splitSent)
                {
                    Fraqpart[z].text = word;
                    z++;

                }
            }
            else if (exercise.question.Contains("middle"))
            {
                // In this branch slots 3 and 4 are emptied and covered by the blanks.
                Fraqpart[3].gameObject.GetComponent<Text>().text = "";
                Fraqpart[4].gameObject.GetComponent<Text>().text = "";

                blanks = new PoolManaged[2];
                digitsPerBlank = new int[2];
                currentDigitsPerBlank = new int[2];

                blanks[0] = PoolManager.SpawnAt(blank, new Vector3(0, 0, 0), new Quaternion(0, 0, 0, 0), FractionsContainer, this.gameObject);
                blanks[0].transform.localScale = new Vector3(1, 1, 1);
                blanks[0].GetComponent<BlankSpace>().SetFoccus();
                selectedBlank = blanks[0].gameObject;
                blanks[1] = PoolManager.SpawnAt(blank, new Vector3(0, 0, 0), new Quaternion(0, 0, 0, 0), FractionsContainer, this.gameObject);
                blanks[1].transform.localScale = new Vector3(1, 1, 1);
                blanks[1].GetComponent<BlankSpace>().disableOutline();

                blanks[0].GetComponent<RectTransform>().anchorMax =  Fraqpart[3].rectTransform.anchorMax;
                blanks[0].GetComponent<RectTransform>().anchorMin =  Fraqpart[3].rectTransform.anchorMin;
                blanks[0].GetComponent<RectTransform>().anchoredPosition = Fraqpart[3].rectTransform.anchoredPosition;
                blanks[0].GetComponent<RectTransform>().offsetMin = new Vector2(20, 0);
                blanks[0].GetComponent<RectTransform>().offsetMax = new Vector2(-20, 0);
                blanks[0].GetComponent<RectTransform>().localPosition = blanks[0].GetComponent<RectTransform>().localPosition + new Vector3(0, 30, 0);

                blanks[1].GetComponent<RectTransform>().anchorMax = Fraqpart[4].rectTransform.anchorMax;
                blanks[1].GetComponent<RectTransform>().anchorMin = Fraqpart[4].rectTransform.anchorMin;
                blanks[1].GetComponent<RectTransform>().anchoredPosition = Fraqpart[4].rectTransform.anchoredPosition;
                blanks[1].GetComponent<RectTransform>().offsetMin = new Vector2(20, 0);
                blanks[1].GetComponent<RectTransform>().offsetMax = new Vector2(-20, 0);


                string[] splitSent = exercise.question.Replace("fr", "").Replace("middle", "").Split(delimiterChars, System.StringSplitOptions.RemoveEmptyEntries);

               int z = 0;
                foreach (string word in splitSent)
                {
                    // Slots 3 and 4 are skipped, so tokens fill 0, 1, 2 and then continue at 5.
                    if(z==3)
                    {
                        z = 5;
                    }
                    Fraqpart[z].text = word;
                    z++;

                }

            }
            else if (exercise.question.Contains("last"))
            {
                // In this branch slots 5 and 6 become the blanks, and the tokens fill the slots
                // from 0.
                Fraqpart[5].gameObject.GetComponent<Text>().text = "";
                Fraqpart[6].gameObject.GetComponent<Text>().text = "";
                blanks = new PoolManaged[2];
                digitsPerBlank = new int[2];
                currentDigitsPerBlank = new int[2];
                blanks[0] = PoolManager.SpawnAt(blank, new Vector3(0, 0, 0), new Quaternion(0, 0, 0, 0),  FractionsContainer, this.gameObject);
                blanks[0].transform.localScale = new Vector3(1, 1, 1);
                blanks[0].GetComponent<BlankSpace>().SetFoccus();
                selectedBlank = blanks[0].gameObject;
                blanks[1] = PoolManager.SpawnAt(blank, new Vector3(0, 0, 0), new Quaternion(0, 0, 0, 0), FractionsContainer, this.gameObject);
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



                string[] splitSent = exercise.question.Replace("fr", "").Replace("last", "").Split(delimiterChars, System.StringSplitOptions.RemoveEmptyEntries);

                int z = 0;
                foreach (string word in splitSent)
                {
                    Fraqpart[z].text = word;
                    z++;

                }

            }

            // The slash is turned into a space before splitting, so an answer "12/5" gives the
            // words "12" and "5", one per blank in order.
            string[] Cutanswer = exercise.answer[0].Replace("/", " ").Split(delimiterChars, System.StringSplitOptions.RemoveEmptyEntries);
            int blankPos = 0;
            int diff = 0;

            // Sized to the answer length minus one: "12/5" has length 4 and its one separator
            // leaves 3 digits, giving 3 markers.
            digitPos = new PoolManaged[exercise.answer[0].Length - 1];
            foreach (string word in Cutanswer)
            {

                for (int i = 0; i < word.Length; i++)
                {
                    // Every digit of the first word gets a marker at its own index; the blank's
                    // expected text, empty answer, manager and digit count are written on each
                    // pass, with the same values each time.
                    if (blankPos == 0)
                    {

                        cipher1 = word;
                    
                         digitPos[i] = PoolManager.SpawnAt(underscore, new Vector3(0, -20, 0), new Quaternion(0, 0, 0, 0), blanks[blankPos].transform, this.gameObject); ;
                        digitPos[i].transform.localScale = new Vector3(1, 1, 1);
                        digitPos[i].GetComponent<Text>().text = "_";
                        blanks[blankPos].GetComponent<BlankSpace>().expected = word;
                        blanks[blankPos].GetComponent<BlankSpace>().answer = "";
                        blanks[blankPos].GetComponent<BlankSpace>().manager = this;
                        digitsPerBlank[blankPos] = word.Length;
                    }
                    else
                    {
                        cipher2 = word;
                        // Markers for the second word follow those of the first: for "12/5", diff
                        // is 2, so the "5" marker goes to index 2.
                        digitPos[i + diff] = PoolManager.SpawnAt(underscore, new Vector3(0, -20, 0), new Quaternion(0, 0, 0, 0), blanks[blankPos].transform, this.gameObject); ;
                        digitPos[i + diff].transform.localScale = new Vector3(1, 1, 1);
                        digitPos[i + diff].GetComponent<Text>().text = "_";
                        blanks[blankPos].GetComponent<BlankSpace>().expected = word;
                        blanks[blankPos].GetComponent<BlankSpace>().answer = "";
                        blanks[blankPos].GetComponent<BlankSpace>().manager = this;
                        digitsPerBlank[blankPos] = word.Length;
                    }
                }
             

                blankPos++;
                // Holds the previous word's length, used as the marker offset for the next word.
                diff = word.Length;
            }

        }

        // Forces the layout to update now, whether or not an exercise was given.
        LayoutRebuilder.ForceRebuildLayoutImmediate(GetComponent<RectTransform>());

    }
    /// <summary>
    /// Joins the two blanks' typed answers with a slash, as "12" and "5" become "12/5", shows it in
    /// tempAnswer and passes that text to SelectAnswer.
    /// </summary>
    public override void CheckAnswer()
    {
        base.CheckAnswer();

		this.Answer = blanks[0].GetComponent<BlankSpace>().answer + "/" + blanks[1].GetComponent<BlankSpace>().answer ;
		tempAnswer.text = Answer;

		SelectAnswer(tempAnswer);
    }

	/// <summary>
	/// Returns every underscore, digit and blank object from the three pools, then yields one
	/// zero-second wait; nothing runs after the yield.
	/// </summary>
	public IEnumerator ClearAll()
    {


        underPool.DespawnAll();
		digitPool.DespawnAll();
		blankPool.DespawnAll ();

		yield return new WaitForSeconds(0);

    }
}
