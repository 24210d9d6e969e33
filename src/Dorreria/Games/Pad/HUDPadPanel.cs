/*
 * Forms the in-game HUD on the pad. It colors the banner from PadManager and pops up a text bubble
 * that grows in, plays its sound and then shrinks away.
 */
using Framework.Localization;
using UnityEngine;
using UnityEngine.UI;
using Dorreria.Games.Base;
using Framework.Tweening;
using Framework.Utils;

namespace Dorreria.Games.Pad
{
  public class HUDPadPanel : PadPanelEvents
  {
    [SerializeField]
    [Header("HUD")]
    private RawImage avatarPortrait;
    [SerializeField]
    private Text titleLabel;
    [SerializeField]
    private Image background;
    [SerializeField]
    private Image bannerBackground;
    [SerializeField]
    private Image textBubble;
    [SerializeField]
    private Text textBubbleLabel;

    public void ShowNotification(string text, float duration = 3f)
    {
      TextBubbleScaleUpdate(0f);
      textBubbleLabel.text = text;
      textBubble.gameObject.SetActive(true);
      textBubble.GetComponent<AudioSource>().PlayDelayed(1f);

      // Coroutines on this component are stopped before the two new tweens start, and both tweens
      // are given this component as their owner.
      StopAllCoroutines();
      TweenUtils.TweenFloat(this, 0f, 1f, .125f, 1f, ETweenType.EaseOut, TextBubbleScaleUpdate);
      // This tween's fourth argument is duration + 1, which is 4 with the default, against 1 for
      // the growing tween. That matches the one-second delay on the sound.
      TweenUtils.TweenFloat(this, 1f, 0f, .125f, duration + 1f, ETweenType.EaseIn, TextBubbleScaleUpdate);
    }

    void TextBubbleScaleUpdate(float value)
    {
      textBubble.rectTransform.localScale = Vector3.one * value;
    }

    public override void UpdateInfo()
    {
      textBubble.gameObject.SetActive(false);
      if (PadManager.Instance)
      {
        LessonChanged(PadManager.Instance.title);
        ColorChanged(PadManager.Instance.color);
      }
    }

    protected override void ColorChanged(Color color)
    {
      bannerBackground.color = color;
    }

    protected override void LessonChanged(string title)
    {
    }
  }
}
