/*
 * A panel that shows its window each time it is enabled. State changes are ignored, so the window
 * stays as it is until something else hides it.
 */
using Framework.UI;
using Dorreria.Games.Base;

namespace Dorreria.Games.Manager
{
  /// <summary>
  /// Esta clase es: RoundBeginsPanel.
  /// </summary>
  public class RoundBeginsPanel : PanelGameEvents
  {
    #region Common Variables
    [UnityEngine.SerializeField]
    private PanelBase window;
    #endregion

    #region MonoEvents
    protected override void OnEnable()
    {
      base.OnEnable();
      window.Show();
    }
    #endregion

    #region GameEvents Methods
    protected override void StateChanged(GameState state)
    {
    }
    #endregion
  }
}
