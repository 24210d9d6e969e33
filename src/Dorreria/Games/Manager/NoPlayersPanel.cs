/*
 * Shows a blocking no-players message when play is going on and nobody is connected. The last
 * GameState is stored on each state change, and a check also runs each time a player is deleted.
 * In Lobby, Intro, Countdown and GameOver the message is always hidden. In other states it is
 * shown only when no players remain. Showing it sets Time.timeScale to 0, which freezes scaled
 * time, and hiding it sets the scale back to 1.
 */
using UnityEngine;
using UnityEngine.UI;
using Dorreria.Games.Base;
using Framework.UI;

namespace Dorreria.Games.Manager
{
  /// <summary>
  /// Esta clase es: NoPlayersPanel.
  /// </summary>
  public class NoPlayersPanel : PanelGameEvents
  {
    #region Common Variables
    [SerializeField]
    [Header("NoPlayersPanel Variables")]
    private PanelBase noPlayersMessage;

    [SerializeField]
    private Image background;

    [SerializeField]
    private GameState state;
    #endregion

    #region MonoEvents
    protected override void Awake()
    {
      base.Awake();
      background.gameObject.SetActive(false);
      // The panel starts in Lobby, one of the states that never show the message.
      state = GameState.Lobby;
    }
    #endregion

    #region GameEvents Methods
    protected override void StateChanged(GameState state)
    {
      this.state = state;
      CheckForPlayers();
    }

    protected override void PlayerDeleted(PlayerController player)
    {
      CheckForPlayers();
    }
    #endregion

    #region Common Methods
    /// <summary>
    /// Checar si hay jugadores según el flujo de la aplicación.
    /// </summary>
    void CheckForPlayers()
    {
      if (state == GameState.Lobby || state == GameState.Intro || state == GameState.Countdown || state == GameState.GameOver)
      {
        HideMessage();
      }
      else
      {
        // With players still connected, nothing is changed here, so a message already showing
        // stays until a hiding state or HideMessage.
        if (!PlayersConnected())
        {
          ShowMessage();
        }
      }
    }

    bool PlayersConnected()
    {
      // With no GameManager this returns false, which counts as no players connected.
      return GameManager.Instance && GameManager.Instance.playersList.Count > 0;
    }
    #endregion

    #region UI Methods
    /// <summary>
    /// Se asigna a los botones del panel en la Escena.
    /// </summary>
    public void ShowMessage()
    {
      noPlayersMessage.Show();
      background.gameObject.SetActive(true);
      Time.timeScale = 0;
    }

    public void HideMessage()
    {
      // A paused game is moved on to Continue when the message closes, so play does not stay
      // paused behind it.
      if (GameManager.Instance && GameManager.Instance.state == GameState.Pause)
      {
        GameManager.Instance.ChangeState(GameState.Continue);
      }
      noPlayersMessage.Hide();
      background.gameObject.SetActive(false);
      Time.timeScale = 1f;
    }
    #endregion
  }
}
