using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Framework.Delegates;
using Framework.Tweening;
using Framework.Utils;

namespace Framework.UI
{
    /// <summary>
    /// A panel that shows and hides with a scale and fade tween on unscaled time. The argument of
    /// Show and Hide is a delay; the tween lasts duration. A later Show or Hide replaces a pending
    /// one, so the last call decides the panel's state.
    /// </summary>
    [RequireComponent(typeof(CanvasGroup))]
    public class PanelBase : OptimizedGameObject
    {
        public Vector3 outScale = Vector3.zero;
        public Vector3 inScale = Vector3.one;
        public float outFade = 0;
        public float inFade = 1;
        public float duration = 0.25f;
        public bool startsHidden = false;
        public bool freezeTime = false;

        // Time scales recorded by the freezing panels, restored when they finish hiding
        private static Stack<float> timeScaleStack = new Stack<float>();

        public SimpleDelegate onBeginShow;
        public SimpleDelegate onEndShow;
        public SimpleDelegate onBeginHide;
        public SimpleDelegate onEndHide;

        protected bool visible = false;
        private bool frozen = false;
        private IEnumerator transition;

        private CanvasGroup _cachedCanvasGroup = null;
        public CanvasGroup cachedCanvasGroup
        {
            get
            {
                if (_cachedCanvasGroup == null)
                    _cachedCanvasGroup = GetComponent<CanvasGroup>();
                return _cachedCanvasGroup;
            }
        }

        protected virtual void Awake()
        {
            visible = !startsHidden;
            if (!visible)
                TweenUpdate(0);
            gameObject.SetActive(visible);
        }

        public void Show(float delay = 0)
        {
            visible = true;
            gameObject.SetActive(true);
            // Runs before the animation so subclasses fill content while the panel is still small.
            UpdateInfo();
            // Under an inactive parent the panel takes its shown state at once.
            if (!gameObject.activeInHierarchy)
                TweenUpdate(1);
            else
                Play(ShowCoroutine(delay));
        }

        public void Hide(float delay = 0)
        {
            if (!visible)
                return;
            visible = false;
            if (!gameObject.activeInHierarchy)
            {
                TweenUpdate(0);
                gameObject.SetActive(false);
                return;
            }
            Play(HideCoroutine(delay));
        }

        private void Play(IEnumerator routine)
        {
            if (transition != null)
                StopCoroutine(transition);
            transition = routine;
            StartCoroutine(transition);
        }

        // The tween runs as a coroutine of its own, started after the begin callback, so a panel that
        // stops its coroutines when it begins to hide or show still finishes the transition.
        private IEnumerator ShowCoroutine(float delay)
        {
            yield return new WaitForSecondsRealtime(delay);

            if (freezeTime && !frozen)
            {
                frozen = true;
                timeScaleStack.Push(Time.timeScale);
                Time.timeScale = 0;
            }

            // Block interactions while showing the panel
            cachedCanvasGroup.interactable = false;
            if (onBeginShow != null)
                onBeginShow();

            Play(TweenUtils.TweenFloat(0, 1, duration, 0, ETweenType.EaseOut, TweenUpdate, EndShow));
        }

        private void EndShow()
        {
            cachedCanvasGroup.interactable = true;
            if (onEndShow != null)
                onEndShow();
        }

        private IEnumerator HideCoroutine(float delay)
        {
            yield return new WaitForSecondsRealtime(delay);

            cachedCanvasGroup.interactable = false;
            if (onBeginHide != null)
                onBeginHide();

            Play(TweenUtils.TweenFloat(1, 0, duration, 0, ETweenType.EaseOut, TweenUpdate, EndHide));
        }

        private void EndHide()
        {
            cachedCanvasGroup.interactable = true;
            if (onEndHide != null)
                onEndHide();

            // Restore game time
            if (frozen)
            {
                frozen = false;
                Time.timeScale = timeScaleStack.Pop();
            }

            gameObject.SetActive(false);
        }

        protected virtual void TweenUpdate(float value)
        {
            CachedRectTransform.localScale = Vector3.Lerp(outScale, inScale, value);
            cachedCanvasGroup.alpha = Mathf.Lerp(outFade, inFade, value);
        }

        // Override this and fill it with the initialization of the vars you want to use to update the info
        public virtual void UpdateInfo() { }
    }
}
