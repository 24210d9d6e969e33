/*
 * Keeps the first instance alive across scene loads and destroys any later copy's GameObject
 * during its Awake.
 */
using UnityEngine;

public class DontDestroySingleton : MonoBehaviour
{

    private static DontDestroySingleton instance;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(this.gameObject);
        }
        else
        {
            DestroyImmediate(this.gameObject);
        }
    }

}
