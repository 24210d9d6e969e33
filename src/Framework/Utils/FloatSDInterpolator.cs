using UnityEngine;

namespace Framework.Utils
{
    /// <summary>
    /// A value that smooth-damps towards targetValue; it moves at most once per frame, however often
    /// it is read.
    /// </summary>
    public class FloatSDInterpolator
    {
        public float targetValue;
        private float smoothTime;
        private float value;
        private float velocity;
        private int frame = -1;

        public FloatSDInterpolator(float smoothTime)
        {
            this.smoothTime = smoothTime;
        }

        public float Value
        {
            get
            {
                if (frame != Time.frameCount)
                {
                    frame = Time.frameCount;
                    value = Mathf.SmoothDamp(value, targetValue, ref velocity, smoothTime);
                }
                return value;
            }
        }
    }
}
