// Stand-in for the Unity player loop: object registry, script messages, coroutines, Invoke, Destroy and frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>
        /// Every Step hands this fixed step to Time, so game time moves the same amount per frame;
        /// Unity's frame time follows real elapsed time instead.
        /// </summary>
        public const float FrameTime = 1f / 30f;

        private static readonly List<GameObject> _objects = new List<GameObject>();
        private static readonly List<MonoBehaviour> _behaviours = new List<MonoBehaviour>();
        private static readonly List<MonoBehaviour> _pendingStart = new List<MonoBehaviour>();
        private static readonly List<Coroutine> _coroutines = new List<Coroutine>();
        private static readonly List<InvokeEntry> _invokes = new List<InvokeEntry>();
        private static readonly List<KeyValuePair<Object, float>> _destroyQueue = new List<KeyValuePair<Object, float>>();
        private static readonly List<GameObject> _suspended = new List<GameObject>();
        private static readonly Dictionary<string, MethodInfo> _messages = new Dictionary<string, MethodInfo>();
        private static int _suspendDepth;

        internal static int AssetDepth;

        public static bool QuitRequested { get; internal set; }

        private sealed class InvokeEntry
        {
            public MonoBehaviour Owner;
            public string Method;
            public float At;
            public float Rate;
        }

        /// <summary>Runs a factory with scripts asleep, marking what it creates as an asset (a prefab).</summary>
        public static T CreateAsset<T>(Func<T> factory)
        {
            AssetDepth++;
            try
            {
                return factory();
            }
            finally
            {
                AssetDepth--;
            }
        }

        /// <summary>Holds Awake/OnEnable back until the outermost Resume, as a scene load does.</summary>
        public static void Suspend()
        {
            _suspendDepth++;
        }

        public static void Resume()
        {
            if (--_suspendDepth > 0)
            {
                return;
            }
            var created = _suspended.ToList();
            _suspended.Clear();
            foreach (var go in created)
            {
                foreach (var c in go.ComponentList.ToArray())
                {
                    Refresh(c);
                }
            }
        }

        internal static SceneData SceneForNewObjects()
        {
            return SceneManager.SceneForNewObjects();
        }

        internal static void Register(GameObject go)
        {
            _objects.Add(go);
            if (_suspendDepth > 0)
            {
                _suspended.Add(go);
            }
        }

        internal static void Register(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                _behaviours.Add(mb);
            }
        }

        internal static IEnumerable<GameObject> SceneObjects()
        {
            return _objects.Where(g => !g._destroyed).ToList();
        }

        internal static void RefreshTree(GameObject go)
        {
            foreach (var c in go.ComponentList.ToArray())
            {
                Refresh(c);
            }
            if (!go.activeInHierarchy)
            {
                StopCoroutines(c => c.Owner.gameObject == go);
            }
            foreach (var child in go.transform.Children.ToArray())
            {
                RefreshTree(child.gameObject);
            }
        }

        /// <summary>Sends Awake, OnEnable and OnDisable as the component's active state changes.</summary>
        internal static void Refresh(Component component)
        {
            var mb = component as MonoBehaviour;
            var go = component.gameObject;
            if (mb == null || go.IsAsset || _suspendDepth > 0 || mb._destroyed)
            {
                return;
            }
            if (go.activeInHierarchy && !mb.Awoken)
            {
                mb.Awoken = true;
                Send(mb, "Awake");
            }
            bool shouldRun = go.activeInHierarchy && mb.enabled && !mb._destroyed;
            if (shouldRun && !mb.EnabledState)
            {
                mb.EnabledState = true;
                if (!mb.Started && !_pendingStart.Contains(mb))
                {
                    _pendingStart.Add(mb);
                }
                Send(mb, "OnEnable");
            }
            else if (!shouldRun && mb.EnabledState)
            {
                mb.EnabledState = false;
                Send(mb, "OnDisable");
            }
        }

        internal static MethodInfo FindMessage(Type type, string name, int parameters)
        {
            var key = type.FullName + ":" + name + ":" + parameters;
            if (_messages.TryGetValue(key, out var found))
            {
                return found;
            }
            for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                // The lookup needs the exact parameter count, so a handler written without its
                // optional argument, such as OnCollisionEnter(), is not found when the message
                // carries one, though Unity still calls it.
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == parameters && !m.IsGenericMethod);
                if (found != null)
                {
                    break;
                }
            }
            _messages[key] = found;
            return found;
        }

        /// <summary>Calls a script message by name, as Unity does; an exception is logged and the loop goes on.</summary>
        public static void Send(MonoBehaviour target, string message, params object[] args)
        {
            var method = FindMessage(target.GetType(), message, args.Length);
            if (method == null)
            {
                return;
            }
            try
            {
                var result = method.Invoke(target, args);
                if (result is IEnumerator routine)
                {
                    StartCoroutine(target, routine);
                }
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
        }

        /// <summary>Sends a message to every live script, as OnApplicationPause or OnApplicationQuit.</summary>
        public static void Broadcast(string message, params object[] args)
        {
            foreach (var mb in _behaviours.ToArray())
            {
                if (!mb._destroyed && mb.EnabledState)
                {
                    Send(mb, message, args);
                }
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null)
            {
                return null;
            }
            var c = new Coroutine(owner, routine);
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                c.Done = true;
                return c;
            }
            _coroutines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopCoroutines(Func<Coroutine, bool> match)
        {
            foreach (var c in _coroutines.Where(match).ToList())
            {
                c.Done = true;
                _coroutines.Remove(c);
            }
        }

        private static bool IsWaiting(Coroutine c)
        {
            if (c.LastFrame == Time.frameCount || Time.time < c.ResumeAt)
            {
                return true;
            }
            switch (c.Waiting)
            {
                case Coroutine other:
                    return !other.Done;
                case AsyncOperation op:
                    return !op.isDone;
                default:
                    return false;
            }
        }

        private static void Advance(Coroutine c)
        {
            c.LastFrame = Time.frameCount;
            c.Waiting = null;
            while (!c.Done)
            {
                var top = c.Stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    moved = false;
                    c.Stack.Clear();
                }
                if (!moved)
                {
                    if (c.Stack.Count > 0)
                    {
                        c.Stack.Pop();
                    }
                    if (c.Stack.Count > 0)
                    {
                        continue;
                    }
                    c.Done = true;
                    _coroutines.Remove(c);
                    return;
                }
                var current = top.Current;
                switch (current)
                {
                    case WaitForSeconds wait:
                        c.ResumeAt = Time.time + wait.Seconds;
                        return;
                    case Coroutine _:
                    case AsyncOperation _:
                        c.Waiting = current;
                        return;
                    case IEnumerator nested:
                        c.Stack.Push(nested);
                        continue;
                    // Any other yielded value waits exactly one frame; Unity also waits one frame
                    // for null, but resumes WaitForEndOfFrame after rendering and
                    // WaitForFixedUpdate after FixedUpdate, which are not told apart here.
                    default:
                        return;
                }
            }
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float rate)
        {
            _invokes.Add(new InvokeEntry { Owner = owner, Method = method, At = Time.time + time, Rate = rate });
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            _destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj._destroyed)
            {
                return;
            }
            if (obj is GameObject go)
            {
                var tree = go.GetComponentsInChildren<Transform>(true).Select(t => t.gameObject).ToList();
                var scripts = tree.SelectMany(g => g.ComponentList.OfType<MonoBehaviour>()).ToList();
                foreach (var mb in scripts.Where(m => m.EnabledState))
                {
                    mb.EnabledState = false;
                    Send(mb, "OnDisable");
                }
                foreach (var mb in scripts.Where(m => m.Awoken))
                {
                    Send(mb, "OnDestroy");
                }
                go.transform.parent?.Children.Remove(go.transform);
                go.MoveToScene(null);
                foreach (var g in tree)
                {
                    foreach (var c in g.ComponentList)
                    {
                        Forget(c);
                    }
                    g._destroyed = true;
                    _objects.Remove(g);
                }
            }
            else if (obj is Component c)
            {
                if (c is MonoBehaviour mb)
                {
                    if (mb.EnabledState)
                    {
                        mb.EnabledState = false;
                        Send(mb, "OnDisable");
                    }
                    if (mb.Awoken)
                    {
                        Send(mb, "OnDestroy");
                    }
                }
                c.gameObject?.ComponentList.Remove(c);
                Forget(c);
            }
            else
            {
                obj._destroyed = true;
            }
        }

        private static void Forget(Component c)
        {
            c._destroyed = true;
            if (c is MonoBehaviour mb)
            {
                _behaviours.Remove(mb);
                _pendingStart.Remove(mb);
                StopCoroutines(co => co.Owner == mb);
                _invokes.RemoveAll(i => i.Owner == mb);
            }
        }

        /// <summary>Runs one frame: Start, Update, Invoke, coroutines, LateUpdate, then destroys and scene loads.</summary>
        public static void Step()
        {
            // No FixedUpdate, physics or OnGUI pass runs in this loop; Unity's player loop calls
            // FixedUpdate on its own fixed timestep and renders between LateUpdate and the next
            // frame.
            Time.BeginFrame(FrameTime);
            foreach (var mb in _pendingStart.ToArray())
            {
                if (!mb._destroyed && mb.EnabledState && !mb.Started)
                {
                    mb.Started = true;
                    _pendingStart.Remove(mb);
                    Send(mb, "Start");
                }
            }
            foreach (var mb in _behaviours.ToArray())
            {
                if (mb.EnabledState && mb.Started)
                {
                    Send(mb, "Update");
                }
            }
            foreach (var entry in _invokes.ToArray())
            {
                if (entry.At <= Time.time && _invokes.Contains(entry) && entry.Owner.gameObject.activeInHierarchy)
                {
                    if (entry.Rate > 0)
                    {
                        entry.At += entry.Rate;
                    }
                    else
                    {
                        _invokes.Remove(entry);
                    }
                    // A method name that FindMessage cannot find is skipped without a word here,
                    // while Unity logs an error that the invoked method couldn't be called.
                    Send(entry.Owner, entry.Method);
                }
            }
            foreach (var c in _coroutines.ToArray())
            {
                if (!c.Done && !IsWaiting(c))
                {
                    Advance(c);
                }
            }
            foreach (var mb in _behaviours.ToArray())
            {
                if (mb.EnabledState && mb.Started)
                {
                    Send(mb, "LateUpdate");
                }
            }
            foreach (var entry in _destroyQueue.ToArray())
            {
                if (entry.Value <= Time.time)
                {
                    _destroyQueue.Remove(entry);
                    DestroyNow(entry.Key);
                }
            }
            SceneManager.ProcessPending();
        }

        public static void RunSeconds(float seconds)
        {
            for (int i = Mathf.RoundToInt(seconds / FrameTime); i > 0 && !QuitRequested; i--)
            {
                Step();
            }
        }

        /// <summary>Destroys every object and forgets all state, so that a new run starts clean.</summary>
        public static void Reset()
        {
            // A script's OnDisable or OnDestroy may make new objects while the old ones go.
            for (int pass = 0; pass < 10 && _objects.Count > 0; pass++)
            {
                foreach (var go in _objects.Where(g => g.transform.parent == null).ToList())
                {
                    DestroyNow(go);
                }
            }
            _objects.Clear();
            _behaviours.Clear();
            _pendingStart.Clear();
            _coroutines.Clear();
            _invokes.Clear();
            _destroyQueue.Clear();
            _suspended.Clear();
            _suspendDepth = 0;
            QuitRequested = false;
            SceneManager.Reset();
            Time.Reset();
            Random.Reset();
            AssetBundles.AssetBundleManager.Reset();
            CnControls.CnInputManager.Reset();
        }
    }
}
