using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using Dorreria.Games.Base;

namespace Dorreria.Games.Manager
{
  /// <summary>
  /// Registra los datos de los jugadores durante la lección.
  /// </summary>
  public class DataCollector : MonoGameEvents
  {
    #region Common Variables
    [HideInInspector]
    public SessionReport report;
    #endregion

    #region MonoEvents
    /// <summary>
    /// A GameManager must exist before Awake, since the report is built from its info and lesson.
    /// </summary>
    void Awake()
    {
      report = new SessionReport(GameManager.Instance.info, GameManager.Instance.lesson);
    }
    #endregion

    #region GameEvents Methods
    /// <summary>
    /// Empieza a capturar los datos de los usuarios.
    /// </summary>
    protected override void StartGame()
    {
      Init();
      foreach (PlayerController p in GameManager.Instance.playersList)
      {
        report.AddStudent(p);
      }
    }

    /// <summary>
    /// Cuando responde, captura los datos de su respuesta.
    /// </summary>
    protected override void ExerciseAnswered(AnswerSlighter answer, PlayerController player)
    {
      report.AddExercise(answer, player);
    }

    protected override void GameOver()
    {
      SendData();
    }
    #endregion

    #region Local Methods
    /// <summary>
    /// Reset
    /// </summary>
    void Init()
    {
      report.Reset(GameManager.Instance.info, GameManager.Instance.lesson);
    }
    #endregion

    #region Public Methods
    /// <summary>
    /// Checa quién es la mejor jugadora.
    /// </summary>
    /// <returns></returns>
    public PlayerReport GetMVP()
    {
      return GetSortedPlayer(0);
    }
    /// <summary>
    /// Sorts a fresh copy of the list on each call, so looping over N indexes sorts N times.
    /// </summary>
    public PlayerReport GetSortedPlayer(int index)
    {
      List<PlayerReport> unsortedPlayers = report.GetPlayersInfo();
      if (unsortedPlayers == null)
        return null;

      // Ordena a los jugadores de acuerdo al numero de respuestas correctas.
      unsortedPlayers.Sort((PlayerReport a, PlayerReport b) => { return a.rightAnswers.CompareTo(b.rightAnswers); });
      unsortedPlayers.Reverse();

      // An index past the end returns null instead of throwing.
      if(unsortedPlayers.Count > index)
      {
        return unsortedPlayers[index];
      }
      else
      {
        return null;
      }
    }

    /// <summary>
    /// Returns exactly count entries, padded with null. For example, count 5 with 3 players gives 3
    /// reports and 2 nulls.
    /// </summary>
    public List<PlayerReport> GetPodiumPlayers(int count)
    {
      List<PlayerReport> report = new List<PlayerReport>();

      for (int i = 0; i < count; i++)
      {
        report.Add(GetSortedPlayer(i));
      }

      return report;
    }

    /// <summary>
    /// Suma loot para todos.
    /// </summary>
    /// <returns></returns>
    public int GetTotalLoot()
    {
      return report.GetTotalLoot();
    }

    /// <summary>
    /// Called on GameOver.
    /// </summary>
    public void SendData()
    {
    }
    #endregion
  }
}
