/*
 * Modes for Bezier control points: free, aligned or mirrored, valued zero to two.
 */
namespace Framework.Bezier
{
    public enum BezierControlPointMode
    {
        Free,
        Aligned,
        Mirrored,
    }
}
