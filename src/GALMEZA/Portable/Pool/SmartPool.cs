/*
 * Pools GameObjects by key. An instance spawned from a prefab is recorded in _keys under "#" plus
 * the prefab's instance id. On despawn, the instance is deactivated, moved under the pool, and
 * pushed onto its key's stack in _despawned. Spawning pops first from the prefab's id key, then
 * from its name key, and instantiates only when both stacks are empty. An object not spawned here
 * gets a name key at its first despawn, so a later spawn of a prefab with that name can reuse it.
 * Every Spawn overload goes through Place, which parents, activates and returns the instance.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GALMEZA.Portable.Singletons;
using UnityEngine;

namespace GALMEZA.Portable.Pool
{
    /// <summary>
    /// Reuses despawned objects instead of instantiating new ones. Despawned objects are hidden under
    /// the pool; an object the pool did not spawn is pooled by its name (less "(Clone)").
    /// </summary>
    public class SmartPool : AutoSingletonMonoBehaviour<SmartPool>
    {
        private const string CLONE_SUFFIX = "(Clone)";

        /// <summary>
        /// Holds one stack of inactive instances per key, so the most recently despawned instance
        /// is reused first.
        /// </summary>
        private readonly Dictionary<string, Stack<GameObject>> _despawned = new Dictionary<string, Stack<GameObject>>();
        /// <summary>
        /// Maps each instance the pool has spawned or despawned to its key. DespawnAll(Transform)
        /// uses this map to pick out pooled children.
        /// </summary>
        private readonly Dictionary<GameObject, string> _keys = new Dictionary<GameObject, string>();

        public GameObject Spawn(string path)
        {
            return Spawn(Load(path));
        }

        public GameObject Spawn(string path, Vector3 position, Quaternion rotation, Transform parent)
        {
            return Spawn(Load(path), position, rotation, parent);
        }

        /// <summary>
        /// A reused object keeps the position, rotation and scale of its last use.
        /// </summary>
        public GameObject Spawn(GameObject prefab)
        {
            return Place(prefab, null, true);
        }

        public T Spawn<T>(T prefab) where T : Component
        {
            // A null or destroyed prefab component passes null on. Place then logs the error and
            // returns null.
            var instance = Spawn(prefab ? prefab.gameObject : null);
            return instance ? instance.GetComponent<T>() : null;
        }

        /// <summary>
        /// For UI: puts the object under parent, keeping its local layout, with the given scale.
        /// </summary>
        public GameObject Spawn(GameObject prefab, Transform parent, Vector3 scale)
        {
            // With worldPositionStays false, the instance keeps its local layout relative to the
            // new parent. Only the scale is replaced afterwards.
            var instance = Place(prefab, parent, false);
            if (instance)
            {
                instance.transform.localScale = scale;
            }
            return instance;
        }

        public GameObject Spawn(GameObject prefab, Vector3 position, Quaternion rotation, Transform parent = null)
        {
            // Parenting keeps the world pose, which is then overwritten. The position and rotation
            // are therefore world values, whatever the parent.
            var instance = Place(prefab, parent, true);
            if (instance)
            {
                instance.transform.position = position;
                instance.transform.rotation = rotation;
            }
            return instance;
        }

        public GameObject Spawn(GameObject prefab, Vector3 position, Quaternion rotation, Transform parent, Vector3 scale)
        {
            // The scale is set after parenting, so it is local to the parent.
            var instance = Spawn(prefab, position, rotation, parent);
            if (instance)
            {
                instance.transform.localScale = scale;
            }
            return instance;
        }

        public void Despawn(GameObject instance)
        {
            // An inactive object already under the pool has been despawned. Skipping it keeps one
            // object from being pushed twice, which would let two spawns return the same object.
            if (!instance || !instance.activeSelf && instance.transform.parent == transform)
            {
                return;
            }

            if (!_keys.TryGetValue(instance, out var key))
            {
                // Example: an object named "Rock(Clone)" gets the key "Rock", the same key that a
                // prefab named Rock is searched by.
                key = NameKey(instance.name);
                _keys[instance] = key;
            }

            instance.SetActive(false);
            instance.transform.SetParent(transform, false);

            if (!_despawned.TryGetValue(key, out var stack))
            {
                _despawned[key] = stack = new Stack<GameObject>();
            }
            stack.Push(instance);
        }

        public void Despawn(GameObject instance, float delay)
        {
            // The wait runs in a coroutine on the pool. It counts scaled time and stops if the
            // pool's GameObject is deactivated or destroyed first.
            StartCoroutine(DespawnLater(instance, delay));
        }

        /// <summary>
        /// Despawns the active children of parent that came from the pool.
        /// </summary>
        public void DespawnAll(Transform parent)
        {
            if (!parent)
            {
                return;
            }
            // The children are copied into a list first, because Despawn reparents them and would
            // otherwise change the child list during enumeration.
            var children = parent.Cast<Transform>().Select(x => x.gameObject).Where(x => x.activeSelf && _keys.ContainsKey(x)).ToList();
            DespawnAll(children);
        }

        public void DespawnAll(IEnumerable<GameObject> instances)
        {
            // ToList copies the sequence, so despawning cannot change what is being iterated.
            foreach (var instance in instances.ToList())
            {
                Despawn(instance);
            }
        }

        private IEnumerator DespawnLater(GameObject instance, float delay)
        {
            yield return new WaitForSeconds(delay);
            Despawn(instance);
        }

        private GameObject Place(GameObject prefab, Transform parent, bool worldPositionStays)
        {
            if (!prefab)
            {
                Debug.LogError("[SmartPool] Spawn: no prefab");
                return null;
            }

            // Example: a prefab with id 1234 named "Coin" tries "#1234", then "Coin". Objects
            // despawned under the name "Coin(Clone)" can therefore serve it. The ?? works because
            // Take returns a true null.
            var instance = Take("#" + prefab.GetInstanceID()) ?? Take(NameKey(prefab.name));
            if (instance == null)
            {
                instance = Instantiate(prefab);
                // A new instance is not put on any stack until it is despawned.
                _keys[instance] = "#" + prefab.GetInstanceID();
            }

            instance.transform.SetParent(parent, worldPositionStays);
            // The instance is activated after parenting, so its enable callbacks already see the
            // new parent.
            instance.SetActive(true);
            return instance;
        }

        private GameObject Take(string key)
        {
            if (!_despawned.TryGetValue(key, out var stack))
            {
                return null;
            }
            // Destroyed objects left on the stack are dropped from _keys and skipped. The loop
            // stops at the first live object, or returns null when the stack runs out.
            while (stack.Count > 0)
            {
                var instance = stack.Pop();
                if (instance)
                {
                    return instance;
                }
                _keys.Remove(instance);
            }
            return null;
        }

        private static GameObject Load(string path)
        {
            var prefab = Resources.Load<GameObject>(path);
            if (!prefab)
            {
                Debug.LogError("[SmartPool] No prefab at Resources/" + path);
            }
            return prefab;
        }

        private static string NameKey(string name)
        {
            // Only a name ending in "(Clone)" is changed: "Tree(Clone)" and "Tree (Clone)" both
            // become "Tree". Other names stay as they are.
            return name.EndsWith(CLONE_SUFFIX) ? name.Substring(0, name.Length - CLONE_SUFFIX.Length).Trim() : name;
        }
    }
}
