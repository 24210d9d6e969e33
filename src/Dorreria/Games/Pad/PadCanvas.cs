/*
 * Switches the pad's visible panel as the game state changes, using the state hooks inherited from
 * MonoGameEvents. Each switch goes through ShowPanel, which hides the listed panels and the HUD
 * canvas group and then shows one panel. The in-play states then make the HUD visible again and
 * show or hide the pause panel on top of it. GameOver chooses victory, tie or defeat from the
 * manager's winner and the local player's team.
 */
using Framework.UI;
using UnityEngine;
using UnityEngine.UI;
using Dorreria.Games.Base;

namespace Dorreria.Games.Pad
{
  public class PadCanvas : MonoGameEvents
  {
    [SerializeField]
    private UIFade fadePanel;

    [SerializeField]
    private PanelBase lobbyPanel;
    [SerializeField]
    private PanelBase customizationPanel;
    [SerializeField]
    private PanelBase introPanel;
    [SerializeField]
    private PanelBase countdownPanel;
    [SerializeField]
    private PanelBase hudPanel;
    [SerializeField]
    private PanelBase pausePanel;
    [SerializeField]
    private GameEndPanel gameEndPanel;
    [SerializeField]
    private PanelBase lootPanel;
    [SerializeField]
    private PanelBase genericBottleNeckPanel;
    [SerializeField]
    private FeedbackPanel feedBackPanel;
    [SerializeField]
    private PanelBase freezePanel;
    [SerializeField]
    private PanelBase simulationPanel;

    [SerializeField]
    private CanvasGroup hud;

    /// <summary>
    /// Holds the panel last shown through ShowPanel. HidePanels leaves it unchanged, so after a
    /// direct HidePanels call, showing that same panel again is skipped.
    /// </summary>
    private PanelBase current;

    void Start()
    {
      if (fadePanel.gameObject.activeInHierarchy)
      {
        fadePanel.ShowNotification(fadePanel);
      }
      HidePanels();
    }

    protected override void Loading()
    {
      ShowPanel(genericBottleNeckPanel);
    }

    protected override void Lobby()
    {
      ShowPanel(lobbyPanel);
    }

    protected override void Intro()
    {
      ShowPanel(introPanel);
    }

    protected override void Countdown()
    {
      ShowPanel(countdownPanel);
    }

    protected override void StartGame()
    {
      ShowPanel(hudPanel);
      pausePanel.Hide(0);

      // This is needed every time, because ShowPanel hides the HUD group when it switches panels
      // and does nothing when the HUD panel is already current.
      hud.alpha = 1;
      hud.interactable = true;

      if (PadManager.Instance && PadManager.Instance.isSimulation)
      {
        PadManager.Instance.GameStarted();
      }
    }

    protected override void Pause()
    {
      ShowPanel(hudPanel);
      // The pause panel is shown on top of the HUD without going through ShowPanel, so current
      // stays the HUD panel.
      pausePanel.Show(.1f);
      PadManager.Instance.OnShowPausePanel();

      hud.alpha = 1;
      hud.interactable = true;
    }

    protected override void Continue()
    {
      ShowPanel(hudPanel);
      pausePanel.Hide(0);
      PadManager.Instance.OnHidePausePanel();

      hud.alpha = 1;
      hud.interactable = true;
    }

    protected override void GameOver()
    {
      if (GameManager.Instance)
      {
        var team = GameManager.Instance.winner;

        // No winner counts as a tie. Otherwise the result is a victory only when the winning alias
        // equals the local player's team.
        if (team == null)
        {
          Tie();
          return;
        }


        if (team.alias == GameManager.Instance.localPlayer.team)
        {
          Victory();
          return;
        }

        Defeat();
      } 
    }

    protected override void Victory()
    {
      gameEndPanel.SetResult(GameEndPanel.EResult.Victory);
      // SetResult runs before ShowPanel, so the result is updated even when the end panel is
      // already current and ShowPanel does nothing.
      ShowPanel(gameEndPanel);
    }

    protected override void Tie()
    {
      gameEndPanel.SetResult(GameEndPanel.EResult.Tie);
      ShowPanel(gameEndPanel);
    }

    protected override void Defeat()
    {
      gameEndPanel.SetResult(GameEndPanel.EResult.Defeat);
      ShowPanel(gameEndPanel);
    }

    protected override void Loot()
    {
      ShowPanel(lootPanel);
    }

    private void EnablePanel(PanelBase panel)
    {
      if (!panel.gameObject.activeSelf)
      {
        panel.gameObject.SetActive(true);
      }
    }

    public void HidePanels()
    {
      lobbyPanel.Hide(0);
      customizationPanel.Hide(0);
      introPanel.Hide(0);
      countdownPanel.Hide(0);
      hudPanel.Hide(0);
      pausePanel.Hide(0);
      gameEndPanel.Hide(0);
      lootPanel.Hide(0);
      genericBottleNeckPanel.Hide(0);
      
      hud.alpha = 0;
      hud.interactable = false;

      if (PadManager.Instance != null)
      {
        PadManager.Instance.freezePanel.Hide(0);
      }
    }

    public void ShowPanel(PanelBase panel)
    {
      if (current != panel)
      {
        HidePanels();
        panel.Show(0);
        current = panel;
      }
    }
  }
}
