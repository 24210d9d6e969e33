/*
 * Shows one team's name, colour and progress. SetProgress only sets a target, and each frame
 * Update copies the interpolator's current value into the fill, so the bar eases toward the
 * target.
 */
using Framework.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace Dorreria.Games.Manager
{
  /// <summary>
  /// A team's progress bar on the teacher's screen: its fill eases toward the target.
  /// </summary>
  public class TeamBar : MonoBehaviour
  {
    [SerializeField]
    private Text label;
    [SerializeField]
    private Image fill;
    [SerializeField]
    private float smooth = 0.25f;

    private FloatSDInterpolator interpolator;
    private string _alias;

    public string alias { get { return _alias; } }

    public float target { get; private set; }

    void Awake()
    {
      // Created in Awake from smooth, so SetUp and SetProgress work only after Awake has run, and
      // later changes to smooth are not seen.
      interpolator = new FloatSDInterpolator(smooth);
    }

    public void SetUp(Team team)
    {
      _alias = team.alias;
      label.text = team.alias;
      fill.color = team.color;
      SetProgress(0);
    }

    public void SetProgress(float progress)
    {
      target = Mathf.Clamp01(progress);
      interpolator.targetValue = target;
    }

    void Update()
    {
      fill.fillAmount = interpolator.Value;
    }
  }
}
