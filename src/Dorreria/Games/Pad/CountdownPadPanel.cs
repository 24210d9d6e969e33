/*
 * Plays a timed countdown on the pad. It shows a background, then three number panels for one
 * second each from the last to the first, then the go panel for one second. UpdateInfo starts the
 * sequence and applies the lesson title and color, and beginning to hide stops the sequence and
 * hides every sub-panel.
 */
using Framework.Tweening;
using Framework.UI;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Dorreria.Games.Base;

namespace Dorreria.Games.Pad
{
  public class CountdownPadPanel : PadPanelEvents
  {
    [SerializeField]
    [Header("Countdown Variables")]
    private PanelBase background;

    [SerializeField]
    private PanelBase letsGo;

    [SerializeField]
    private PanelBase[] numbers;

    [SerializeField]
    private Image banner;

    [SerializeField]
    private Text lessonTitle;

    private void Awake()
    {
      base.Awake();
      this.onBeginHide += this.BeginHide;
    }

    private void OnDestroy()
    {
      this.onBeginHide -= this.BeginHide;
    }

    private void BeginHide()
    {
      // The coroutine is stopped first so that it cannot show a panel after the panels have been
      // hidden.
      StopAllCoroutines();
      HideSubPanels();
    }

    IEnumerator StartCount()
    {
      letsGo.Hide();
      letsGo.transform.localScale = Vector3.zero;
      HideSubPanels();
      background.Show();

      yield return new WaitForSeconds(1f);


      for (int count = 3; count > 0; count--)
      {
        // numbers must hold at least three panels: count values 3, 2 and 1 show numbers[2],
        // numbers[1] and numbers[0].
        numbers[count - 1].Show();

        yield return new WaitForSeconds(1f);

        numbers[count - 1].Hide();
      }

      letsGo.Show();

      yield return new WaitForSeconds(1f);

      letsGo.Hide();

    }

    private void HideSubPanels(float t = 0f)
    {
      background.Hide(t);

      foreach (var item in numbers)
      {
        item.Hide(t);
      }

      letsGo.Hide(t);
    }

    public override void UpdateInfo()
    {
      // The coroutine is started by name, so the same string can be used to refer to it later.
      StartCoroutine("StartCount");
      
      if (PadManager.Instance != null && lessonTitle != null)
      {
        lessonTitle.text = PadManager.Instance.title;
        ColorChanged(PadManager.Instance.color);
      }

      letsGo.CachedRectTransform.localScale = Vector3.zero;
    }

    protected override void ColorChanged(Color color)
    {
      if (banner != null)
      {
        banner.color = color;
      }
    }
  }
}
