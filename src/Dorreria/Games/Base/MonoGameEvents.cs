/*
 * Turns GameManager events into hooks that subclasses can override. While the component is
 * enabled, private forwarding methods are subscribed to the manager's events, but only if the
 * manager exists at that moment; they are removed again on disable. Every hook is empty here, so a
 * subclass overrides only the ones it needs. A state change is stored, passed to StateChanged and
 * then routed to one per-state hook, so the general hook always runs before the specific one. The
 * Simulate methods drive the same path without the manager.
 */
using UnityEngine;
using Framework.Localization;
using Framework.Utils;

namespace Dorreria.Games.Base
{
  public class MonoGameEvents 
    : OptimizedGameObject
  {
    GameState currentGameState;

    //Subscription
    protected virtual void OnEnable()
    {
      // Subscription happens only when a GameManager instance exists at enable time. A component
      // enabled before the manager exists receives no events until it is disabled and enabled
      // again.
      if (GameManager.Instance)
      {
        GameManager.Instance.lessonChanged += LessonChanged;
        GameManager.Instance.playerAdded += InvokePlayerAdded;
        GameManager.Instance.playerDeleted += InvokePlayerDeleted;
        GameManager.Instance.stateChanged += InvokeStateChanged;
        GameManager.Instance.teamAdded += InvokeTeamAdded;
        GameManager.Instance.teamDeleted += InvokeTeamDeleted;
        GameManager.Instance.exerciseAnswered += InvokeExerciseAnswered;
        GameManager.Instance.barFilled += InvokeBarFilled;
        GameManager.Instance.timeOut += InvokeTimeOut;
      }
    }

    protected virtual void OnDisable()
    {
      // Each handler removed here must match one added in OnEnable. Otherwise the manager keeps
      // calling into a disabled or destroyed component.
      if (GameManager.Instance)
      {
        GameManager.Instance.lessonChanged -= LessonChanged;
        GameManager.Instance.playerAdded -= InvokePlayerAdded;
        GameManager.Instance.playerDeleted -= InvokePlayerDeleted;
        GameManager.Instance.stateChanged -= InvokeStateChanged;
        GameManager.Instance.teamAdded -= InvokeTeamAdded;
        GameManager.Instance.teamDeleted -= InvokeTeamDeleted;
        GameManager.Instance.exerciseAnswered -= InvokeExerciseAnswered;
        GameManager.Instance.barFilled -= InvokeBarFilled;
        GameManager.Instance.timeOut -= InvokeTimeOut;
      }
    }

    void InvokeLessonChanged(string title)
    {
      LessonChanged(title);
    }

    void InvokePlayerAdded(PlayerController player)
    {
      PlayerAdded(player);
    }

    void InvokePlayerDeleted(PlayerController player)
    {
      PlayerDeleted(player);
    }

    void InvokeStateChanged(GameState state)
    {
      // The state is stored before any hook runs, so overrides that call GetGameState already see
      // the new state.
      currentGameState = state;
      StateChanged(state);
      switch (state)
      {
        // None updates the stored state and calls StateChanged, but it has no dedicated hook.
        case GameState.None:
          break;
        case GameState.Loading:
          Loading();
          break;
        case GameState.Lobby:
          Lobby();
          break;
        case GameState.Start:
          StartGame();
          break;
        case GameState.Pause:
          Pause();
          break;
        case GameState.Continue:
          Continue();
          break;
        case GameState.GameOver:
          GameOver();
          break;
        case GameState.Win:
          Victory();
          break;
        case GameState.Lose:
          Defeat();
          break;
        case GameState.Tie:
          Tie();
          break;
        case GameState.Countdown:
          Countdown();
          break;
        case GameState.Intro:
          Intro();
          break;
        case GameState.Loot:
          Loot();
          break;
      }
    }

    void InvokeTeamAdded(Team team)
    {
      TeamAdded(team);
    }

    void InvokeTeamDeleted(Team team)
    {
      TeamDeleted(team);
    }

    void InvokeExerciseAnswered(AnswerSlighter answer, PlayerController player)
    {
      ExerciseAnswered(answer, player);
    }

    void InvokeBarFilled(string team)
    {
      BarFilled(team);
    }

    void InvokeTimeOut()
    {
      TimeOut();
    }

    protected virtual void LessonChanged(string title)
    {

    }

    protected virtual void PlayerAdded(PlayerController player)
    {

    }

    protected virtual void PlayerDeleted(PlayerController player)
    {

    }

    protected virtual void TeamAdded(Team team)
    {

    }

    protected virtual void TeamDeleted(Team team)
    {

    }

    protected virtual void ExerciseAnswered(AnswerSlighter answer, PlayerController player)
    {

    }

    protected virtual void StateChanged(GameState state)
    {

    }

    public GameState GetGameState()
    {
      return currentGameState;
    }

    protected virtual void Loading()
    {

    }

    protected virtual void Lobby()
    {

    }

    protected virtual void StartGame()
    {

    }

    protected virtual void Pause()
    {

    }

    protected virtual void Continue()
    {

    }

    protected virtual void GameOver()
    {

    }

    protected virtual void Victory()
    {

    }

    protected virtual void Tie()
    {

    }

    protected virtual void Defeat()
    {

    }

    protected virtual void Countdown()
    {

    }

    protected virtual void Intro()
    {

    }

    protected virtual void Loot()
    {

    }

    /// <summary>
    /// Runs the full state path, storing the state and calling both hooks, just as if the manager
    /// had raised the event.
    /// </summary>
    public void SimulateChangeState(GameState state)
    {
      InvokeStateChanged(state);
    }

    public void SimulateExerciseAnswered(AnswerSlighter answer)
    {
      // The player argument is always null on this path, so ExerciseAnswered overrides must cope
      // with a missing player.
      InvokeExerciseAnswered(answer, null);
    }


    protected virtual void BarFilled(string team)
    {

    }

    protected virtual void TimeOut()
    {

    }
  }
}
