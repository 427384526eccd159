// Stand-in for UnityEngine's Animator and Animation: an Animator keeps its parameters and per-layer states; nothing is animated.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        [NonSerialized]
        private readonly Dictionary<string, object> _parameters = new Dictionary<string, object>();
        [NonSerialized]
        private readonly Dictionary<int, string> _states = new Dictionary<int, string>();

        public void SetBool(string name, bool value)
        {
            _parameters[name] = value;
        }

        public bool GetBool(string name)
        {
            return _parameters.TryGetValue(name, out var value) && value is bool b && b;
        }

        public void SetFloat(string name, float value)
        {
            _parameters[name] = value;
        }

        public void SetInteger(string name, int value)
        {
            _parameters[name] = value;
        }

        /// <summary>A trigger stays set: there is no state machine to consume it.</summary>
        public void SetTrigger(string name)
        {
            _parameters[name] = true;
        }

        /// <summary>Puts a layer in a state (the host uses it where a controller asset would name the default state).</summary>
        public void Play(string stateName, int layer)
        {
            _states[layer] = stateName;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo(_states.TryGetValue(layerIndex, out var state) ? state : null);
        }

        public bool IsInTransition(int layerIndex)
        {
            return false;
        }
    }

    public struct AnimatorStateInfo
    {
        private readonly string _name;

        internal AnimatorStateInfo(string name)
        {
            _name = name;
        }

        public bool IsName(string name)
        {
            return _name != null && _name == name;
        }
    }

    public class Animation : Behaviour
    {
    }
}
