// Stand-in for Zenject's MonoMemoryPool: prefab copies made by the container, active while spawned, inactive while pooled.
using System.Collections.Generic;
using UnityEngine;

namespace Zenject
{
    internal interface IPrefabPool
    {
        void Setup(DiContainer container, GameObject prefab, int initialSize);
    }

    public class MonoMemoryPool<TValue> : IPrefabPool where TValue : Component
    {
        private readonly Stack<TValue> _inactive = new Stack<TValue>();
        private DiContainer _container;
        private GameObject _prefab;
        private Transform _originalParent;

        void IPrefabPool.Setup(DiContainer container, GameObject prefab, int initialSize)
        {
            _container = container;
            _prefab = prefab;
            for (int i = 0; i < initialSize; i++)
            {
                _inactive.Push(CreateItem());
            }
        }

        public TValue Spawn()
        {
            var item = _inactive.Count > 0 ? _inactive.Pop() : CreateItem();
            item.gameObject.SetActive(true);
            return item;
        }

        public void Despawn(TValue item)
        {
            item.gameObject.SetActive(false);
            if (item.transform.parent != _originalParent)
            {
                item.transform.SetParent(_originalParent, false);
            }
            // An item despawned twice is pushed twice in this stub; Zenject's pools assert that an
            // item is not returned while it is already pooled.
            _inactive.Push(item);
        }

        private TValue CreateItem()
        {
            var copy = _container.InstantiatePrefabInactive(_prefab);
            _originalParent = copy.transform.parent;
            return copy.GetComponentInChildren<TValue>(true);
        }
    }
}
