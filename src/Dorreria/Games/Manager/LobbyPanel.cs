using UnityEngine;
using UnityEngine.UI;
using Dorreria.Games.Base;
using Framework.Utils;
using Framework.UI;
using Framework.Localization;

namespace Dorreria.Games.Manager
{
  /// <summary>
  /// Panel: Este se despliega antes de que comience el juego.
  /// </summary>
  public class LobbyPanel : PanelGameEvents
  {
    #region Common Methods
    [Header("Lobby Variables")]
    [SerializeField]
    private Text lessonLabel;
    [SerializeField]
    private Text userLabel;
    [SerializeField]
    private Text codeLabel;
    [SerializeField]
    private Button startButton;
    #endregion

    [SerializeField]
    private Text lessonScoreLabel;
    #region UI Methods
    [Header("Pooling Variables")]
    [SerializeField]
    private Text userCounterBlue;
    [SerializeField]
    private Text userCounterRed;
    [SerializeField]
    private Transform containerBlue;
    [SerializeField]
    private Transform containerRed;
    [SerializeField]
    private GameObject teamItemPrefab;
    #endregion

    private bool editTeams;

    /// <summary>
    /// Se manda a llamar cada segundo en staticposition.
    /// </summary>
    public override void UpdateInfo()
    {
      UpdateTeams();

      // Datos de la lección.
      if(GameManager.Instance)
      {
        lessonLabel.text = GameManager.Instance.title;
      }

      // Datos del maestro.
      if(PlayerData.Instance)
      {
        userLabel.text = PlayerData.Instance.data.groupName;
        codeLabel.supportRichText = true;
        // Wraps the localized label at size 40, and the code goes on its own line in yellow at
        // size 60. Rich text must be on for these tags to render.
        codeLabel.text = "<size=40>" + string.Format(Localization.GetLocalizedString("CODE_LABEL", "TEACHER_LOBBY"), "\n<color=#f7c01b><size=60>" + PlayerData.Instance.data.code + "</size></color>") + "</size>";
      }
    }

    #region GameEvents Methods
    /// <summary>
    /// Every lobby, player and team event redraws the whole team list.
    /// </summary>
    protected override void Lobby()
    {
      UpdateTeams();
    }

    protected override void PlayerAdded(PlayerController player)
    {
      UpdateTeams();
    }

    protected override void PlayerDeleted(PlayerController player)
    {
      UpdateTeams();
    }

    protected override void TeamAdded(Team team)
    {
      UpdateTeams();
    }

    protected override void TeamDeleted(Team team)
    {
      UpdateTeams();
    }
    #endregion

    private bool audioToogle = true;

    /// <summary>
    /// Flips the global listener volume between 1 and 0, so it mutes every sound, not just the
    /// lobby.
    /// </summary>
    public void MuteAudio()
    {
      audioToogle = !audioToogle;
      
      if(audioToogle)
      {
        AudioListener.volume = 1.0f;
      }
      else
      {
        AudioListener.volume = 0.0f;
      }
    }
    #region Local methods
    /// <summary>
    /// Revisa la lista de equipos y los genera con sus items.
    /// Luego, se pobla también el item de equipo con sus jugadores.
    /// </summary>
    private void UpdateTeams()
    {
      Transform parent;
      // Si la lista fue llena, entonces limpiala y construyela de nuevo.
      containerRed.DestroyChildren();
      containerBlue.DestroyChildren();
      // The item of a team with another alias sits on this panel (below), so it goes too.
      foreach (TeamItem stray in GetComponentsInChildren<TeamItem>(true))
        DestroyImmediate(stray.gameObject);
      // A deleted team's counter shows no players.
      userCounterRed.text = "0";
      userCounterBlue.text = "0";
      GameManager manager = GameManager.Instance;
      // RandomizeTeams runs before every redraw, so team membership may change each time the lobby
      // refreshes.
      manager.RandomizeTeams();
      foreach (Team team in manager.teamsList)
      {
        // Only the aliases "Rojo" and "Azul" have a container. Any other team is parented to this
        // panel and logs a warning.
        if (team.alias == "Rojo") parent = containerRed;
        else if (team.alias == "Azul") parent = containerBlue;
        else
        {
          Debug.LogWarning("Team not found. Update code!");
          parent = transform;
        }

        TeamItem item = Instantiate(teamItemPrefab).GetComponent<TeamItem>();
        item.transform.SetParent(parent, false);
        item.SpawnPlayers(team.playersList);
        item.SetUp(team);

        if (team.alias == "Rojo")
        {
          // Counters update only for the two known aliases; a team that is missing from the list
          // keeps the zero set above.
          userCounterRed.text = team.playersList.Count.ToString();
        }
        else if (team.alias == "Azul")
        {
          userCounterBlue.text = team.playersList.Count.ToString();
        }
      }

      // The game can start only with at least one connected player in total, on any team.
      startButton.interactable = manager.playersList.Count > 0;
    }
    #endregion
  }
}
