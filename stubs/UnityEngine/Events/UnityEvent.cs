// Stand-in for UnityEngine.Events' UnityEvent family: persistent (inspector) calls, then runtime listeners.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    /// <summary>
    /// Unity's persistent calls and runtime listeners are kept per event, as here, but this stub
    /// stores persistent calls as plain delegates and never serializes them, so they exist only
    /// once the host adds them.
    /// </summary>
    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField] private List<Delegate> _persistentCalls = new List<Delegate>();
        [SerializeField] private List<object> _persistentArguments = new List<object>();
        [NonSerialized] private List<Delegate> _calls = new List<Delegate>();

        // Host side: wires a call as a scene's inspector would; Instantiate copies it and re-binds its target.
        public void AddPersistentListener(UnityAction call)
        {
            AddPersistent(call, null);
        }

        // Host side: an inspector call with a fixed argument (e.g. the Toggle itself).
        public void AddPersistentListener<T>(UnityAction<T> call, T argument)
        {
            AddPersistent(call, argument);
        }

        protected void AddPersistent(Delegate call, object argument)
        {
            _persistentCalls.Add(call);
            _persistentArguments.Add(argument);
        }

        protected void AddCall(Delegate call)
        {
            _calls.Add(call);
        }

        protected void RemoveCall(Delegate call)
        {
            _calls.Remove(call);
        }

        public void RemoveAllListeners()
        {
            _calls.Clear();
        }

        protected void InvokeCalls(object[] args)
        {
            for (int i = 0; i < _persistentCalls.Count; i++)
            {
                var call = _persistentCalls[i];
                if (call == null)
                {
                    continue;
                }
                var argument = _persistentArguments[i];
                Run(call, argument != null ? new[] { argument } : call.Method.GetParameters().Length == 0 ? Array.Empty<object>() : args);
            }
            foreach (var call in _calls.ToArray())
            {
                Run(call, args);
            }
        }

        private static void Run(Delegate call, object[] args)
        {
            try
            {
                call.DynamicInvoke(args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call)
        {
            AddCall(call);
        }

        public void RemoveListener(UnityAction call)
        {
            RemoveCall(call);
        }

        public void Invoke()
        {
            InvokeCalls(Array.Empty<object>());
        }
    }

    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        // Host side: an inspector call that takes the event's own value.
        public void AddPersistentListener(UnityAction<T0> call)
        {
            AddPersistent(call, null);
        }

        public void AddListener(UnityAction<T0> call)
        {
            AddCall(call);
        }

        public void RemoveListener(UnityAction<T0> call)
        {
            RemoveCall(call);
        }

        public void Invoke(T0 arg0)
        {
            InvokeCalls(new object[] { arg0 });
        }
    }

    /// <summary>
    /// Unity's two-argument UnityEvent also has AddListener and RemoveListener; this stub offers
    /// only Invoke and the persistent listeners added through the base class.
    /// </summary>
    [Serializable]
    public abstract class UnityEvent<T0, T1> : UnityEventBase
    {
        public void Invoke(T0 arg0, T1 arg1)
        {
            InvokeCalls(new object[] { arg0, arg1 });
        }
    }
}
