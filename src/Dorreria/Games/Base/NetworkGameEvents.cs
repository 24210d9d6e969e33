namespace Dorreria.Games.Base
{
  /// <summary>
  /// Base for networked objects that react to GameManager's state. It subscribes once when first
  /// enabled and unsubscribes when destroyed, so it keeps listening while disabled.
  /// </summary>
  public class NetworkGameEvents
    : OptimizedNetworkBehaviour
  {
    bool subscribed;

    void OnEnable()
    {
      if (!subscribed && GameManager.Instance)
      {
        GameManager.Instance.stateChanged += StateChanged;
        subscribed = true;
      }
    }

    protected virtual void OnDestroy()
    {
      if (subscribed && GameManager.Instance)
        GameManager.Instance.stateChanged -= StateChanged;
      subscribed = false;
    }

    protected virtual void StateChanged(GameState state)
    {

    }
  }
}
