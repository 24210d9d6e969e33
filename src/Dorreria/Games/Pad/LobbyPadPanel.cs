/*
 * Lobby screen on the pad. UpdateInfo points the shared avatar renderer at this panel and puts the
 * avatar in its idle pose. It fills in the user name, coins and code from PlayerData, and the
 * lesson title and color from PadManager. ShowCustomizationPanel swaps this panel for the avatar
 * customization panel.
 */
using Framework.Localization;
using Framework.Utils;
using UnityEngine;
using UnityEngine.UI;
using Dorreria.Games.Base;

namespace Dorreria.Games.Pad
{
  public class LobbyPadPanel : PadPanelEvents
  {
    [Header("Avatar")]
    [SerializeField]
    private RawImage avatarRawImage;
    [Header("UI Elements")]
    [SerializeField]
    private Text userLabel;
    [SerializeField]
    private Text themeLabel;
    [SerializeField]
    private Image portraitBackground;
    [SerializeField]
    private Text codeLabel;
    [SerializeField]
    private Text coinCountLabel;

    //Panels
    [Header("Customization")]
    [SerializeField]
    private AvatarCustomizationPanel customizationPanel;

    public override void UpdateInfo()
    {
      MonoSingleton<AvatarRenderer>.Instance.SetTargetRawImage(avatarRawImage);
      MonoSingleton<AvatarRenderer>.Instance.ResetCamera();
      MonoSingleton<AvatarRenderer>.Instance.Avatar.Idle();
      // The localized title is a format string whose first placeholder receives the user name.
      userLabel.text = string.Format(Localization.GetLocalizedString("TITLE","STUDENT_LOBBY"), MonoSingleton<PlayerData>.Instance.data.user_name);
      coinCountLabel.text = MonoSingleton<PlayerData>.Instance.data.coins.ToString();

      if (MonoSingleton<PlayerData>.Instance)
      {
        codeLabel.text = MonoSingleton<PlayerData>.Instance.data.code;
      }

      if (PadManager.Instance)
      {
        LessonChanged(PadManager.Instance.title);
        ColorChanged(PadManager.Instance.color);
      }
    }

    protected override void ColorChanged(Color color)
    {
      portraitBackground.color = color;
    }

    /// <summary>
    /// Called by UpdateInfo with PadManager's title, and through the base class when the manager
    /// raises a lesson change.
    /// </summary>
    protected override void LessonChanged(string title)
    {
      themeLabel.text = title;
    }

    public void ShowCustomizationPanel()
    {
      Hide(0);
      customizationPanel.Show(0);
    }
  }
}
