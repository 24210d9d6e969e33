/*
 * Switches the canvas panels as the game moves through its states. Start shows the fade and the
 * no-players panel, clears the other panels and requests the Lobby state. Each state hook shows
 * one panel through Show, which first hides the listed panels and stops every running coroutine.
 * Intro and Countdown then start timed coroutines that request the next state, giving Intro, then
 * Countdown after 2 seconds, then Start after 5.2 more. GameOver shows the winner panel 5 seconds
 * later. The public Invoke methods only pass state requests to GameManager, so buttons can drive
 * the same flow.
 */
using Dorreria.Games.Base;
using Framework.UI;
using UnityEngine;

namespace Dorreria.Games.Manager
{
  /// <summary>
  /// Esta clase es: GameCanvas.
  /// </summary>
  public class GameCanvas : MonoGameEvents
  {
    /// <summary>
    /// De esta forma los Labels podrán pegarse como hijos en este canvas.
    /// </summary>
    public Transform labelsRoot;

      #region UI Methods
      /// <summary>
      /// Estos Widgets tienen que coincidir en el Canvas Padre.
      /// </summary>
      [Header("Panels")]
    [SerializeField]
    private PanelBase simulationPanel;
    [SerializeField]
    private PanelBase lobbyPanel;
    [SerializeField]
    private PanelBase instructionsPanel;
    [SerializeField]
    private PanelBase noPlayersPanel;
    [SerializeField]
    private PanelBase introPanel;
    [SerializeField]
    private PanelBase countdownPanel;
    [SerializeField]
    private PanelBase _HUDPanel;
    [SerializeField]
    private PanelBase pausePanel;
    [SerializeField]
    private PanelBase gameOverPanel;
    [SerializeField]
    private PanelBase winnerPanel;
    [SerializeField]
    private PanelBase podiumPanel;
    [SerializeField]
    private PanelBase lootPanel;
    [SerializeField]
    private PanelBase mvpPanel;
    [SerializeField]
    private PanelBase chooseThemePanel;
    [SerializeField] 
    private LessonLeaderboardPanel leaderboardPanel;
    [SerializeField]
    private UIFade fadePanel;
    #endregion

    #region MonoEvents
    void Start()
    {
      fadePanel.gameObject.SetActive(true);
      fadePanel.ShowNotification(fadePanel);
      // HidePanels never touches noPlayersPanel, so the panel shown here stays active after the
      // next line clears the others.
      noPlayersPanel.Show(0);
      HidePanels();
      // The first state request comes only after the panels are cleared, so the Lobby hook starts
      // from an empty canvas.
      GameManager.Instance.ChangeState(GameState.Lobby);
    }
    #endregion

    #region GameEvents Methods
    protected override void Lobby()
    {
      Show(lobbyPanel);
    }

    protected override void Intro()
    {
      Show(introPanel);
      // This must come after Show, because Show calls HidePanels, and HidePanels stops all
      // coroutines and would cancel this one at once.
      StartCoroutine("InvokeCountdownWithDelay");
    }

    protected override void Countdown()
    {
      Show(countdownPanel);
      // After 5.2 seconds this requests the Start state, unless another Show call cancels the
      // coroutine first.
      StartCoroutine("InvokeStartGameWithDelay");
    }

    protected override void StartGame()
    {
      Show(_HUDPanel);
    }

    protected override void Pause()
    {
      // Pause shows its panel directly instead of through Show, so the HUD stays up and no pending
      // coroutine is stopped.
      pausePanel.Show();
    }

    protected override void Continue()
    {
      pausePanel.Hide();
    }

    protected override void GameOver()
    {
        Show(gameOverPanel);
        // The game-over panel is shown first, and the winner panel replaces it after 5 seconds;
        // any Show call in between cancels this switch.
        StartCoroutine(ShowPanelWithDelay(winnerPanel,5));
    }

      #endregion

      #region Local Methods
      void EnablePanel(PanelBase panel)
    {
      if (!panel.gameObject.activeSelf)
      {
        panel.gameObject.SetActive(true);
      }
    }
    #endregion

    #region UI Methods
    /// <summary>
    /// Se asigna a los botones del panel en la Escena.
    /// </summary>
    public void HidePanels()
    {
      // Show depends on this line: every panel switch also cancels any delayed state request still
      // waiting, such as a countdown that has not reached its 5.2 seconds.
      StopAllCoroutines();
      lobbyPanel.Hide(0);
      instructionsPanel.Hide(0);
      introPanel.Hide(0);
      countdownPanel.Hide(0);
      _HUDPanel.Hide(0);
      pausePanel.Hide(0);
      gameOverPanel.Hide(0);
      winnerPanel.Hide(0);
      podiumPanel.Hide(0);
      mvpPanel.Hide(0);
      chooseThemePanel.Hide(0);
      lootPanel.Hide(0);
      leaderboardPanel.Hide();
    }

    /// <summary>
    /// When this returns, only the given panel is shown among those that HidePanels handles.
    /// </summary>
    public void Show(PanelBase panel)
    {
      HidePanels();
      panel.Show();
    }

    public void InvokeLobby()
    {
      GameManager.Instance.ChangeState(GameState.Lobby);
    }

    public void InvokeIntro()
    {
      GameManager.Instance.ChangeState(GameState.Intro);
    }

    public void InvokeCountdown()
    {
      GameManager.Instance.ChangeState(GameState.Countdown);
    }

    public void InvokeStartGame()
    {
      GameManager.Instance.ChangeState(GameState.Start);
    }

    public void InvokePause()
    {
      GameManager.Instance.ChangeState(GameState.Pause);
    }

    public void InvokeContinue()
    {
      GameManager.Instance.ChangeState(GameState.Continue);
    }

    public void InvokeRestart()
    {
      // Restart goes back to Intro, so the whole Intro, Countdown and Start chain runs again.
      GameManager.Instance.ChangeState(GameState.Intro);
    }

    public void InvokeGameOver()
    {
      GameManager.Instance.ChangeState(GameState.GameOver);
    }

    public void InvokeReturn()
    {
      GameManager.Instance.InvokeReturn(DisconnectionCause.ServerLeft);
    }
    #endregion

    #region Coroutines
    System.Collections.IEnumerator ShowPanelWithDelay(PanelBase panel, float delay)
    {
      yield return new WaitForSeconds(delay);

      // Show stops all coroutines, this one included, but it is the last step, so nothing after it
      // is lost.
      Show(panel);
    }


    System.Collections.IEnumerator InvokeRoundBeginsWithDelay()
    {
      yield return new WaitForSeconds(3);

      StartCoroutine("InvokeCountdownWithDelay");
    }

    System.Collections.IEnumerator InvokeCountdownWithDelay()
    {
      yield return new WaitForSeconds(2);

      InvokeCountdown();
    }

    System.Collections.IEnumerator InvokeStartGameWithDelay()
    {
      yield return new WaitForSeconds(5.2f);

      InvokeStartGame();
    }
    #endregion
  }
}
