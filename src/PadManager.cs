using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Dorreria;
using Dorreria.Games.Pad;
using Framework.Delegates;
using Framework.Localization;
using Framework.UI;
using Framework.Utils;

/// <summary>
/// The student pad's game: it serves the exercises one at a time, sends each answer with its points
/// to the server, keeps the combo and the bonus, freezes a student who answers too fast, and gives
/// the rewards at the end. A correct answer is worth the base points of its difficulty, plus half
/// again and a quarter per answer in the combo once the combo has started.
/// </summary>
public class PadManager : MonoSingleton<PadManager>
{
    [SerializeField] private FeedbackPanel feedbackPanel;
    [SerializeField] private HUDPadPanel hudPanel;
    [SerializeField] private CanvasGroup hud;
    public PanelBase freezePanel;
    [SerializeField] private PanelBase returnPanel;
    [SerializeField] private Text returnLabel;

    [Header("Points")]
    [SerializeField] private int[] basePoints = { 10, 20, 30 };
    [SerializeField] private int winPrice = 100;
    [SerializeField] private int tiePrice = 50;
    [SerializeField] private int losePrice = 25;
    [SerializeField] private int mvpPrice = 100;

    [Header("Answering too fast")]
    [SerializeField] private float minAnswerTime = 1.5f;
    [SerializeField] private int fastAnswersToFreeze = 3;
    [SerializeField] private float freezeDuration = 5f;

    private AnswersList answersList;
    private ExerciseBattery testBattery;
    private AnswerPanel[] subscribers = new AnswerPanel[0];
    private float exerciseStart;
    private int fastAnswers;
    private bool uploaded;
    private Coroutine returning;

    public Exercise currentExercise { get; private set; }
    public int combo { get; private set; }
    public int bonus { get; private set; }
    public int lootPrice { get; private set; }

    public FeedbackPanel FeedbackPanel { get { return feedbackPanel; } }

    public bool isSimulation { get { return GameManager.Instance && GameManager.Instance.isSimulation; } }

    public string title { get { return GameManager.Instance ? GameManager.Instance.title : ""; } }

    public Color color { get { return Player != null ? Player.color : Color.white; } }

    /// <summary>
    /// A lesson to play without a server: its exercises are served in simulation.
    /// </summary>
    public Lesson TestLesson
    {
        set { testBattery = value != null ? new ExerciseBattery(value.exercise, value.exercise.Count, 0) : null; }
    }

    private PlayerController Player { get { return GameManager.Instance ? GameManager.Instance.localPlayer : null; } }

    #region Game
    public void GameStarted()
    {
        combo = bonus = lootPrice = fastAnswers = 0;
        uploaded = false;
        answersList = Player != null ? new AnswersList(Player, GameManager.Instance.lesson) : null;
        GetExercise();
    }

    public void GetExercise()
    {
        currentExercise = Player != null ? Player.GetExercise() : testBattery != null ? testBattery.GetExercise() : null;
        exerciseStart = Time.realtimeSinceStartup;
        if (currentExercise != null && HUDSelector.Instance)
            HUDSelector.Instance.ShowPad(currentExercise);
    }

    public int GetBasePoints(DifficultyLevel difficulty)
    {
        return basePoints[Mathf.Clamp((int)difficulty, 0, basePoints.Length - 1)];
    }

    /// <summary>
    /// Counts the answer with its points: a right answer adds to the bonus and the combo, a wrong
    /// one ends the combo.
    /// </summary>
    public void SendAnswer(Exercise exercise, string answer, bool isCorrect)
    {
        int loot = 0;
        if (isCorrect)
        {
            int points = GetBasePoints(exercise.Difficulty);
            loot = combo > 0 ? Mathf.FloorToInt(points + points * (.5f + .25f * (combo + 1))) : points;
            bonus += loot;
            combo++;
        }
        else
        {
            combo = 0;
        }

        Answer sent = new Answer(exercise, answer, Time.realtimeSinceStartup - exerciseStart, loot, isCorrect ? Result.CORRECT : Result.INCORRECT);
        if (answersList != null)
            answersList.Add(sent);
        if (Player == null && testBattery != null)
            testBattery.AnsweredExercise();
        if (Player != null)
            Player.SendAnswer(sent);
    }

    /// <summary>
    /// Called when a pad is made: the pads made before are hidden by then, so they are kept too.
    /// </summary>
    public void FindSubscribers()
    {
        subscribers = subscribers.Union(FindObjectsOfType<AnswerPanel>()).ToArray();
    }

    /// <summary>
    /// Uploads the session's answers once, stamped with the session's hash.
    /// </summary>
    public void GameFinished(string hash)
    {
        foreach (AnswerPanel pad in subscribers)
            if (pad)
                pad.gameObject.SetActive(false);
        if (uploaded || answersList == null)
            return;
        uploaded = true;
        answersList.session_hash = hash;
        RequestsManager.Instance.SaveProgress(PlayerData.Instance.data.code, JsonUtility.ToJson(answersList));
    }

    /// <summary>
    /// The chest's prize for the team's result.
    /// </summary>
    public void RewardTeam(GameState state)
    {
        if (state == GameState.Win)
            lootPrice = winPrice;
        else if (state == GameState.Tie)
            lootPrice = tiePrice;
        else if (state == GameState.Lose)
            lootPrice = losePrice;
    }

    public void RewardMVP()
    {
        RequestsManager.Instance.AddCoins(mvpPrice, "MVP");
        ShopManager.Instance.ModifyCurrency(mvpPrice);
        ShowNotification(Localization.GetLocalizedString("MVP_TEXT", "STUDENT_GAME"), 3f);
    }

    /// <summary>
    /// Tells the student why the game ends for them, and returns to the menu after the given seconds
    /// (once: a later call while returning changes nothing).
    /// </summary>
    public void InvokeReturn(DisconnectionCause cause, int seconds)
    {
        if (returning != null)
            return;
        returnLabel.text = Localization.GetLocalizedString(cause.ToString().ToUpper() + "_TEXT", "STUDENT_GAME");
        returnPanel.Show();
        returning = StartCoroutine(ReturnCoroutine(cause, seconds));
    }

    private IEnumerator ReturnCoroutine(DisconnectionCause cause, int seconds)
    {
        yield return new WaitForSecondsRealtime(seconds);
        if (GameManager.Instance)
            GameManager.Instance.InvokeReturn(cause);
    }
    #endregion

    #region Feedback
    /// <summary>
    /// The bubble is the race HUD's: out of the race (the MVP's reward) the HUD shows again over the
    /// pad's screen, and the bubble once it is up.
    /// </summary>
    public void ShowNotification(string text, float duration)
    {
        if (!hudPanel.gameObject.activeInHierarchy)
        {
            SimpleDelegate notify = null;
            notify = () =>
            {
                hudPanel.onEndShow -= notify;
                hudPanel.ShowNotification(text, duration);
            };
            hudPanel.onEndShow += notify;
            hud.alpha = 1;
            hudPanel.Show();
            return;
        }
        hudPanel.ShowNotification(text, duration);
    }

    public void ShowPositiveFeedback()
    {
        feedbackPanel.Show(FeedbackPanel.EFeedback.Positive, Localization.GetLocalizedString("POSITIVE_TITLE", "STUDENT_GAME"), Localization.GetLocalizedString("POSITIVE_TEXT", "STUDENT_GAME"));
    }

    public void ShowNegativeFeedback(float duration)
    {
        feedbackPanel.Show(FeedbackPanel.EFeedback.Negative, Localization.GetLocalizedString("NEGATIVE_TITLE", "STUDENT_GAME"), Localization.GetLocalizedString("NEGATIVE_TEXT", "STUDENT_GAME"));
    }

    /// <summary>
    /// Answers given faster than the minimum time in a row freeze the pad for a while.
    /// </summary>
    public void HandleCheatsBySpeed()
    {
        if (Time.realtimeSinceStartup - exerciseStart >= minAnswerTime)
        {
            fastAnswers = 0;
            return;
        }
        if (++fastAnswers < fastAnswersToFreeze)
            return;
        fastAnswers = 0;
        if (answersList != null)
            answersList.frozen_times++;
        StartCoroutine(FreezeCoroutine());
    }

    private IEnumerator FreezeCoroutine()
    {
        freezePanel.Show();
        yield return new WaitForSecondsRealtime(freezeDuration);
        freezePanel.Hide();
    }

    public void OnShowPausePanel()
    {
        if (HUDSelector.Instance)
            HUDSelector.Instance.HidePads();
    }

    public void OnHidePausePanel()
    {
        if (currentExercise != null && HUDSelector.Instance)
            HUDSelector.Instance.ShowPad(currentExercise);
    }
    #endregion
}
