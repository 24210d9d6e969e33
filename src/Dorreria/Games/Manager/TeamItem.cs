/*
 * Holds one team's row in the lobby list, with a PlayerItem for each of the team's players.
 * SpawnPlayers rebuilds the rows from a player list, and SetUp stores the team. DeleteThisTeam
 * then asks GameManager to delete the stored team.
 */
using Framework.UI;
using Framework.Utils;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Dorreria.Games.Manager
{
  // Asigna esta clase a un Objeto de tu escena para Lobby.
  // Este comportamiento pertenece a una lista que es administrada por: LobbyPanel

  public class TeamItem : MonoBehaviour
  {
    #region Common Variables
    [Header("UI Variables")]
    private float itemPadding;

    private float itemHeight;
    [Header("Pooling Variables")]
    [SerializeField]
    private Transform container;

    [SerializeField]
    private GameObject itemPrefab;

    private Team team;
    #endregion

    #region Local methods
    public void SpawnPlayers(List<PlayerController> playersList)
    {
      // The old rows are removed first, so calling this again with the same list does not double
      // the entries.
      container.DestroyChildren();
      foreach (PlayerController player in playersList)
      {
        PlayerItem item = Instantiate(itemPrefab).GetComponent<PlayerItem>();
        item.transform.SetParent(container, false);
        item.SetUp(player);
      }
    }
    #endregion

    #region Public Methods
    public void SetUp(Team team)
    {
      this.team = team;
    }
    #endregion

    #region UI Methods
    public void DeleteThisTeam()
    {
      // Before SetUp, team is null and the delete request is skipped; it is also skipped with no
      // GameManager.
      if(GameManager.Instance != null && team != null)
      {
        GameManager.Instance.DeleteTeam(team);
      }
    }
    #endregion
  }
}
