/*
 * Turns this object every frame so that its forward axis points at the assigned target.
 */
using UnityEngine;

public class LookAtCamera : MonoBehaviour 
{
	[SerializeField] Transform cameraTarget;

	void Update () 
	{
		transform.LookAt (cameraTarget);
	}
}
