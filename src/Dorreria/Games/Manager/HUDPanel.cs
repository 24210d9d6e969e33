/*
 * Turns the timer and team-progress widgets on or off from the flags in GameManager's info, and
 * always shows the answers widget.
 */
using Dorreria.Games.Base;
using UnityEngine;

namespace Dorreria.Games.Manager
{
  /// <summary>
  /// Panel: contenedor de la información del juego principal.
  /// </summary>
  public class HUDPanel : PanelGameEvents
  {
    #region UI Methods
    [Header("Widgets Panel")]
    [SerializeField]
    private GameObject timer;
    [SerializeField]
    private GameObject teamProgress;
    [SerializeField]
    private GameObject answers;
    #endregion

    #region MonoEvents
    void Start()
    {
      // This reads GameManager once, in Start, so later changes to the flags do not show here.
      timer.SetActive(GameManager.Instance.info.useTimer);
      teamProgress.SetActive(GameManager.Instance.info.useProgress);
      answers.SetActive(true);
    }
    #endregion
  }
}
