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
  }
}
