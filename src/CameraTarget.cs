/*
 * Every frame after movement, moves this object to the average position of all Ship objects and
 * stores the distance between the first two found.
 */
using UnityEngine;
using Dorreria.Race;

public class CameraTarget : Framework.Utils.OptimizedGameObject 
{
	[System.NonSerialized] public float distance;

	void LateUpdate ()
    {
		Ship[] ships = FindObjectsOfType<Ship> ();

		Vector3 position = Vector3.zero;

		for (int i = 0; i < ships.Length; i++) 
		{
			position += ships[i].transform.position;
		}

		// With one ship the sum already is its position; with none the target goes to the origin
		// and distance keeps its last value.
		if (ships.Length > 1) 
		{
			position = position / ships.Length;
			distance = (ships[0].CachedTransform.position - ships[1].CachedTransform.position).magnitude;
		}

		CachedTransform.position = position;
	}
}
