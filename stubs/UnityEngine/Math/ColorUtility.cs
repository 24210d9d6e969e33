// Stand-in for Unity's UnityEngine.ColorUtility (math only): the members the game calls.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    public static class ColorUtility
    {
        // The colour names Unity accepts (those of rich-text tags), as RRGGBBAA.
        static readonly Dictionary<string, uint> namedColors = new Dictionary<string, uint>(StringComparer.OrdinalIgnoreCase)
        {
            { "red", 0xFF0000FF }, { "cyan", 0x00FFFFFF }, { "blue", 0x0000FFFF }, { "darkblue", 0x0000A0FF },
            { "lightblue", 0xADD8E6FF }, { "purple", 0x800080FF }, { "yellow", 0xFFFF00FF }, { "lime", 0x00FF00FF },
            { "fuchsia", 0xFF00FFFF }, { "white", 0xFFFFFFFF }, { "silver", 0xC0C0C0FF }, { "grey", 0x808080FF },
            { "black", 0x000000FF }, { "orange", 0xFFA500FF }, { "brown", 0xA52A2AFF }, { "maroon", 0x800000FF },
            { "green", 0x008000FF }, { "olive", 0x808000FF }, { "navy", 0x000080FF }, { "teal", 0x008080FF },
            { "aqua", 0x00FFFFFF }, { "magenta", 0xFF00FFFF },
        };

        // "RRGGBB" in upper case, each channel clamped to [0, 1] and rounded to a byte.
        public static string ToHtmlStringRGB(Color color)
        {
            return ToByte(color.r).ToString("X2") + ToByte(color.g).ToString("X2") + ToByte(color.b).ToString("X2");
        }

        public static string ToHtmlStringRGBA(Color color)
        {
            return ToHtmlStringRGB(color) + ToByte(color.a).ToString("X2");
        }

        // Accepts #RGB, #RGBA, #RRGGBB, #RRGGBBAA and the colour names above; a missing alpha is opaque.
        public static bool TryParseHtmlString(string htmlString, out Color color)
        {
            color = new Color(0f, 0f, 0f, 1f);
            if (string.IsNullOrEmpty(htmlString))
            {
                return false;
            }
            uint rgba;
            if (htmlString[0] != '#')
            {
                if (!namedColors.TryGetValue(htmlString, out rgba))
                {
                    return false;
                }
                color = FromRgba(rgba);
                return true;
            }
            string hex = htmlString.Substring(1);
            if (hex.Length == 3 || hex.Length == 4)
            {
                string expanded = string.Empty;
                foreach (char c in hex)
                {
                    expanded += new string(c, 2);
                }
                hex = expanded;
            }
            if (hex.Length == 6)
            {
                hex += "FF";
            }
            if (hex.Length != 8 || !uint.TryParse(hex, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out rgba))
            {
                return false;
            }
            color = FromRgba(rgba);
            return true;
        }

        static byte ToByte(float channel)
        {
            return (byte)Math.Round(Mathf.Clamp01(channel) * 255f);
        }

        static Color FromRgba(uint rgba)
        {
            return new Color((rgba >> 24) / 255f, ((rgba >> 16) & 0xFF) / 255f, ((rgba >> 8) & 0xFF) / 255f, (rgba & 0xFF) / 255f);
        }
    }
}
