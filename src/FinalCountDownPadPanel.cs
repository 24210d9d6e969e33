/*
 * Replays a short final-message sequence each time UpdateInfo is called and tints the banner with
 * PadManager's color. The message appears one real-time second after the call and hides two
 * seconds later. When the panel begins hiding, the onBeginHide handler added in Awake stops the
 * sequence and hides the message at once; OnDestroy removes that handler.
 */
using UnityEngine;
using UnityEngine.UI;
using Dorreria.Games.Base;
using Framework.Delegates;
using Framework.UI;
using System.Collections;

public class FinalCountDownPadPanel : PadPanelEvents
{
    #region Variables

    [Header("Countdown Variables")]
    [SerializeField] PanelBase finalMessage;
    [SerializeField] Image banner;

    #endregion

    #region Main events

    private void Awake()
    {
        base.Awake();
        onBeginHide += BeginHide;
    }

    private void OnDestroy()
    {
        onBeginHide -= BeginHide;
    }

    /// <summary>
    /// These overrides do not call the base versions and only log.
    /// </summary>
    protected override void OnEnable()
    {
        Debug.Log("Enable");
    }

    protected override void OnDisable()
    {
        Debug.Log("Disable");
    }

    private void BeginHide()
    {
        Debug.Log("BeginHide");
        StopAllCoroutines();
        HideSubPanels();
    }

    #endregion

    #region CountDown

    /// <summary>
    /// Realtime waits keep this timing independent of Time.timeScale.
    /// </summary>
    IEnumerator StartCount()
    {
        yield return new WaitForSecondsRealtime(1f);
        finalMessage.Show();
        yield return new WaitForSecondsRealtime(2f);
        finalMessage.Hide();
    }

    private void HideSubPanels(float t = 0)
    {
        finalMessage.Hide(t);
    }


    #endregion

    #region Update info

    public override void UpdateInfo()
    {
        // Stopping first makes repeated calls restart the sequence instead of running overlapping
        // copies.
        StopAllCoroutines();
        Debug.Log("0");
        StartCoroutine(StartCount());

        if (PadManager.Instance != null)
        {
            ColorChanged(PadManager.Instance.color);
        }
    }

    protected override void ColorChanged(Color color)
    {
        if (banner != null) banner.color = color;
    }



    #endregion
}
