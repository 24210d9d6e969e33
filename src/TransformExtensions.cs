/*
 * Transform helpers: reparent and then reset local position, rotation and scale to identity, or
 * destroy all children.
 */
using UnityEngine;

public static class TransformExtensions
{
	
	
	public static void ParentReset(this Transform t, Transform parent)
	{
	    t.SetParent(parent);
        ResetTransformation(t);
	}
	
	public static void ResetTransformation(this Transform t)
	{
	    t.localPosition = Vector3.zero;
	    t.localRotation = Quaternion.identity;
	    t.localScale = new Vector3(1, 1, 1);
	}
	
	public static void DestroyChildren(this Transform t) {
		while (t.childCount > 0)
		{
			// DestroyImmediate lowers childCount at once, so the loop keeps taking index 0 until
			// no children are left.
			GameObject.DestroyImmediate(t.GetChild(0).gameObject);
		}
	}
}
