/*
 * Each time it is enabled, destroys every MeshCollider on this object except the first, then
 * switches the Cloth off and on again.
 */
using UnityEngine;

// https://issuetracker.unity3d.com/issues/adding-a-meshcollider-to-a-gameobject-with-a-cloth-component-leads-when-cs0029-and-some-errors
public class UnityIssue981132Patch : MonoBehaviour 
{
	MeshCollider[] meshes;
	Cloth cloth;

	void OnEnable ()
	{
		meshes = GetComponents<MeshCollider> ();
		cloth = GetComponent<Cloth> ();

		// Issue.
		if (meshes.Length > 1)
		{
			for (int i = 1; i < meshes.Length; i++)
				Destroy (meshes [i]);
		}

		// Issue.
		cloth.enabled = false;
		cloth.enabled = true;
	}
}
