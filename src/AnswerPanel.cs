/*
 * Base panel that subclasses use to present an exercise and react to the player's answer. Its
 * helpers forward to the PadManager singleton and are skipped when no instance exists. Each
 * feedback helper returns how long its feedback lasts, so a subclass can pass that value to
 * GetNextExercise(float) and wait that long before the next exercise is requested. Disabling the
 * panel cancels any pending wait.
 */
using UnityEngine;
using Dorreria.Games.Base;
using System.Collections;

public class AnswerPanel : MonoGameEvents
{
    #region Timing
    [Header("Feedback Timing")]
    [SerializeField] float rightFeedbackDuration = 3;
    [SerializeField] float wrongFeedbackDuration = 3;
    [SerializeField] float rightAnswerHintDuration = 3;

    #endregion

    #region Processing
    [SerializeField] string _mechanic;
    public string mechanic
    {
        get { return _mechanic; }
    }
    protected Exercise exercise;

    #endregion

    #region Main events
    /// <summary>
    /// Stopping all coroutines here cancels a queued next-exercise request, so a disabled panel
    /// never triggers PadManager.GetExercise later.
    /// </summary>
    protected void OnDisable()
    {
        base.OnDisable();
        StopAllCoroutines();
    }
    #endregion

    #region Set Up
    /// <summary>
    /// Empty by default; subclasses override it to fill the panel from the given exercise.
    /// </summary>
    public virtual void SetUp(Exercise exercise)
    {

    }

    #endregion

    #region Next exercise
    /// <summary>
    /// The delay is usually the duration returned by one of the feedback helpers below.
    /// </summary>
    public void GetNextExercise(float timeToWait)
    {
        StartCoroutine(GetNextExerciseCoroutine(timeToWait));
    }

    IEnumerator GetNextExerciseCoroutine(float delay)
    {
        yield return new WaitForSeconds(delay);
        GetNextExercise();
    }

    protected void GetNextExercise()
    {
        if (PadManager.Instance)
        {
            PadManager.Instance.GetExercise();
        }
    }
    #endregion

    #region Feedback

    protected float ShowPositiveFeedback()
    {
        if (PadManager.Instance)
        {
            PadManager.Instance.ShowPositiveFeedback();
            PadManager.Instance.HandleCheatsBySpeed();
        }
        return rightFeedbackDuration;
    }

    /// <summary>
    /// The returned wait covers the wrong-answer feedback plus the time left for showing the right
    /// answer, e.g. 3 + 3 = 6 seconds with the defaults.
    /// </summary>
    protected float ShowNegativeFeedback()
    {
        if (PadManager.Instance)
        {
            PadManager.Instance.ShowNegativeFeedback(wrongFeedbackDuration);
            PadManager.Instance.HandleCheatsBySpeed();
        }
        return wrongFeedbackDuration + rightAnswerHintDuration;
    }

    /// <summary>
    /// The right-answer text is set on the feedback panel before the negative feedback is shown.
    /// </summary>
    protected float ShowNegativeFeedback(string message)
    {
        if (PadManager.Instance)
        {
            PadManager.Instance.FeedbackPanel.SetRightAnswer(message);
            PadManager.Instance.ShowNegativeFeedback(wrongFeedbackDuration);
            PadManager.Instance.HandleCheatsBySpeed();
        }
        return wrongFeedbackDuration + rightAnswerHintDuration;
    }

    protected void HideFeedback(float timeToWait)
    {
        if (PadManager.Instance)
        {
            PadManager.Instance.FeedbackPanel.Hide(timeToWait);
        }
    }

    #endregion

    #region Server Processing

    protected void SendAnswer(Exercise exercise, string answer, bool isCorrect)
    {
        if (PadManager.Instance)
        {
            PadManager.Instance.SendAnswer(exercise, answer, isCorrect);
        }
    }

    #endregion
}
