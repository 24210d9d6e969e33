/*
 * NaN check across the components, plus a spherical-to-Cartesian conversion where angle 0 points
 * along +Z, angle 90 along −X, and elevation is used directly as Y.
 */
using UnityEngine;

public static class Vector3Extensions {

	public static bool IsNan(this Vector3 v)
	{
		return float.IsNaN(v.x) || float.IsNaN(v.y) || float.IsNaN(v.z);
	}
	
	public static Vector3 FromSpherical(float radius, float angle, float elevation)
	{
		return new Vector3((-Mathf.Sin(angle * Mathf.Deg2Rad) * radius), elevation, (Mathf.Cos(angle * Mathf.Deg2Rad) * radius));
	}
}
