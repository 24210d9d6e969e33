using System.Collections;
using UnityEngine;
using Framework.Delegates;

namespace Framework.Tweening
{
    /// <summary>
    /// Tweens run as coroutines: after the delay, onUpdate gets the eased value every frame for the
    /// duration, then the end value once, then onEnd is called. Unscaled time keeps tweens running
    /// while the game is frozen.
    /// </summary>
    public static class TweenUtils
    {
        static readonly AnimationCurve linearCurve = AnimationCurve.Linear(0, 0, 1, 1);
        static readonly AnimationCurve easeOutCurve = new AnimationCurve(new Keyframe(0, 0, 2, 2), new Keyframe(1, 1, 0, 0));
        public static AnimationCurve easeInCurve = new AnimationCurve(new Keyframe(0, 0, 0, 0), new Keyframe(1, 1, 2, 2));
        static readonly AnimationCurve easeInOutCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
        static readonly AnimationCurve bounceOutCurve = new AnimationCurve(new Keyframe(0, 0, 0, 0), new Keyframe(0.6f, 1, 0, 0), new Keyframe(0.8f, 0.85f, 0, 0), new Keyframe(1, 1, 0, 0));

        static AnimationCurve Curve(ETweenType type)
        {
            switch (type)
            {
                case ETweenType.EaseOut: return easeOutCurve;
                case ETweenType.EaseIn: return easeInCurve;
                case ETweenType.EaseInOut: return easeInOutCurve;
                case ETweenType.BounceOut: return bounceOutCurve;
                default: return linearCurve;
            }
        }

        public static IEnumerator TweenFloat(float from, float to, float duration, float delay, ETweenType type, SimpleDelegate<float> onUpdate, SimpleDelegate onEnd = null, bool unscaledTime = true)
        {
            if (delay > 0)
            {
                if (unscaledTime)
                    yield return new WaitForSecondsRealtime(delay);
                else
                    yield return new WaitForSeconds(delay);
            }

            AnimationCurve curve = Curve(type);
            for (float t = 0; t < duration; t += unscaledTime ? Time.unscaledDeltaTime : Time.deltaTime)
            {
                onUpdate(Mathf.LerpUnclamped(from, to, curve.Evaluate(t / duration)));
                yield return null;
            }

            onUpdate(to);
            if (onEnd != null)
                onEnd();
        }

        /// <summary>
        /// Runs the tween on the owner's coroutines, so the owner's StopAllCoroutines stops it.
        /// </summary>
        public static IEnumerator TweenVector3(MonoBehaviour owner, Vector3 from, Vector3 to, float duration, float delay, ETweenType type, SimpleDelegate<Vector3> onUpdate, SimpleDelegate onEnd = null, bool unscaledTime = true)
        {
            return owner.TweenFloat(0, 1, duration, delay, type, value => onUpdate(Vector3.LerpUnclamped(from, to, value)), onEnd, unscaledTime);
        }

        /// <summary>
        /// Runs the tween on the owner's coroutines, so the owner's StopAllCoroutines stops it.
        /// </summary>
        public static IEnumerator TweenFloat(this MonoBehaviour owner, float from, float to, float duration, float delay, ETweenType type, SimpleDelegate<float> onUpdate, SimpleDelegate onEnd = null, bool unscaledTime = true)
        {
            IEnumerator tween = TweenFloat(from, to, duration, delay, type, onUpdate, onEnd, unscaledTime);
            owner.StartCoroutine(tween);
            return tween;
        }
    }
}
