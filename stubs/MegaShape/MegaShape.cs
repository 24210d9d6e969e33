// Stand-in for the MegaShapes asset's MegaShape: one closed curve through the local-space knots, straight between knots (no
// bezier handles), so every curve index names that same loop. InterpCurve3D gives a local-space point at the position alpha
// (wrapped into [0, 1)): at constant speed along the length when normalized, else by knot index (each segment an equal share).
using System.Collections.Generic;
using UnityEngine;

public class MegaShape : MonoBehaviour
{
    public bool normalizedInterp = true;
    public List<Vector3> knots = new List<Vector3>();

    public float CalcLength(int curve)
    {
        float length = 0f;
        if (knots == null || knots.Count < 2) return length;
        for (int i = 0; i < knots.Count; i++) length += SegmentLength(i);
        return length;
    }

    public Vector3 InterpCurve3D(int curve, float alpha, bool type)
    {
        if (knots == null || knots.Count < 2) return Vector3.zero;
        alpha = float.IsNaN(alpha) || float.IsInfinity(alpha) ? 0f : alpha - Mathf.Floor(alpha);
        int count = knots.Count;
        if (!type)
        {
            float position = alpha * count;
            int index = System.Math.Min((int)position, count - 1);
            return Vector3.Lerp(knots[index], knots[(index + 1) % count], position - index);
        }
        float distance = alpha * CalcLength(curve);
        for (int i = 0; i < count; i++)
        {
            float segment = SegmentLength(i);
            if (distance <= segment || i == count - 1)
                return Vector3.Lerp(knots[i], knots[(i + 1) % count], segment > 0f ? distance / segment : 0f);
            distance -= segment;
        }
        return knots[0];
    }

    float SegmentLength(int i)
    {
        return (knots[(i + 1) % knots.Count] - knots[i]).magnitude;
    }
}
