using UnityEngine;

namespace Framework.Utils
{
    /// <summary>
    /// One global instance per type. Awake registers the first instance; Instance finds it in the
    /// scene when Awake was hidden by a subclass, and is null when there is none.
    /// </summary>
    public class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
    {
        private static T _instance;

        public static T Instance
        {
            get
            {
                if (_instance == null)
                    _instance = FindObjectOfType<T>();
                return _instance;
            }
        }

        protected virtual void Awake()
        {
            if (_instance == null)
                _instance = (T)this;
        }

        protected virtual void OnDestroy()
        {
            if (_instance == this)
                _instance = null;
        }
    }
}
