/*
 * Ties a panel's GameManager subscriptions to its enabled state, so a hidden panel hears no game
 * events, and sends each event to an empty virtual hook that a subclass overrides. State changes
 * pass through a private relay that also raises Lobby for the lobby state. A subclass that
 * overrides OnEnable or OnDisable must call the base method, so that subscribing and unsubscribing
 * stay in pairs.
 */
using Framework.UI;

namespace Dorreria.Games.Base
{
  /// <summary>
  /// Base for panels that react to GameManager events, as MonoGameEvents does for other objects;
  /// subclasses override the empty hooks they need.
  /// </summary>
  public class PanelGameEvents
    : PanelBase
  {
    protected virtual void OnEnable()
    {
      // If GameManager.Instance tests false here, nothing is subscribed until the panel is next
      // enabled.
      if (GameManager.Instance)
      {
        GameManager.Instance.lessonChanged += LessonChanged;
        GameManager.Instance.playerAdded += PlayerAdded;
        GameManager.Instance.playerDeleted += PlayerDeleted;
        GameManager.Instance.stateChanged += InvokeStateChanged;
        GameManager.Instance.teamAdded += TeamAdded;
        GameManager.Instance.teamDeleted += TeamDeleted;
      }
    }

    protected virtual void OnDisable()
    {
      if (GameManager.Instance)
      {
        GameManager.Instance.lessonChanged -= LessonChanged;
        GameManager.Instance.playerAdded -= PlayerAdded;
        GameManager.Instance.playerDeleted -= PlayerDeleted;
        GameManager.Instance.stateChanged -= InvokeStateChanged;
        GameManager.Instance.teamAdded -= TeamAdded;
        GameManager.Instance.teamDeleted -= TeamDeleted;
      }
    }

    /// <summary>
    /// StateChanged runs before Lobby, so a subclass that uses both sees the general hook first.
    /// </summary>
    void InvokeStateChanged(GameState state)
    {
      StateChanged(state);
      if (state == GameState.Lobby)
        Lobby();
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

    protected virtual void StateChanged(GameState state)
    {

    }

    protected virtual void Lobby()
    {

    }
  }
}
