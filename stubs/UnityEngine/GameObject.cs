// Stand-in for UnityEngine.GameObject: a node of the scene tree that holds components.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> ComponentList = new List<Component>();
        internal readonly bool IsAsset;
        internal SceneData RootScene;
        private bool _activeSelf = true;
        private Transform _transform;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, new Type[0])
        {
        }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            IsAsset = Engine.AssetDepth > 0;
            _transform = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            _transform.Attach(this);
            ComponentList.Add(_transform);
            if (!IsAsset)
            {
                MoveToScene(Engine.SceneForNewObjects());
                Engine.Register(this);
            }
            foreach (var type in components.Where(t => t != typeof(RectTransform) && t != typeof(Transform)))
            {
                AddComponent(type);
            }
        }

        public Transform transform
        {
            get { return _transform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        /// <summary>
        /// Any int is stored here, while Unity accepts only layers 0 to 31 and logs an error for
        /// other values.
        /// </summary>
        public int layer { get; set; }

        /// <summary>
        /// Any string is stored here, while Unity throws when the tag is not defined in the
        /// project's tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        public bool activeSelf
        {
            get { return _activeSelf; }
        }

        public bool activeInHierarchy
        {
            get
            {
                return _activeSelf && !_destroyed && (_transform.parent == null || _transform.parent.gameObject.activeInHierarchy);
            }
        }

        public Scene scene
        {
            get { return new Scene(_transform.root.gameObject.RootScene); }
        }

        public bool CompareTag(string value)
        {
            return tag == value;
        }

        public void SetActive(bool value)
        {
            if (_activeSelf == value)
            {
                return;
            }
            _activeSelf = value;
            Engine.RefreshTree(this);
        }

        internal void MoveToScene(SceneData scene)
        {
            RootScene?.Roots.Remove(this);
            RootScene = scene;
            if (scene != null && _transform.parent == null && !scene.Roots.Contains(this))
            {
                scene.Roots.Add(this);
            }
        }

        internal void ReplaceTransform(Transform replacement)
        {
            replacement.Attach(this);
            replacement.CopyFrom(_transform);
            ComponentList[0] = replacement;
            _transform = replacement;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform))
            {
                if (!(_transform is RectTransform))
                {
                    ReplaceTransform(new RectTransform());
                }
                return _transform;
            }
            foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (require.m_Type0 != null && GetComponent(require.m_Type0) == null)
                {
                    AddComponent(require.m_Type0);
                }
            }
            var component = (Component)Activator.CreateInstance(type, true);
            AttachComponent(component);
            Engine.Refresh(component);
            return component;
        }

        internal void AttachComponent(Component component)
        {
            component.Attach(this);
            ComponentList.Add(component);
            if (!IsAsset)
            {
                Engine.Register(component);
            }
        }

        public T GetComponent<T>()
        {
            return ComponentList.OfType<T>().FirstOrDefault();
        }

        public Component GetComponent(Type type)
        {
            return ComponentList.FirstOrDefault(type.IsInstanceOfType);
        }

        public T[] GetComponents<T>()
        {
            return ComponentList.OfType<T>().ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            CollectInChildren(found, includeInactive);
            return found.ToArray();
        }

        private void CollectInChildren<T>(List<T> found, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
            {
                return;
            }
            found.AddRange(ComponentList.OfType<T>());
            foreach (var child in _transform.Children.ToArray())
            {
                child.gameObject.CollectInChildren(found, includeInactive);
            }
        }

        public T GetComponentInParent<T>()
        {
            return GetComponentsInParent<T>().FirstOrDefault();
        }

        public T[] GetComponentsInParent<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            for (var t = _transform; t != null; t = t.parent)
            {
                if (includeInactive || t.gameObject.activeInHierarchy)
                {
                    found.AddRange(t.gameObject.ComponentList.OfType<T>());
                }
            }
            return found.ToArray();
        }

        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                var path = name.TrimStart('/');
                var first = path.Split('/')[0];
                var rest = path.Substring(first.Length).TrimStart('/');
                foreach (var root in Engine.SceneObjects().Where(g => g.transform.parent == null && g.name == first && g.activeInHierarchy))
                {
                    var t = rest.Length == 0 ? root.transform : root.transform.Find(rest);
                    if (t != null && t.gameObject.activeInHierarchy)
                    {
                        return t.gameObject;
                    }
                }
                return null;
            }
            return Engine.SceneObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }

        /// <summary>
        /// Only a MeshRenderer and a collider are added here; Unity also adds a MeshFilter with the
        /// primitive's mesh, and gives Cylinder a CapsuleCollider and Quad a MeshCollider rather
        /// than the BoxCollider used here.
        /// </summary>
        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            var go = new GameObject(type.ToString());
            go.AddComponent<MeshRenderer>();
            if (type == PrimitiveType.Sphere)
            {
                go.AddComponent<SphereCollider>();
            }
            else
            {
                go.AddComponent<BoxCollider>();
            }
            return go;
        }
    }

    /// <summary>
    /// Unity's enum also has Capsule and Plane, so its numbers differ: there Cylinder is 2, Cube 3
    /// and Quad 5, here they are 1, 2 and 3.
    /// </summary>
    public enum PrimitiveType
    {
        Sphere,
        Cylinder,
        Cube,
        Quad
    }
}
