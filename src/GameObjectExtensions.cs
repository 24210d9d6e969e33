/*
 * Helpers that set one layer on a whole hierarchy, and that find the first MonoBehaviour
 * implementing an interface, either across the scene or under one object.
 */
using UnityEngine;
using Framework.Utils.SceneManager;

public static class GameObjectExtensions
{
	public static void SetRootLayer(this GameObject go, int layer)
	{
		go.layer = layer;
		// Includes inactive children; the root's own Transform is also in the results.
		foreach(Transform child in go.GetComponentsInChildren<Transform>(true))
		{
			child.gameObject.layer = layer;
		}
	}

	public static T FindObjectWithInterface<T>() where T : class
	{
		foreach(MonoBehaviour monoBehaviour in GameObject.FindObjectsOfType<MonoBehaviour>())
		{
			if(monoBehaviour is T)
				return monoBehaviour as T;
		}
		return null;
	}
	
	
	public static T GetComponentInChildrentWithInterface<T>(this GameObject go) where T : class
	{
		// Inactive children are skipped here, and the object's own components are checked first.
		foreach(MonoBehaviour monoBehaviour in go.GetComponentsInChildren<MonoBehaviour>())
		{
			if(monoBehaviour is T)
				return monoBehaviour as T;
		}
		return null;
	}
}
