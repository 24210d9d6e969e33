/*
 * Fills the MVP panel with the best player's data taken from the DataCollector. UpdateInfo points
 * the shared AvatarRenderer at this panel's image, sets it to idle and shows the inner panel. It
 * then asks the collector for the player with the most correct answers and works out that player's
 * longest run of correct answers. It applies that player's avatar skin and writes the localized
 * stats. With no collector, or no MVP, it clears the texts and hides the info objects and the
 * player image.
 */
using UnityEngine;
using UnityEngine.UI;
using Dorreria.Games.Base;
using Framework.UI;
using Framework.Utils;
using Framework.Avatar;
using Framework.Localization;

namespace Dorreria.Games.Manager
{
  /// <summary>
  /// Panel: Muestra quién fue la mejor jugadora de todos los tiempos.
  /// De forma patética por supuesto.
  /// </summary>
  public class MVPPanel : PanelGameEvents
  {
    #region Common Methods
    [SerializeField]
    [Header("Avatar")]
    private RawImage avatarRawImage;
    #endregion

    #region MVP Methods
    [Header("UI Panels")]
    [SerializeField]
    private PanelBase panel;
    #endregion

    #region Get Data
    [Header("Leaderboard elements")]
    [SerializeField]
    private DataCollector collector;
    [SerializeField]
    private Text playerUsername;
    [SerializeField]
    private Text playerLastName;
    [SerializeField]
    private Text pointsText;
    [SerializeField]
    private Text skippedText;
    [SerializeField]
    private Text wrightText;
    [SerializeField]
    private Text bestCombo;
    [SerializeField]
    private Text gemsCounter;
    [SerializeField]
    private Image[] teamImage;
    [SerializeField]
    private GameObject[] banners;
    [SerializeField]
    private GameObject[] infoObjects;
    [SerializeField]
    private GameObject playerImg;
    #endregion

    public override void UpdateInfo()
    {
      // The shared avatar renderer draws into this panel's RawImage, so it is pointed here before
      // it is shown.
      Framework.Utils.MonoSingleton<AvatarRenderer>.Instance.SetTargetRawImage(avatarRawImage);
      Framework.Utils.MonoSingleton<AvatarRenderer>.Instance.Avatar.Idle();

      panel.Show();

      // Consigue al MVP (el que más respuestas correctas tuvo, si es empate : el que más gemas hizo)
      if(collector)
      {
        // GetMVP sorts by rightAnswers only and returns null when the report has no players.
        PlayerReport mvp = collector.GetMVP();
        if(mvp != null)
        {
          // combo counts the current run of correct answers and maxCombo the longest run so far:
          // for CORRECT, CORRECT, wrong, CORRECT the combo goes 1, 2, 0, 1 and maxCombo ends at 2.
          int combo = 0;
          int maxCombo = 0;
          for (int i = 0; i < mvp.answersList.Count; i++)
          {
            AnswerSlighter answer = mvp.answersList[i];
            if (answer.result == Result.CORRECT)
            {
              combo++;
              if (combo > maxCombo)
                maxCombo = combo;
            }
            else
            {
              // Any result other than CORRECT, skipped answers included, ends the run.
              combo = 0;
            }
          }
          // The serialized skin is applied to the shared avatar, so the renderer now shows the
          // MVP's look.
          Framework.Utils.MonoSingleton<AvatarRenderer>.Instance.Avatar.SetSerializedSkin(mvp.avatarInfo);

          Debug.Log("Clotes updated on MVP");
          // Shown again after a call with no MVP hid them.
          foreach (GameObject g in infoObjects)
            g.SetActive(true);
          playerImg.SetActive(true);
          playerUsername.text = mvp.user_name;
          // Each localized label is a format string; its placeholder gets the number from the
          // report.
          pointsText.text = string.Format(Localization.GetLocalizedString("MVP_GEMS_LABEL", "TEACHER_LOBBY"), mvp.loot);
          skippedText.text = string.Format(Localization.GetLocalizedString("MVP_SKIPPED_LABEL", "TEACHER_LOBBY"), mvp.skipedAnswers);
          wrightText.text = string.Format(Localization.GetLocalizedString("MVP_ANSWERS_LABEL", "TEACHER_LOBBY"), mvp.rightAnswers);
          bestCombo.text = string.Format(Localization.GetLocalizedString("MVP_COMBO_LABEL", "TEACHER_LOBBY"), maxCombo);
          gemsCounter.text = "x " + mvp.loot.ToString();
        }
        else
        {
          // With no MVP, the texts are emptied and the info objects hidden, so stats from an
          // earlier call do not stay on screen.
          playerUsername.text = "";
          pointsText.text = "";
          skippedText.text = "";
          wrightText.text = "";
          foreach (GameObject g in infoObjects)
            g.SetActive(false);
          playerImg.SetActive(false);
        }
      }
      else
      {
        playerUsername.text = "";
        playerLastName.text = "";
        pointsText.text = "";
        skippedText.text = "";
        wrightText.text = "";
        foreach (GameObject g in infoObjects)
          g.SetActive(false);
        playerImg.SetActive(false);
      }
    }
  }
}
