/*
 * Component base whose Stop halts every coroutine running on this MonoBehaviour.
 */
using UnityEngine;


public class SpineAnimationPlayerBase : MonoBehaviour
{
    public void Stop()
    {
        StopAllCoroutines();
    }    
}
