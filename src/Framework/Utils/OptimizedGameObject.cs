/*
 * Gives subclasses lazily cached references to the object's Transform, RectTransform, AudioSource
 * and PoolManaged, so a component that is found is looked up only once. The getters are virtual,
 * so a subclass may supply the component another way.
 */
using UnityEngine;
using Framework.Pooling;

namespace Framework.Utils
{
    /// <summary>
    /// Caches common components lazily. Each getter looks up again only while its field is null, so a
    /// destroyed component is looked up afresh.
    /// </summary>
    public class OptimizedGameObject : MonoBehaviour
    {
        protected Transform _CachedTransform;
        protected RectTransform _CachedRectTransform;
        protected AudioSource _CachedAudioSource;
        protected PoolManaged _CachedPoolManaged;

        public virtual Transform CachedTransform
        {
            get
            {
                // Every GameObject has a Transform, so this lookup runs only once.
                if (_CachedTransform == null)
                    _CachedTransform = GetComponent<Transform>();
                return _CachedTransform;
            }
        }

        public virtual RectTransform CachedRectTransform
        {
            get
            {
                // Non-UI objects have a plain Transform, so for them this gives null.
                if (_CachedRectTransform == null)
                    _CachedRectTransform = GetComponent<RectTransform>();
                return _CachedRectTransform;
            }
        }

        public virtual AudioSource CachedAudioSource
        {
            get
            {
                if (_CachedAudioSource == null)
                    _CachedAudioSource = GetComponent<AudioSource>();
                return _CachedAudioSource;
            }
        }

        public virtual PoolManaged CachedPoolManaged
        {
            get
            {
                if (_CachedPoolManaged == null)
                    _CachedPoolManaged = GetComponent<PoolManaged>();
                return _CachedPoolManaged;
            }
        }
    }
}
