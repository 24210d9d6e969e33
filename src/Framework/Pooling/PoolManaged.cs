using UnityEngine;
using Framework.Delegates;

namespace Framework.Pooling
{
    /// <summary>
    /// An instance that a PrefabPool spawns and takes back. onSpawn is raised on every spawn, once the
    /// instance is active and placed.
    /// </summary>
    public class PoolManaged : MonoBehaviour
    {
        public SimpleDelegate onSpawn;

        [System.NonSerialized]
        public PrefabPool pool;

        /// <summary>
        /// Deactivates the instance and gives it back to its pool; one that no pool made is only
        /// deactivated.
        /// </summary>
        public void Despawn()
        {
            if (pool != null)
                pool.Despawn(this);
            else
                gameObject.SetActive(false);
        }

        public void Despawn(float delay)
        {
            Invoke("Despawn", delay);
        }
    }
}
