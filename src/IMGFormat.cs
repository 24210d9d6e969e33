using UnityEngine;

/// <summary>
/// Image formats available for capture: TGA and JPG.
/// </summary>
public enum IMGFormat {
    /// <summary>
    /// Tga is the default member, value zero.
    /// </summary>
    Tga,
    Jpg
}
