/*
 * Shows one player's name and avatar snapshot in a lobby row. SetUp stores the player, subscribes
 * UpdateInfo to the avatar's OnSnapshotUpdate and fills the row at once. OnDestroy removes that
 * handler again.
 */
using Framework.UI;
using Framework.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace Dorreria.Games.Manager
{
  /// <summary>
  /// UI
  /// </summary>
  public class PlayerItem : MonoBehaviour
  {
    #region UI Methods
    [SerializeField]
    private Text nameLabel;
    [SerializeField]
    private RawImage userPicture;
    #endregion

    #region Methods
    private PlayerController player;
    #endregion

    #region MonoEvents
    void OnDestroy()
    {
      // Unsubscribing stops the avatar from calling UpdateInfo on a destroyed item.
      player.GetAvatar().OnSnapshotUpdate -= UpdateInfo;
    }
    #endregion

    #region Public Methods
    public void SetUp(PlayerController player)
    {
      this.player = player;
      player.GetAvatar().OnSnapshotUpdate += UpdateInfo;
      // The first fill runs at once, without waiting for the next snapshot event.
      UpdateInfo();
    }
    #endregion

    #region Local Methods
    private void UpdateInfo()
    {
      nameLabel.text = player.data.user_name;
      userPicture.texture = player.GetAvatar().Snapshot;
    }
    #endregion
  }
}
