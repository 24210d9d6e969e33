using UnityEngine;
using UnityEngine.UI;
using Dorreria.Games.Base;
using Framework.UI;

namespace Dorreria.Games.Manager
{
  /// <summary>
  /// Panel: Cuanto se llama la pausa se despliega la ventana de la pausa.
  /// </summary>
  public class PausePanel : PanelGameEvents
  {
    #region UI Methods
    [SerializeField]
    private PanelBase window;
    #endregion

    #region MonoEvents
    /// <summary>
    /// Shows the window whenever the panel is enabled, whatever the current state.
    /// </summary>
    protected override void OnEnable()
    {
      base.OnEnable();
      window.Show();
    }
    #endregion

    #region GameEvents
    /// <summary>
    /// Any state other than Pause hides the window, including Continue.
    /// </summary>
    protected override void StateChanged(GameState state)
    {
      // Checa el estado en el que debe estar el GameManager.
      if (state == GameState.Pause)
      {
        window.Show();
      }
      else
      {
        window.Hide();
      }
    }
    #endregion
  }
}
