/*
 * Plays the cached AudioSource each time the pool manager's onSpawn event fires; it subscribes
 * once, in Awake.
 */
using UnityEngine;
using UnityEngine.UI;
using Framework.Delegates;

using Framework.Utils;

public class PlayAudioOnSpawn : OptimizedGameObject
{
    void Awake()
    {
        CachedPoolManaged.onSpawn += PlayAudio;
    }

    void PlayAudio()
    {
        CachedAudioSource.Play();
    }

}
