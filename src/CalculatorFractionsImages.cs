/*
 * Sets up a two-blank answer panel that also shows a picture, and checks what was typed into it.
 * SetUp clears the previous exercise's pooled objects and always turns text slots 1 and 3 into
 * input blanks. It places one underscore marker per expected answer digit in each blank, then
 * shows the exercise's image in the square container by matching a sprite name. The sentence text
 * is taken from the question. CheckAnswer reads both blanks, so SetUp must have built them first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Framework.Pooling;

public class CalculatorFractionsImages : CalculatorPanel {
	[SerializeField]
	public Transform ProportionsContainer;

    [SerializeField]
    UnityEngine.UI.Text[] Proppart;
	
    [SerializeField]
    GameObject squareContainer;
    [SerializeField]
    GameObject rectangleContainer;
    private PrefabPool piecePool;
	public PoolManaged[] pieces;
	public PoolManaged piece;
	
    /// <summary>
    /// Set by SetUp to the expected digits of the first blank; cipher2 holds those of the second.
    /// </summary>
    public string cipher1;
    public string cipher2;
    public int number1;
    public int number2;
    [SerializeField]
    Sprite[] gameAsset;
	public UnityEngine.UI.Text tempAns;
    [SerializeField]
    Text textSentence;
    private string tempSentence = "";
	/// <summary>
	/// Same reset and pool clearing as the fraction panel, but the two blanks always sit over slots
	/// 1 and 3, with no keyword in the question to choose them.
	/// </summary>
	public override void SetUp (Exercise exercise)
	{


		this.exercise = exercise;
        digitPos = null;
        currentDigit = 0;
        this.Answer = "";
        currentBlankIndex= 0 ;
        if(blanks!=null)
        {
            for (int i=0;i<=blanks.Length-1;i++)
            {
                if(blanks[i]!=null)
                {
                blanks[i] = null;
                }
            }
        }
        if (this.gameObject.activeInHierarchy)
        {
            StartCoroutine(ClearAll());
        }
        else
        {
            ClearAll().MoveNext();
        }



        if (exercise != null) {
			sentences.text = exercise.question;
			ProportionsContainer.gameObject.SetActive (false);
            ProportionsContainer.gameObject.SetActive(true);

            foreach (Text partsfrac in Proppart)
            {
                partsfrac.gameObject.SetActive(true);
            }

            char[] delimiterChars = { ' ', '.', '/', '=' };

            // Slots 1 and 3 are emptied so the blanks can be placed over them.
            Proppart[1].gameObject.GetComponent<Text>().text = "";
            Proppart[3].gameObject.GetComponent<Text>().text = "";
            blanks = new PoolManaged[2];
            digitsPerBlank = new int[2];
            currentDigitsPerBlank = new int[2];

            blanks[0] = PoolManager.SpawnAt(blank, new Vector3(0, 0, 0), new Quaternion(0, 0, 0, 0), ProportionsContainer, this.gameObject);
            blanks[0].transform.localScale = new Vector3(1, 1, 1);
            // Input starts in the first blank, the only one focused and selected; the second has
            // its outline turned off.
            blanks[0].GetComponent<BlankSpace>().SetFoccus();
            selectedBlank = blanks[0].gameObject;
            blanks[1] = PoolManager.SpawnAt(blank, new Vector3(0, 0, 0), new Quaternion(0, 0, 0, 0), ProportionsContainer, this.gameObject);
            blanks[1].transform.localScale = new Vector3(1, 1, 1);
            blanks[1].GetComponent<BlankSpace>().disableOutline();


            blanks[0].GetComponent<RectTransform>().anchorMax = Proppart[1].rectTransform.anchorMax;
            blanks[0].GetComponent<RectTransform>().anchorMin = Proppart[1].rectTransform.anchorMin;
            blanks[0].GetComponent<RectTransform>().anchoredPosition = Proppart[1].rectTransform.anchoredPosition;
            // Each blank takes its slot's anchors and is inset 65 units on each side horizontally,
            // 15 from the bottom and 40 from the top.
            blanks[0].GetComponent<RectTransform>().offsetMin = new Vector2(65, 15);
            blanks[0].GetComponent<RectTransform>().offsetMax = new Vector2(-65, -40);
            blanks[0].GetComponent<RectTransform>().localPosition = blanks[0].GetComponent<RectTransform>().localPosition;

            blanks[1].GetComponent<RectTransform>().anchorMax = Proppart[3].rectTransform.anchorMax;
            blanks[1].GetComponent<RectTransform>().anchorMin = Proppart[3].rectTransform.anchorMin;
            blanks[1].GetComponent<RectTransform>().anchoredPosition = Proppart[3].rectTransform.anchoredPosition;
            blanks[1].GetComponent<RectTransform>().offsetMin = new Vector2(65, 15);
            blanks[1].GetComponent<RectTransform>().offsetMax = new Vector2(-65, -40);
            blanks[1].GetComponent<RectTransform>().localPosition = blanks[1].GetComponent<RectTransform>().localPosition;

            Proppart[0].gameObject.SetActive(false);


            /* Input Anser Part */

            string[] Cutanswer = exercise.answer[0].Replace(":", " ").Split(delimiterChars, System.StringSplitOptions.RemoveEmptyEntries);
            int blankPos = 0;
            int diff = 0;

            // A colon or a slash can separate the two answer parts: "3:4" becomes "3 4", and the
            // '/' delimiter handles "3/4". The marker array gets the answer length minus one,
            // which is 2 here.
            digitPos = new PoolManaged[exercise.answer[0].Length - 1];
            foreach (string word in Cutanswer)
            {
               

                for (int i = 0; i < word.Length; i++)
                {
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
                        // Markers for the second word start right after those of the first, offset
                        // by the first word's length held in diff.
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
                diff = word.Length;
            }





            /* Split Image and Fraction */
            squareContainer.SetActive(false);
			// Both containers start hidden; only the square one can be shown again below.
			rectangleContainer.SetActive (false);


			tempSentence = "";
			char[] del = {' ','/'};
			// Slashes become spaces, so the count of tokens decides whether an image is shown.
			string question = exercise.question.Replace("/", " ");
			string image = "";

			int y = 0;
			foreach (string w in question.Split(del,System.StringSplitOptions.RemoveEmptyEntries)) {

				// The first token only switches the square container on and takes the image name
				// from exercise.image; every later token is appended to tempSentence followed by a
				// space.
				if (y == 0) {
					squareContainer.SetActive (true);
					image = exercise.image;

				} else {
					tempSentence += w+ " ";


				}
				y++;

			}




			// The first sprite whose name equals the image name is used; if none matches, the
			// container keeps the sprite it already had.
			for (int i = 0; i < gameAsset.Length; i++) {
				if (gameAsset [i].name == image) {

					squareContainer.GetComponent<Image> ().sprite = gameAsset [i];
					break;
				}
			}



            textSentence.text = StringValidation.ParseSentence(exercise.question);


		}

        LayoutRebuilder.ForceRebuildLayoutImmediate(GetComponent<RectTransform>());
    }
	/// <summary>
	/// Joins the two blanks' typed answers with a slash, shows the result in tempAnswer and passes
	/// that text to SelectAnswer.
	/// </summary>
	public override void CheckAnswer()
	{
		base.CheckAnswer();

		this.Answer = blanks[0].GetComponent<BlankSpace>().answer + "/" + blanks[1].GetComponent<BlankSpace>().answer ;
		tempAnswer.text = Answer;

		SelectAnswer(tempAnswer);
	}

	/// <summary>
	/// Returns every underscore, digit and blank object from the three pools before yielding once,
	/// so stepping it with a single MoveNext does all the clearing.
	/// </summary>
	public IEnumerator ClearAll()
    {


        underPool.DespawnAll();
		digitPool.DespawnAll();
		blankPool.DespawnAll ();

		yield return new WaitForSeconds(0);

    }
}
