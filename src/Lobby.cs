/*
 * Drives the lobby cameras. SwitchCamera gives priority 1 to one Cinemachine camera and 0 to the
 * rest, so that camera becomes live. PlayerShowOff starts a repeating cycle that frames a player
 * with camera 1 for ten seconds and camera 3 for five. It then returns to camera 0 for five
 * seconds and picks another random player. GetNextPath hands out the MegaShape paths in an order
 * drawn from a UniqueRandomSequence.
 */
using System.Collections;
using System.Collections.Generic;
using Cinemachine;
using Framework.Utils;
using UnityEngine;
using Dorreria;

public class Lobby : MonoBehaviour 
{
    public CinemachineVirtualCamera[]   cameras;
    [SerializeField] private MegaShape[]                paths;

    /// <summary>
    /// Because the field is static, the sequence outlives any single Lobby and is created only
    /// once, sized by the first instance's paths array.
    /// </summary>
    private static UniqueRandomSequence pathIndex;

    /// <summary>
    /// Starting at float.MinValue makes Time.time minus this value enormous, so the first
    /// PlayerShowOff call always passes the duration check.
    /// </summary>
    private float  playerShowOffStartTime = float.MinValue;
    private const float SHOT_DURATION = 5f;

    private PlayerController currentPlayer = null;

    private static Lobby instance;
    public static Lobby Instance => instance;

    void Awake()
    {
        instance = this;
        if (pathIndex == null)
        {
            pathIndex = new UniqueRandomSequence(paths.Length, false);
        }
    }

    void Start()
    {
        Reset();
    }

    private void Reset()
    {
        SwitchCamera(0, null, null);
    }

    public MegaShape GetNextPath()
    {
        return paths[pathIndex.NextValue];
    }

    public void SwitchCamera(int index, Transform lookAtTarget, Transform followTarget)
    {
        cameras[index].LookAt = lookAtTarget;
        cameras[index].Follow = followTarget;
        for (int i=0; i<cameras.Length; i++)
        {
            cameras[i].Priority = (i==index) ? 1 : 0;
        }
    }

    public void PlayerShowOff(PlayerController player)
    {
        // Calls within five seconds of the current cycle's start are ignored. The cycle's own call
        // after twenty seconds always passes.
        if (Time.time - playerShowOffStartTime > SHOT_DURATION)
        {
            currentPlayer = player;
            StopAllCoroutines();
            StartCoroutine(PlayerShowOffCoroutine(player));
        }
    }

    private IEnumerator PlayerShowOffCoroutine(PlayerController player)
    {
        playerShowOffStartTime = Time.time;
        // The loop never ends on its own; only StopAllCoroutines in a later PlayerShowOff call
        // replaces it.
        while(true)
        {
            if (player!=null)
            {
                SwitchCamera(1, player.CachedTransform, player.CachedTransform);
            }
            yield return new WaitForSeconds(10f);
            if (player!=null)
            {
                SwitchCamera(3, player.CachedTransform, player.CachedTransform);
            }
            yield return new WaitForSeconds(5f);
            if (player!=null)
            {
                SwitchCamera(0, null, null);
            }
            yield return new WaitForSeconds(5f);
            ShowOffNextRandomPlayer();
        }
    }

    private void ShowOffNextRandomPlayer()
    {
        List<PlayerController> players = new List<PlayerController>(FindObjectsOfType<PlayerController>());
        // The shown player is removed only when someone else exists, so a lone player is picked
        // again.
        if (players.Count>1)
        {
            players.Remove(currentPlayer);
        }
        if (players.Count>0)
        {
            PlayerShowOff(players[Random.Range(0, players.Count)]);
        }
    }
}
