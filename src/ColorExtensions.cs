/*
 * Extension that converts a Color to an HSVColor through HSVColor.FromColor.
 */
using UnityEngine;
using Framework.Utils;

public static class ColorExtensions
{
    public static HSVColor ToHSVColor(this Color color)
    {
        return HSVColor.FromColor(color);
    }
}
