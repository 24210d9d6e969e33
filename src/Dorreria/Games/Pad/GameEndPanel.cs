/*
 * Shows the end of a game on the pad. SetResult activates the title, background and banner that
 * match the result and plays the matching avatar animation. UpdateInfo binds the avatar renderer,
 * shows the inner panel and fills in the loot price and the lesson color.
 */
using Framework.Localization;
using Framework.UI;
using Framework.Utils;
using UnityEngine;
using UnityEngine.UI;
using Dorreria.Games.Base;

namespace Dorreria.Games.Pad
{
  public class GameEndPanel : PadPanelEvents
  {
    /// <summary>
    /// Indexed by the EResult value: Victory plays Win, Tie plays Idle and Defeat plays Fail.
    /// </summary>
    static string[] animationNames = new string[]
    {
      "Win", "Idle", "Fail"
    };


    [SerializeField]
    [Header("Avatar")]
    private RawImage avatarRawImage;

    [Header("Modals")]
    [SerializeField]
    private PanelBase panel;

    [SerializeField]
    [Header("UI Elements")]
    private Text gemCountLabel;

    [SerializeField]
    private Image[] titles;
    [SerializeField]
    private Image[] backgrounds;
    [SerializeField]
    private Image[] banners;

    public enum EResult
    {
      Victory = 0, Tie = 1, Defeat = 2
    }

    public void SetResult(EResult result)
    {
      // The loop runs over titles.Length, so backgrounds and banners need at least as many
      // entries; element i stays active only for result i.
      for (int i = 0; i < titles.Length; i++)
      {
        titles[i].gameObject.SetActive(result == (EResult)i);
        backgrounds[i].gameObject.SetActive(result == (EResult)i);
        banners[i].gameObject.SetActive(result == (EResult)i);
      }

      MonoSingleton<AvatarRenderer>.Instance.Avatar.PlayAnimation(animationNames[(int)result]);
    }

    public override void UpdateInfo()
    {
      MonoSingleton<AvatarRenderer>.Instance.SetTargetRawImage(avatarRawImage);
      MonoSingleton<AvatarRenderer>.Instance.ResetCamera();
      panel.Show();

      if (PadManager.Instance)
      {
        gemCountLabel.text = PadManager.Instance.lootPrice.ToString();
        ColorChanged(PadManager.Instance.color);
      }
    }

    protected override void ColorChanged(Color color)
    {
      foreach (Image banner in banners)
      {
        banner.color = color;
      }
    }
  }
}
