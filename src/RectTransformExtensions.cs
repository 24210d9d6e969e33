/*
 * Builds a world-space Rect from a RectTransform's corners, with corner 0 (bottom-left) as the
 * origin and corner 2 (top-right) giving the size.
 */
using UnityEngine;

public static class RectTransformExtensions
{
    public static Rect GetScreenRect(this RectTransform rectTransform)
    {
        Vector3[] worldCorners = new Vector3[4];
        rectTransform.GetWorldCorners(worldCorners);
        return new Rect(
            worldCorners[0].x,
            worldCorners[0].y,
            worldCorners[2].x - worldCorners[0].x,
            worldCorners[2].y - worldCorners[0].y);
    }
}
