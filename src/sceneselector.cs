/*
 * Replaces the loaded scenes with the scene whose name or path is passed.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class sceneselector : MonoBehaviour {
	public void ChangeScene(string scene)
	{
		SceneManager.LoadScene (scene);
	}
}
