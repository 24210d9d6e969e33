/*
 * Shows a marker GameObject over the item that the FindObjectTemplate on the same GameObject
 * reports through its feedback action, and fades a shared CanvasGroup along a curve for a set time
 * before hiding every marker again. Awake caches the template and hides all markers, so it must
 * run before OnEnable attaches the handler; OnDisable detaches it. Each new report cancels any
 * fade still running.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CoordFeedback : MonoBehaviour
{
    [SerializeField]
    private float feedbackTime;
    [SerializeField]
    private CanvasGroup group;
    [SerializeField]
    private AnimationCurve alphaAnimation;
    [SerializeField]
    private List<Coord> coordsList;
    
    private FindObjectTemplate template;
    public void Awake()
    {
        template = GetComponent<FindObjectTemplate>();
        coordsList.ForEach(x => x.feedback.SetActive(false));
    }
    private void OnEnable()
    {
        template.feedback += Feedback;
    }
    private void OnDisable()
    {
        template.feedback -= Feedback;
    }
    private void Feedback(FindObjectItem item)
    {
        if (item == null) {
            return;
        }
        // Each call clears earlier feedback first and stops a coroutine still running from an
        // earlier call.
        StopAllCoroutines();
        coordsList.ForEach(x => x.feedback.SetActive(false));
        group.alpha = 0;
        Coord coord = coordsList.Find(x => x.item == item);
        if (coord == null) { 
            return;
        }
        StartCoroutine(FeedbackCoroutine(coord));
    }
    private IEnumerator FeedbackCoroutine(Coord coord)
    {
        float time = 0;
        coord.feedback.SetActive(true);
        // Alpha follows the curve at elapsed/feedbackTime, so with feedbackTime 2, one second in
        // reads the curve at 0.5. A feedbackTime of zero skips the loop and hides the marker at
        // once.
        while (time < feedbackTime)
        {
            time += Time.deltaTime;
            group.alpha = alphaAnimation.Evaluate(time / feedbackTime);
            yield return null;
        }
        coordsList.ForEach(delegate (Coord x) {
            x.feedback.SetActive(false);
        });
        group.alpha = 0;
    }
    [System.Serializable]
    class Coord
    {
        public FindObjectItem item;
        public GameObject feedback;
    }
}
