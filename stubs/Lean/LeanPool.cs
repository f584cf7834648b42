// Replacement for LeanPool: spawns copies of a prefab, reusing the ones that were despawned.
using System.Collections.Generic;
using UnityEngine;

namespace Lean
{
    /// <summary>
    /// Clones are tracked per prefab in two static maps; unlike LeanPool there are no per-prefab
    /// pool objects, capacity limits or preloading.
    /// </summary>
    public static class LeanPool
    {
        static readonly Dictionary<GameObject, GameObject> prefabOfClone = new Dictionary<GameObject, GameObject>(ReferenceEqualityComparer.Instance);
        static readonly Dictionary<GameObject, List<GameObject>> despawned = new Dictionary<GameObject, List<GameObject>>(ReferenceEqualityComparer.Instance);

        public static Object Spawn(Object prefab, Vector3 position, Quaternion rotation, Transform parent = null)
        {
            GameObject source = prefab as GameObject;
            if (source == null)
            {
                Debug.LogError("LeanPool: attempting to spawn a null prefab");
                return null;
            }
            GameObject clone = null;
            List<GameObject> pool;
            if (despawned.TryGetValue(source, out pool))
            {
                while (clone == null && pool.Count > 0)
                {
                    clone = pool[pool.Count - 1];
                    pool.RemoveAt(pool.Count - 1);
                }
            }
            if (clone == null)
            {
                clone = (GameObject)Object.Instantiate(source, position, rotation);
                prefabOfClone[clone] = source;
            }
            clone.transform.SetParent(parent, false);
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            clone.SetActive(true);
            return clone;
        }

        public static void Despawn(Object clone, float delay = 0f)
        {
            GameObject go = clone as GameObject;
            if (go == null)
                return;
            if (delay > 0f)
            {
                EngineHost.Defer(delay, () => Despawn(go));
                return;
            }
            GameObject prefab;
            if (!prefabOfClone.TryGetValue(go, out prefab))
            {
                Debug.LogWarning("LeanPool: " + go.name + " was not spawned by LeanPool, destroying it");
                Object.Destroy(go);
                return;
            }
            List<GameObject> pool;
            if (!despawned.TryGetValue(prefab, out pool))
                despawned[prefab] = pool = new List<GameObject>();
            if (pool.Contains(go))
                return;
            go.SetActive(false);
            pool.Add(go);
        }

        internal static void Reset()
        {
            prefabOfClone.Clear();
            despawned.Clear();
        }
    }
}
