/*
 * Shows the result of a single answer. The feedback value selects the background and the sound by
 * index and sets the avatar's reaction. For a right answer, the panel also shows the gems earned,
 * computed from PadManager's base points and combo. Showing or hiding this panel also shows or
 * hides an inner panel, and UpdateInfo points the shared avatar renderer at this panel's image.
 */
using Framework.UI;
using Framework.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace Dorreria.Games.Pad
{
  public class FeedbackPanel : PanelBase
  {
    [SerializeField]
    [Header("Avatar")]
    private RawImage avatarRawImage;

    [Header("UI Elements")]
    [SerializeField]
    private Image[] backgrounds;
    [SerializeField]
    private AudioClip[] sfx;
    [SerializeField]
    private Text titleLabel;
    [SerializeField]
    private Text messageLabel;
    [SerializeField]
    private Text rightAnswerLabel;
    [SerializeField]
    private Text gemCounterLabel;
    [SerializeField]
    private PanelBase panel;

    private void Awake()
    {
      base.Awake();
      onBeginHide += HidePanel; ;
      onBeginShow += ShowPanel;
    }

    public void Show(EFeedback feedback, string title, string message)
    {
      base.Show(0);

      for (int i = 0; i < backgrounds.Length; i++)
      {
        // Only the background whose index equals the enum value stays active: Positive is 0 and
        // Negative is 1.
        backgrounds[i].gameObject.SetActive(i == (int)feedback);
      }

      titleLabel.text = title;
      messageLabel.text = message;

      var amount = 0;

      if (feedback == EFeedback.Positive)
      {
        rightAnswerLabel.gameObject.SetActive(false);
        gemCounterLabel.gameObject.SetActive(true);
        MonoSingleton<AvatarRenderer>.Instance.Avatar.Victory();

        // Example with base points 10: combo 0 gives 10. Combo 1 gives multiplier 2 and 10 + 10 ×
        // 1.0 = 20. Combo 2 gives 10 + 10 × 1.25 = 22.5, which is floored to 22.
        int multiplier = PadManager.Instance.combo + 1;

        if (multiplier > 1)
        {

          amount = Mathf.FloorToInt(
              PadManager.Instance.GetBasePoints(PadManager.Instance.currentExercise.Difficulty)
             + PadManager.Instance.GetBasePoints(PadManager.Instance.currentExercise.Difficulty) * (.5f + (.25f * multiplier))
           );
        }
        else
        {
          amount = PadManager.Instance.GetBasePoints(PadManager.Instance.currentExercise.Difficulty);
        }
      }
      else
      {
        rightAnswerLabel.gameObject.SetActive(true);
        gemCounterLabel.gameObject.SetActive(false);
        MonoSingleton<AvatarRenderer>.Instance.Avatar.Defeat();
        amount = 0;
      }

      gemCounterLabel.text = amount.ToString();

      // sfx needs one entry per enum value, indexed the same way as the backgrounds.
      CachedAudioSource.Play(sfx[(int)feedback]);
    }

    public override void UpdateInfo()
    {
      MonoSingleton<AvatarRenderer>.Instance.SetTargetRawImage(avatarRawImage);
      MonoSingleton<AvatarRenderer>.Instance.ResetCamera();
    }

    public void SetRightAnswer(string message)
    {
      rightAnswerLabel.text = message;
    }

    void HidePanel()
    {
      panel.Hide(0);
    }

    void ShowPanel()
    {
      panel.Show(0);
      MonoSingleton<AvatarRenderer>.Instance.ResetCamera();
    }

    public enum EFeedback
    {
      Positive, Negative
    }
  }
}
