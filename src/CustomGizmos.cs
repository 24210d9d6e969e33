/*
 * Draws a gizmo circle in the XZ plane around a position, using straight segments; steps sets how
 * many segments there are.
 */
using UnityEngine;

public static class CustomGizmos {

	public static void DrawLineCircle(Vector3 position, int steps, float radius)
	{
		for (int i = 0; i < steps; ++i)
		{
			// Angles are in degrees: with steps 4 the segments run 0–90, 90–180, 180–270 and
			// 270–360, which closes the loop.
			float aStep = (i * (360f / steps));
			float aStepNext = ((i + 1) * (360f / steps));
			Vector3 start = new Vector3(Mathf.Cos(aStep * Mathf.PI / 180f) * radius, 0f, Mathf.Sin(aStep * Mathf.PI / 180f) * radius);
			Vector3 end = new Vector3(Mathf.Cos(aStepNext * Mathf.PI / 180f) * radius, 0f, Mathf.Sin(aStepNext * Mathf.PI / 180f) * radius);
			Gizmos.DrawLine(position + start, position + end);
		}
	}

}
