// Stand-in for Zenject's fluent binders (Bind<T>()...): each call sets a part of one binding.
using System;
using UnityEngine;

namespace Zenject
{
    internal sealed class Binding
    {
        public Type Contract;
        public Type Concrete;
        public object Instance;
        public bool HasInstance;
        public bool OnNewGameObject;
        public Transform Parent;
        public GameObject Prefab;
        public int InitialSize;
        public bool Single;
        public bool NonLazy;
    }

    public class ConcreteBinderGeneric<TContract>
    {
        private readonly Binding _binding;

        internal ConcreteBinderGeneric(Binding binding)
        {
            _binding = binding;
        }

        public ConcreteBinderGeneric<TContract> To<TConcrete>() where TConcrete : TContract
        {
            _binding.Concrete = typeof(TConcrete);
            return this;
        }

        public ConcreteBinderGeneric<TContract> FromInstance(TContract instance)
        {
            _binding.Instance = instance;
            _binding.HasInstance = true;
            return this;
        }

        public ConcreteBinderGeneric<TContract> FromNewComponentOnNewGameObject()
        {
            _binding.OnNewGameObject = true;
            return this;
        }

        /// <summary>
        /// Here the prefab is only recorded, and the container uses it just to set up memory pools;
        /// Zenject instantiates the prefab and takes the component from the copy.
        /// </summary>
        public ConcreteBinderGeneric<TContract> FromComponentInNewPrefab(GameObject prefab)
        {
            _binding.Prefab = prefab;
            return this;
        }

        public ConcreteBinderGeneric<TContract> UnderTransform(Transform parent)
        {
            _binding.Parent = parent;
            return this;
        }

        public ConcreteBinderGeneric<TContract> WithInitialSize(int size)
        {
            _binding.InitialSize = size;
            return this;
        }

        public ConcreteBinderGeneric<TContract> AsSingle()
        {
            _binding.Single = true;
            return this;
        }

        public void NonLazy()
        {
            _binding.NonLazy = true;
        }
    }
}
