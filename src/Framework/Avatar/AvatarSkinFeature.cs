using UnityEngine;

namespace Framework.Avatar
{
    /// <summary>
    /// One part of an avatar's skin that can be coloured (and has variations), with the range of colours the picker offers:
    /// hue steps between hueMin and hueMax (each nudged by hueAdjustmemts), saturation and value steps,
    /// and greys.
    /// </summary>
    [System.Serializable]
    public class AvatarSkinFeature
    {
        public string name;
        public Color Color = Color.white;
        public int variation;
        public bool allowSetColor = true;

        public int hueSteps = 8;
        public float hueMin = 0;
        public float hueMax = 360;
        public float[] hueAdjustmemts = new float[0];
        public bool hasGrayscale = true;

        public int saturationValueSteps = 4;
        public float saturationMin = 0.25f;
        public float saturationMax = 1;
        public float valueMin = 0.25f;
        public float valueMax = 1;

        public float grayMin = 0;
        public float grayMax = 1;
    }
}
