/*
 * Holds one game's settings as a Unity asset: its descriptive text and art, its music, the scene
 * to load, whether the timer and team-progress widgets are shown, the prefabs used to spawn
 * players, and the player and team limits. It has no logic, and other code reads these public
 * fields directly.
 */
using Framework.Audio;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Stores all configuration of the videogame.
/// </summary>
public class GameInfo : ScriptableObject
{
    [Header("Game Info")]
    public string gameName = "";
    public string synopsis = "";
    public string roules = "";

    public Sprite logo = null;
    public InteractiveMusic music = null;
    public Sprite splashScreen = null;
    public Sprite GameImage;

    public string scene = "";

    [Header("Timer Widget")]
    public bool useTimer;
    public float duration;

    [Header("Team Progress Widget")]
    public bool useProgress;
    public Sprite teamIconBW;
    public Sprite teamIconMask;
    public Sprite enemyIcon;

    [Header("Spawning Info")]
    public GameObject playerPrefab = null;
    public List<GameObject> spawnPrefabs = new List<GameObject>();
    public PlayerSpawnMethod spawnMethod = PlayerSpawnMethod.RoundRobin;

    /// <summary>
    /// Range only bounds the inspector slider; values set from code are not clamped.
    /// </summary>
    [Header("Teams Info")]
    [Range(1, 20)]
    public int maximumPlayers = 1;

    [Range(1, 5)]
    public int minimumTeams = 1;

    [Range(1, 5)]
    public int maximumTeams = 1;

    public List<TeamInfo> teamsInfo;

    /// <summary>
    /// Serializable, so each team's name and color can be edited as an entry of the inspector list.
    /// </summary>
    [System.Serializable]
    public struct TeamInfo
    {
        public string name;
        public Color color;
    }
}
