using System.Collections.Generic;
using UnityEngine;
using Dorreria;

/// <summary>
/// Guarda los datos de un equipo, y gestiona la lista de jugadores.
/// </summary>
public class Team
{
    private string _alias;
    private Color _color;
    private List<PlayerController> _playersList;
    private GameInfo info;
    private bool full;

    /// <summary>
    /// Nombre opcional del equipo.
    /// </summary>
    public string alias { get { return _alias; } }

    /// <summary>
    /// Color que lo identifica.
    /// </summary>
    public Color color { get { return _color; } }

    /// <summary>
    /// Lista de los jugadores que pertenecen a este equipo.
    /// </summary>
    public List<PlayerController> playersList { get { return _playersList; } }

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="alias"></param>
    /// <param name="color"></param>
    public Team(string alias, Color color)
    {
        _alias = alias;
        _color = color;
        _playersList = new List<PlayerController>();
        if (GameManager.Instance)
            info = GameManager.Instance.info;
    }

    /// <summary>
    /// Agrega un jugador a la lista.
    /// </summary>
    /// <param name="player"></param>
    public void AddPlayer(PlayerController player)
    {
        // The player's color and team are set only when the player is actually added.
        if (!playersList.Contains(player) && !full)
        {
            player.color = color;
            player.team = alias;
            playersList.Add(player);
            // full is only set after an add, and a full team ignores further adds; info must
            // already be set, or this line throws.
            full = playersList.Count >= info.maximumPlayers;
        }
    }

    /// <summary>
    /// Remueve un jugador de la lista.
    /// </summary>
    /// <param name="player"></param>
    public void RemovePlayer(PlayerController player)
    {
        if (playersList.Contains(player))
        {
            playersList.Remove(player);
            // Recomputed after a removal so a full team can accept a player again.
            full = playersList.Count >= info.maximumPlayers;
        }
    }

    /// <summary>
    /// Remueve a todos los jugadores
    /// </summary>
    public void RemoveAllPlayers()
    {
        playersList.Clear();
        full = false;
    }

    /// <summary>
    /// Verifica si la cantidad de jugadores de este equipo es máxima.
    /// </summary>
    /// <returns></returns>
    public bool IsFull()
    {
        return full;
    }
}
