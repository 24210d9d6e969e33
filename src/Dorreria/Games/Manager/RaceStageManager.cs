using UnityEngine;

namespace Dorreria.Games.Manager
{
  /// <summary>
  /// Shows one 3D stage at a time: the lobby, the race or the podium.
  /// </summary>
  public class RaceStageManager : MonoBehaviour
  {
    private static RaceStageManager instance;

    public static RaceStageManager Instance
    {
      get
      {
        if (instance == null)
          instance = FindObjectOfType<RaceStageManager>();
        return instance;
      }
    }

    [SerializeField]
    private GameObject lobbyStage;
    [SerializeField]
    private GameObject raceStage;
    [SerializeField]
    private GameObject podiumStage;

    public void SetStage(ERaceStages stage)
    {
      lobbyStage.SetActive(stage == ERaceStages.Lobby);
      raceStage.SetActive(stage == ERaceStages.Race);
      podiumStage.SetActive(stage == ERaceStages.Podium);
    }
  }
}
