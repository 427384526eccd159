// Stand-in for Unity's Instantiate: copies an object tree and its serialized fields, re-pointing inner references.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        private static readonly Type[] _engineBases = { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform), typeof(GameObject) };

        public static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            if (original == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            var sourceGo = original as GameObject ?? (original as Component)?.gameObject;
            if (sourceGo == null)
            {
                var map0 = new Dictionary<object, object>();
                var copy = (Object)Activator.CreateInstance(original.GetType(), true);
                CopyFields(original, copy, map0, 0);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<object, object>();
            Engine.Suspend();
            GameObject clone;
            try
            {
                clone = CloneTree(sourceGo, map);
                clone.name = sourceGo.name + "(Clone)";
                foreach (var pair in map.ToList())
                {
                    if (pair.Key is Component sc && !(sc is Transform))
                    {
                        CopyFields(sc, pair.Value, map, 0);
                    }
                }
                if (position.HasValue)
                {
                    clone.transform.position = position.Value;
                }
                if (rotation.HasValue)
                {
                    clone.transform.rotation = rotation.Value;
                }
            }
            finally
            {
                Engine.Resume();
            }
            return (Object)map[original];
        }

        private static GameObject CloneTree(GameObject source, Dictionary<object, object> map)
        {
            var go = new GameObject(source.name);
            go.layer = source.layer;
            go.tag = source.tag;
            if (source.transform is RectTransform)
            {
                go.AddComponent(typeof(RectTransform));
            }
            map[source] = go;
            map[source.transform] = go.transform;
            CopyFields(source.transform, go.transform, map, 0);
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localRotation = source.transform.localRotation;
            go.transform.localScale = source.transform.localScale;
            foreach (var component in source.ComponentList.Skip(1))
            {
                var copy = (Component)Activator.CreateInstance(component.GetType(), true);
                go.AttachComponent(copy);
                if (component is Behaviour b)
                {
                    ((Behaviour)copy).enabled = b.enabled;
                }
                map[component] = copy;
            }
            foreach (var child in source.transform.Children)
            {
                CloneTree(child.gameObject, map).transform.SetParent(go.transform, false);
            }
            if (!source.activeSelf)
            {
                go.SetActive(false);
            }
            return go;
        }

        private static void CopyFields(object source, object target, Dictionary<object, object> map, int depth)
        {
            for (var t = source.GetType(); t != null && !_engineBases.Contains(t) && t != typeof(object); t = t.BaseType)
            {
                bool engineType = t.Assembly == typeof(Object).Assembly;
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (engineType ? f.IsDefined(typeof(NonSerializedAttribute)) : !IsSerialized(f))
                    {
                        continue;
                    }
                    f.SetValue(target, Copy(f.GetValue(source), map, depth));
                }
            }
        }

        private static bool IsSerialized(FieldInfo f)
        {
            // Backing fields of auto-properties are always skipped, so a property marked [field:
            // SerializeField] is not copied here, although Unity serializes such a field.
            if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute)) || f.IsDefined(typeof(CompilerGeneratedAttribute)))
            {
                return false;
            }
            return (f.IsPublic || f.IsDefined(typeof(SerializeField))) && IsSerializable(f.FieldType);
        }

        private static bool IsSerializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
            {
                return true;
            }
            if (t.IsArray)
            {
                return t.GetArrayRank() == 1 && IsSerializable(t.GetElementType());
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                return IsSerializable(t.GetGenericArguments()[0]);
            }
            return t.IsSerializable && !t.IsAbstract && !t.IsInterface && !typeof(Delegate).IsAssignableFrom(t)
                && !(t.IsGenericType && t.Namespace != null && t.Namespace.StartsWith("System"));
        }

        private static object Copy(object value, Dictionary<object, object> map, int depth)
        {
            // A null value comes back as null, whereas Unity's serializer gives a field of a plain
            // serializable class a fresh default instance, so after a Unity Instantiate such a
            // field is never null.
            if (value == null || value is string || value.GetType().IsPrimitive || value.GetType().IsEnum)
            {
                return value;
            }
            if (value is Object obj)
            {
                return map.TryGetValue(obj, out var mapped) ? mapped : obj;
            }
            if (value is Delegate d)
            {
                return d.Target != null && map.TryGetValue(d.Target, out var target) ? Delegate.CreateDelegate(d.GetType(), target, d.Method) : d;
            }
            if (depth > 10)
            {
                return value;
            }
            var type = value.GetType();
            if (value is Array array)
            {
                var copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(Copy(array.GetValue(i), map, depth + 1), i);
                }
                return copy;
            }
            if (value is IList list && type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(type);
                foreach (var item in list)
                {
                    copy.Add(Copy(item, map, depth + 1));
                }
                return copy;
            }
            if (type.IsValueType && type.Assembly == typeof(Object).Assembly)
            {
                return value;
            }
            // The copy is built from the value's runtime type; Unity, outside SerializeReference,
            // serializes by the field's declared type, so a derived instance would come back as
            // the base class there.
            if (type.IsSerializable && !typeof(Delegate).IsAssignableFrom(type))
            {
                var copy = type.IsValueType || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null
                    ? RuntimeHelpers.GetUninitializedObject(type)
                    : Activator.CreateInstance(type, true);
                CopyFields(value, copy, map, depth + 1);
                return copy;
            }
            return value;
        }
    }
}
