/*
 * Converts between Unity colours and hue in degrees with saturation and value, using Unity's own
 * RGB-HSV conversion.
 */
using UnityEngine;

namespace Framework.Utils
{
    /// <summary>
    /// A colour as hue in degrees [0, 360), saturation and value in [0, 1].
    /// </summary>
    public struct HSVColor
    {
        public float h;
        public float s;
        public float v;

        public HSVColor(float h, float s, float v)
        {
            this.h = h;
            this.s = s;
            this.v = v;
        }

        public static HSVColor FromColor(Color color)
        {
            float h, s, v;
            Color.RGBToHSV(color, out h, out s, out v);
            return new HSVColor(h * 360f, s, v);
        }

        public Color ToColor()
        {
            // Hue first wraps into one turn, so 370 gives 10 and -30 gives 330; s and v are passed
            // on as they are.
            return Color.HSVToRGB(Mathf.Repeat(h, 360f) / 360f, s, v);
        }
    }
}
