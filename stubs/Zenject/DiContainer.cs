// Stand-in for Zenject's DiContainer: bindings, resolution through the parent chain, injection and instantiation.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Zenject
{
    public class DiContainer
    {
        private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        private readonly List<Binding> _bindings = new List<Binding>();
        private readonly Dictionary<Type, object> _singletons = new Dictionary<Type, object>();
        private readonly DiContainer _parent;
        private readonly Scene _scene;

        public DiContainer() : this(null, default(Scene))
        {
        }

        internal DiContainer(DiContainer parent, Scene scene)
        {
            _parent = parent;
            _scene = scene;
        }

        public ConcreteBinderGeneric<TContract> Bind<TContract>()
        {
            return new ConcreteBinderGeneric<TContract>(AddBinding(typeof(TContract)));
        }

        public void DeclareSignal<TSignal>()
        {
            Bind<TSignal>().AsSingle();
        }

        public ConcreteBinderGeneric<TPool> BindMemoryPool<TItemContract, TPool>()
            where TItemContract : Component
            where TPool : MonoMemoryPool<TItemContract>
        {
            return Bind<TPool>().AsSingle();
        }

        internal void BindInstance(Type contract, object instance)
        {
            var binding = AddBinding(contract);
            binding.Instance = instance;
            binding.HasInstance = true;
        }

        public TContract Resolve<TContract>()
        {
            return (TContract)Resolve(typeof(TContract), null);
        }

        public T Instantiate<T>(IEnumerable<object> extraArgs)
        {
            return (T)Create(typeof(T), null, extraArgs.ToList());
        }

        /// <summary>Adds the component to a live object (its Awake runs first, as in Zenject), then injects it.</summary>
        public T InstantiateComponent<T>(GameObject gameObject) where T : Component
        {
            var component = gameObject.AddComponent<T>();
            Inject(component);
            return component;
        }

        public void Inject(object injectable)
        {
            InjectMembers(injectable, null);
        }

        internal void ResolveNonLazy()
        {
            foreach (var binding in _bindings.Where(b => b.NonLazy).ToList())
            {
                Produce(binding);
            }
        }

        internal void DisposeAll()
        {
            var done = new HashSet<object>();
            foreach (var binding in _bindings.Where(b => b.Contract == typeof(IDisposable)).ToList())
            {
                object instance = binding.HasInstance ? binding.Instance : _singletons.TryGetValue(binding.Concrete, out var single) ? single : null;
                if (instance is IDisposable disposable && done.Add(instance))
                {
                    disposable.Dispose();
                }
            }
        }

        /// <summary>Makes a prefab copy, still inactive, with every script in it injected; it joins this container's scene.</summary>
        internal GameObject InstantiatePrefabInactive(GameObject prefab)
        {
            bool wasActive = prefab.activeSelf;
            prefab.SetActive(false);
            var copy = UnityEngine.Object.Instantiate(prefab);
            prefab.SetActive(wasActive);
            PlaceInScene(copy);
            foreach (var script in copy.GetComponentsInChildren<MonoBehaviour>(true))
            {
                Inject(script);
            }
            return copy;
        }

        private Binding AddBinding(Type contract)
        {
            var binding = new Binding { Contract = contract, Concrete = contract };
            _bindings.Add(binding);
            return binding;
        }

        private void PlaceInScene(GameObject go)
        {
            if (_scene.IsValid() && go.transform.parent == null)
            {
                SceneManager.MoveGameObjectToScene(go, _scene);
            }
        }

        /// <summary>Extra arguments (by type) first, then this container's bindings, then the parents'.</summary>
        private object Resolve(Type type, List<object> extras)
        {
            if (extras != null)
            {
                int index = extras.FindIndex(type.IsInstanceOfType);
                if (index >= 0)
                {
                    var extra = extras[index];
                    extras.RemoveAt(index);
                    return extra;
                }
            }
            if (type == typeof(DiContainer))
            {
                return this;
            }
            for (var container = this; container != null; container = container._parent)
            {
                // With several bindings for one contract, the first wins in this stub; Zenject
                // throws when a single resolve finds more than one match.
                var binding = container._bindings.FirstOrDefault(b => b.Contract == type);
                if (binding != null)
                {
                    return container.Produce(binding);
                }
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                var item = type.GetGenericArguments()[0];
                for (var container = this; container != null; container = container._parent)
                {
                    foreach (var binding in container._bindings.Where(b => b.Contract == item).ToList())
                    {
                        list.Add(container.Produce(binding));
                    }
                }
                return list;
            }
            throw new InvalidOperationException("[Zenject] Unable to resolve type '" + type + "'");
        }

        private object Produce(Binding binding)
        {
            if (binding.HasInstance)
            {
                return binding.Instance;
            }
            if (binding.Single && _singletons.TryGetValue(binding.Concrete, out var single))
            {
                return single;
            }
            return Create(binding.Concrete, binding, null);
        }

        /// <summary>A singleton is registered before its members are injected, so that circular field injection finds it.</summary>
        private object Create(Type type, Binding binding, List<object> extras)
        {
            if (binding != null && binding.OnNewGameObject)
            {
                var go = new GameObject(type.Name);
                go.SetActive(false);
                if (binding.Parent != null)
                {
                    go.transform.SetParent(binding.Parent, false);
                }
                PlaceInScene(go);
                var component = go.AddComponent(type);
                if (binding.Single)
                {
                    _singletons[type] = component;
                }
                Inject(component);
                go.SetActive(true);
                return component;
            }
            var instance = Construct(type, extras);
            if (binding != null && binding.Single)
            {
                _singletons[type] = instance;
            }
            InjectMembers(instance, extras);
            if (binding != null && binding.Prefab != null && instance is IPrefabPool pool)
            {
                pool.Setup(this, binding.Prefab, binding.InitialSize);
            }
            return instance;
        }

        private object Construct(Type type, List<object> extras)
        {
            var constructors = type.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            var constructor = constructors.FirstOrDefault(c => c.IsDefined(typeof(InjectAttribute)))
                ?? constructors.OrderByDescending(c => c.GetParameters().Length).First();
            var args = constructor.GetParameters().Select(p => Resolve(p.ParameterType, extras)).ToArray();
            return constructor.Invoke(BindingFlags.DoNotWrapExceptions, null, args, null);
        }

        /// <summary>Fields and properties first, then methods, base classes before derived ones, as Zenject does.</summary>
        private void InjectMembers(object target, List<object> extras)
        {
            var chain = new List<Type>();
            for (var t = target.GetType(); t != null && t != typeof(object) && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                chain.Insert(0, t);
            }
            foreach (var t in chain)
            {
                foreach (var field in t.GetFields(Members).Where(f => f.IsDefined(typeof(InjectAttribute))))
                {
                    field.SetValue(target, Resolve(field.FieldType, extras));
                }
                foreach (var property in t.GetProperties(Members).Where(p => p.IsDefined(typeof(InjectAttribute))))
                {
                    property.SetValue(target, Resolve(property.PropertyType, extras));
                }
            }
            foreach (var t in chain)
            {
                foreach (var method in t.GetMethods(Members).Where(m => m.IsDefined(typeof(InjectAttribute))))
                {
                    var args = method.GetParameters().Select(p => Resolve(p.ParameterType, extras)).ToArray();
                    method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
                }
            }
        }
    }
}
