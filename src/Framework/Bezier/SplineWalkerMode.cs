/*
 * Modes for a spline walker's travel: once, loop or ping-pong.
 */
namespace Framework.Bezier
{
    public enum SplineWalkerMode
    {
        Once,
        Loop,
        PingPong,
    }
}
