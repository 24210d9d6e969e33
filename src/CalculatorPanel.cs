/*
 * Panels that take a typed answer start here: pools for underscores, digits and blanks are made in
 * Awake, setBlank chooses the blank that EnterDigit and EraseDigit edit, and each edit changes
 * both the digit objects and the blank's answer string. SelectAnswer grades a text, shows
 * feedback, reports the answer when a pad is present and asks for the next exercise after the
 * feedback delay.
 */
using UnityEngine;
using UnityEngine.UI;
using Framework.Pooling;
using Framework.Localization;

/// <summary>
/// Base of the panels where the answer is typed: blanks with one underscore per expected digit,
/// digits typed into the selected blank, focus moving on to the next blank when one is full, and
/// grading of the text the subclass builds from the blanks.
/// </summary>
public class CalculatorPanel : AnswerPanel
{
    protected string Answer = "";

    public Text sentences;

    protected PrefabPool underPool;
    protected PrefabPool digitPool;
    protected PrefabPool blankPool;

    public PoolManaged underscore;
    public PoolManaged number;
    public PoolManaged blank;

    public GameObject selectedBlank;

    protected PoolManaged[] blanks;
    protected int[] digitsPerBlank;
    protected int[] currentDigitsPerBlank;

    protected PoolManaged[] digitPos;

    protected int currentDigit;

    public Text tempAnswer;

    protected int currentBlankIndex;

    /// <summary>
    /// Set while an exercise waits for its answer; checking the answer clears it.
    /// </summary>
    protected bool inUse;

    void Awake()
    {
        underPool = PoolManager.CreatePoolForPrefab(underscore);
        digitPool = PoolManager.CreatePoolForPrefab(number);
        blankPool = PoolManager.CreatePoolForPrefab(blank);

        underPool.Clear();
        digitPool.Clear();
        blankPool.Clear();
    }

    public void setBlank(GameObject blank)
    {
        // Every blank loses its outline before one is chosen; IndexOf gives -1 when the blank's
        // PoolManaged is not in blanks.
        foreach (PoolManaged p in blanks)
        {
            p.GetComponent<BlankSpace>().disableOutline();
        }
        selectedBlank = blank;
        currentBlankIndex = System.Array.IndexOf(blanks, blank.GetComponent<PoolManaged>());
    }

    public void EnterDigit(string digit)
    {
        if (selectedBlank.GetComponent<BlankSpace>().answer.Length < selectedBlank.GetComponent<BlankSpace>().expected.Length)
        {
            // The new digit goes under the child slot whose index is the number of digits typed so
            // far: with expected "42" and answer "4", the "2" lands under child 1.
            var BlankChild = PoolManager.SpawnAt(number, new Vector3(0, 0, 0), new Quaternion(0, 0, 0, 0), selectedBlank.transform.GetChild(selectedBlank.GetComponent<BlankSpace>().answer.Length).transform, gameObject);

            if (selectedBlank.GetComponent<BlankSpace>().answer.Length == 0)
            {
                selectedBlank.GetComponent<BlankSpace>().answer = digit;
            }
            else
            {
                selectedBlank.GetComponent<BlankSpace>().answer = selectedBlank.GetComponent<BlankSpace>().answer + digit;
            }


            // Zero offsets make the digit fill its slot, and the scale reset keeps it at the
            // slot's size.
            BlankChild.GetComponent<RectTransform>().offsetMin = new Vector2(0, 0);
            BlankChild.GetComponent<RectTransform>().offsetMax = new Vector2(0, 0);
            BlankChild.transform.localScale = new Vector3(1, 1, 1);
            BlankChild.GetComponent<Text>().text = digit;
            currentDigit++;

            // Focus moves on only when this blank is full and is not the last one; with blanks
            // expecting "12" and "3", typing the "2" moves focus to the second blank, and filling
            // the last blank leaves focus where it is.
            if (selectedBlank.GetComponent<BlankSpace>().answer.Length == selectedBlank.GetComponent<BlankSpace>().expected.Length && currentBlankIndex < (blanks.Length - 1) && blanks.Length != 1)
            {
                currentBlankIndex++;
                if (blanks[currentBlankIndex] != null)
                {
                    setBlank(blanks[currentBlankIndex].gameObject);
                    blanks[currentBlankIndex].GetComponent<BlankSpace>().SetFoccus();
                }
            }
        }

    }

    public void EraseDigit()
    {
        if (selectedBlank.GetComponent<BlankSpace>().answer.Length > 0)
        {
            // The digit removed is the first child of the last filled slot, which is where
            // EnterDigit placed it.
            selectedBlank.transform.GetChild(selectedBlank.GetComponent<BlankSpace>().answer.Length - 1).transform.GetChild(0).GetComponent<PoolManaged>().Despawn();
            string typed = selectedBlank.GetComponent<BlankSpace>().answer;
            typed = typed.Substring(0, typed.Length - 1);
            selectedBlank.GetComponent<BlankSpace>().answer = typed;
            currentDigit--;
        }
    }

    public void SelectAnswer(Text ansLabel)
    {
        float originalDelay = 0;
        // The label's text is graded; a wrong answer shows the exercise's first accepted answer.
        bool correct = exercise.IsCorrect(ansLabel.text);
        if (correct)
        {
            originalDelay = ShowPositiveFeedback();
        }
        else
        {

            if (PadManager.Instance)
            {
                PadManager.Instance.FeedbackPanel.SetRightAnswer(Localization.GetLocalizedString("RIGHT_ANSWER_TEXT", "STUDENT_GAME") + exercise.answer[0]);
            }
            originalDelay = ShowNegativeFeedback();

        }

        // Without a pad, nothing is sent and no panel is hidden, yet the next exercise still comes
        // after the same delay.
        if (PadManager.Instance)
        {
            PadManager.Instance.SendAnswer(exercise, ansLabel.text, correct);
            PadManager.Instance.FeedbackPanel.Hide(originalDelay);
        }
        GetNextExercise(originalDelay);
    }

    /// <summary>
    /// The base part only clears inUse, so an override that skips base leaves the exercise marked
    /// as waiting.
    /// </summary>
    public virtual void CheckAnswer()
    {
        inUse = false;
    }
}
