/*
 * Puts the top five players on the podium and tags each with a label. UpdateInfo turns on the
 * PodiumManager, moves the race stage to Podium and fills each of the five slots from the
 * collector's ranking. Slots with no player are disabled, and the first-ranked player gets
 * RewardMVP. HidePodium, hooked to onEndHide in Awake, sets the race stage back, hides the podium,
 * shows the shared avatar again and removes the labels.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Dorreria.Games.Base;
using Framework.UI;
using Framework.Utils;
using Framework.Avatar;
using Framework.Delegates;

namespace Dorreria.Games.Manager
{
  /// <summary>
  /// Panel: Muestra los avatares MVP en el Podio.
  /// </summary>
  public class PodiumPanel : PanelGameEvents
  {
    #region Common Methods
    [SerializeField]
    private RawImage avatarRawImage;
    [SerializeField]
    private DataCollector collector;
    private TrackerLabel[] trackerLabels;

    private List<PlayerReport> mvp;
    #endregion

    #region MonoEvents
    protected override void Awake()
    {
      onEndHide += HidePodium;
      base.Awake();
    }
    #endregion



    /// <summary>
    /// Se manda a llamar cada segundo en staticposition.
    /// </summary>
    public override void UpdateInfo()
    {
      PodiumManager.Instance.gameObject.SetActive(true);
      PodiumManager.Instance.SetTargetRawImage(avatarRawImage);

      if (RaceStageManager.Instance)
      {
        RaceStageManager.Instance.SetStage(ERaceStages.Podium);
      }
      // The list always has 5 entries; ranks past the player count are null, so with 3 players
      // slots 3 and 4 are null.
      mvp = collector.GetPodiumPlayers(5);
      for (int i = 0; i < mvp.Count; i++)
      {
        // Each slot is fetched again by rank; GetSortedPlayer sorts the report again on each call.
        mvp[i] = collector.GetSortedPlayer(i);
        if(mvp[i] != null)
        {
          PodiumManager.Instance.SetAvatarInfo(i, mvp[i].avatarInfo, mvp[i].user_name, mvp[i].loot.ToString());
          if(i == 0 && GameManager.Instance != null)
          {
            foreach (PlayerController item in GameManager.Instance.playersList)
            {
              // Report ids are strings, so the player's numeric id is turned into a string before
              // the two are compared.
              if(item.data.id.ToString() == mvp[i].id)
              {
                item.RewardMVP();
              }
            }
          }
        }
        else
        {
          PodiumManager.Instance.DisableAvatar(i);
        }
      }
      PodiumManager.Instance.Play();
      // The shared avatar is hidden while the podium shows its own avatars; HidePodium turns it
      // back on.
      Framework.Utils.MonoSingleton<AvatarRenderer>.Instance.Avatar.gameObject.SetActive(false);
      // The labels of an earlier call go before new ones replace them.
      if (trackerLabels != null)
      {
        foreach (TrackerLabel label in trackerLabels)
          LabelsPanel.RemoveLabel(label);
      }
      trackerLabels = new TrackerLabel[5];
      for (int i = 0; i < trackerLabels.Length; i++)
      {
        // Empty slots get no label, so their array entries stay null.
        if(mvp[i] != null)
        {
          trackerLabels[i] = LabelsPanel.AddLabel(mvp[i].player, MonoSingleton<PodiumManager>.Instance.GetAvatars()[i].labelPivot, mvp[i].user_name, Vector3.zero);
        }
      }
    }

    #region Local Methods
    void HidePodium()
    {
      if (RaceStageManager.Instance)
      {
        RaceStageManager.Instance.SetStage(ERaceStages.Race);
      }

      Framework.Utils.MonoSingleton<PodiumManager>.Instance.gameObject.SetActive(false);
      Framework.Utils.MonoSingleton<AvatarRenderer>.Instance.Avatar.gameObject.SetActive(true);

      // Only slots that held a player had a label added, so only those are removed.
      for (int i = 0; i < trackerLabels.Length; i++)
      {
        if(mvp[i] != null)
        {
          LabelsPanel.RemoveLabel(trackerLabels[i]);
        }
      }
    }
    #endregion
  }
}
