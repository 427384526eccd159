using System;
using System.Collections.Generic;
using GALMEZA.Portable.Pool;
using GALMEZA.Portable.Singletons;
using UnityEngine;

namespace GALMEZA.Portable.UI.Modules
{
    /// <summary>
    /// Spawns slots from a prefab under _root through the pool, named as their prefab, and keeps them in _spawned.
    /// </summary>
    public class SpawnerUIModule : MonoBehaviour
    {
        [SerializeField] private SimpleUISlot _prefab;
        public Transform _root;
        public List<SimpleUISlot> _spawned = new List<SimpleUISlot>();

        public SimpleUISlot this[int index]
        {
            get { return _spawned[index]; }
        }

        /// <summary>
        /// Spawns prefab, or the module's own prefab when it is null.
        /// </summary>
        public SimpleUISlot Spawn(SimpleUISlot prefab = null)
        {
            prefab = prefab ? prefab : _prefab;
            if (!prefab)
            {
                Debug.LogError("[SpawnerUIModule] " + name + " has no prefab");
                return null;
            }
            var go = AutoSingletonMonoBehaviour<SmartPool>.Instance.Spawn(prefab.gameObject, _root ? _root : transform, Vector3.one);
            go.name = prefab.name;
            // A reused group slot still holds its old children.
            var inner = go.GetComponent<SpawnerUIModule>();
            if (inner && inner != this)
            {
                inner.Clear();
            }
            var slot = go.GetComponent<SimpleUISlot>();
            _spawned.Add(slot);
            return slot;
        }

        public SimpleUISlot GetSlot(Func<SimpleUISlot, bool> predicate)
        {
            return _spawned.Find(x => x && predicate(x));
        }

        public void Despawn(SimpleUISlot slot)
        {
            if (!slot)
            {
                return;
            }
            _spawned.Remove(slot);
            AutoSingletonMonoBehaviour<SmartPool>.Instance.Despawn(slot.gameObject);
        }

        public void Clear()
        {
            foreach (var slot in _spawned)
            {
                if (slot)
                {
                    AutoSingletonMonoBehaviour<SmartPool>.Instance.Despawn(slot.gameObject);
                }
            }
            _spawned.Clear();
        }
    }
}
