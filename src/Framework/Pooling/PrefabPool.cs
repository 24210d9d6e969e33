/*
 * Keeps the instances of one prefab in two lists, spawned and despawned, and moves them between
 * the lists instead of destroying them. Spawning takes the most recently despawned instance that
 * still exists, or instantiates a new one under PoolManager.Root. It then activates the instance
 * and raises its onSpawn callback. Despawning deactivates an instance and puts it back under the
 * root.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Framework.Pooling
{
    /// <summary>
    /// The instances of one prefab: spawning reuses a despawned instance, or makes a new one when
    /// none is left.
    /// </summary>
    public class PrefabPool
    {
        public readonly PoolManaged prefab;
        private List<PoolManaged> spawned = new List<PoolManaged>();
        private List<PoolManaged> despawned = new List<PoolManaged>();

        public PrefabPool(PoolManaged prefab)
        {
            this.prefab = prefab;
        }

        public PoolManaged Spawn()
        {
            PoolManaged instance = Take();
            instance.gameObject.SetActive(true);
            // onSpawn runs after activation, so its handlers see an active object.
            Raise(instance);
            return instance;
        }

        /// <summary>
        /// Places the instance under parent at a local position and rotation, then activates it.
        /// </summary>
        public PoolManaged SpawnAt(Vector3 pos, Quaternion rot, Transform parent, GameObject spawner = null)
        {
            PoolManaged instance = Take();
            Transform t = instance.transform;
            t.SetParent(parent, false);
            t.localPosition = pos;
            t.localRotation = rot;
            // Scale is reset because a reused instance keeps whatever local scale it had.
            t.localScale = Vector3.one;
            instance.gameObject.SetActive(true);
            Raise(instance);
            return instance;
        }

        private PoolManaged Take()
        {
            // Drops instances destroyed from outside, whose Unity null check is true, so they are
            // never handed out.
            despawned.RemoveAll(p => p == null);
            PoolManaged instance;
            if (despawned.Count > 0)
            {
                instance = despawned[despawned.Count - 1];
                despawned.RemoveAt(despawned.Count - 1);
            }
            else
            {
                instance = Object.Instantiate(prefab, PoolManager.Root, false);
                // Giving the clone the prefab's name drops the "(Clone)" suffix that Instantiate
                // adds.
                instance.name = prefab.name;
                instance.pool = this;
            }
            spawned.Add(instance);
            return instance;
        }

        private static void Raise(PoolManaged instance)
        {
            if (instance.onSpawn != null)
                instance.onSpawn();
        }

        public void Despawn(PoolManaged instance)
        {
            // An instance not in spawned, such as one already despawned or one from another pool,
            // is ignored, so it never enters despawned twice.
            if (!spawned.Remove(instance))
                return;
            instance.gameObject.SetActive(false);
            instance.transform.SetParent(PoolManager.Root, false);
            despawned.Add(instance);
        }

        public void DespawnAll()
        {
            // Iterates over a copy because Despawn removes from spawned; the Clear afterwards
            // drops the destroyed entries the loop skipped.
            foreach (PoolManaged instance in spawned.ToArray())
                if (instance != null)
                    Despawn(instance);
            spawned.Clear();
        }

        /// <summary>
        /// Destroys every instance the pool made; the pool stays usable.
        /// </summary>
        public void Clear()
        {
            // Object.Destroy takes effect at the end of the frame; after this, Take instantiates
            // fresh instances.
            foreach (PoolManaged instance in spawned)
                if (instance != null)
                    Object.Destroy(instance.gameObject);
            foreach (PoolManaged instance in despawned)
                if (instance != null)
                    Object.Destroy(instance.gameObject);
            spawned.Clear();
            despawned.Clear();
        }
    }
}
