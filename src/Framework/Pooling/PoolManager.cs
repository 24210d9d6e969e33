using System.Collections.Generic;
using UnityEngine;

namespace Framework.Pooling
{
    /// <summary>
    /// The pools of every prefab, found by prefab or by its name. Despawned instances wait under a
    /// root object kept across scenes.
    /// </summary>
    public static class PoolManager
    {
        private static Dictionary<PoolManaged, PrefabPool> pools = new Dictionary<PoolManaged, PrefabPool>();
        private static Transform root;

        public static Transform Root
        {
            get
            {
                if (root == null)
                {
                    root = new GameObject("PoolManager").transform;
                    Object.DontDestroyOnLoad(root.gameObject);
                }
                return root;
            }
        }

        /// <summary>
        /// The prefab's pool, made on the first call.
        /// </summary>
        public static PrefabPool CreatePoolForPrefab(PoolManaged prefab)
        {
            PrefabPool pool;
            if (!pools.TryGetValue(prefab, out pool) || pool.prefab == null)
                pools[prefab] = pool = new PrefabPool(prefab);
            return pool;
        }

        public static PoolManaged SpawnAt(PoolManaged prefab, Vector3 pos, Quaternion rot, Transform parent, GameObject spawner)
        {
            return CreatePoolForPrefab(prefab).SpawnAt(pos, rot, parent, spawner);
        }

        /// <summary>
        /// Spawns from the pool of the prefab with that name; an unknown name spawns nothing.
        /// </summary>
        public static PoolManaged SpawnAt(string poolName, Vector3 pos, Quaternion rot, Transform parent, GameObject spawner)
        {
            foreach (KeyValuePair<PoolManaged, PrefabPool> entry in pools)
                if (entry.Key != null && entry.Key.name == poolName)
                    return entry.Value.SpawnAt(pos, rot, parent, spawner);
            Debug.LogWarning("No pool named " + poolName);
            return null;
        }
    }
}
