using Framework.Pooling;
using Framework.UI;
using Framework.Utils;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using Dorreria.Games.Base;

namespace Dorreria.Games.Manager
{
  /// <summary>
  /// Muestra la posición del jugador en tiempo real (sin animaciones).
  /// Se maneja la cámara y se asignan los puntos de la posición del jugador.
  /// </summary>
  public class SimulationPanel : PanelGameEvents
  {
    #region Editor Variables
    [Header("Simulation")]
    [SerializeField]
    private PanelBase teacherPanel;
    [SerializeField]
    private PanelBase editButtonPanel;
    [SerializeField]
    private PoolManaged itemPrefab;
    [SerializeField]
    private Transform container;
    /// <summary>
    /// Set in the Inspector for each scene.
    /// </summary>
    [SerializeField]
    private bool automaticExperience;
    #endregion

    #region Local Methods
    private GameObject playerPrefab;
    private PrefabPool itemsPool;
    private List<BotItem> itemsList;

    private GameState currentState;
    #endregion

    #region UI Methods
    private float itemPadding;
    private float itemHeight;

    NetworkStartPosition[] startPositions;

    private bool giveRandomAnswers;
    #endregion

    #region GameEvents Methods
    /// <summary>
    /// Each player in the game gets a row, from which the teacher answers for that player.
    /// </summary>
    protected override void OnEnable()
    {
      base.OnEnable();
      if (GameManager.Instance)
        foreach (PlayerController player in GameManager.Instance.playersList)
          PlayerAdded(player);
    }

    protected override void PlayerAdded(PlayerController player)
    {
      if (itemsPool == null)
      {
        itemsPool = PoolManager.CreatePoolForPrefab(itemPrefab);
        itemsList = new List<BotItem>();
      }
      if (itemsList.Exists(x => x.player == player))
        return;
      BotItem item = itemsPool.SpawnAt(Vector3.zero, Quaternion.identity, container).GetComponent<BotItem>();
      item.SetUp(player);
      itemsList.Add(item);
    }

    protected override void PlayerDeleted(PlayerController player)
    {
      BotItem item = itemsList != null ? itemsList.Find(x => x.player == player) : null;
      if (item != null)
      {
        item.GetComponent<PoolManaged>().Despawn();
        itemsList.Remove(item);
      }
    }
    #endregion
  }
}
