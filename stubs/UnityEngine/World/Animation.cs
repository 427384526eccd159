// Stand-in for UnityEngine's Animator and Animation: an Animator keeps its parameters and per-layer states; nothing is animated.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Animator : MonoBehaviour
    {
        [NonSerialized]
        private readonly Dictionary<string, object> _parameters = new Dictionary<string, object>();
        [NonSerialized]
        private readonly Dictionary<int, string> _states = new Dictionary<int, string>();
        [NonSerialized]
        private readonly Dictionary<int, Clip> _playing = new Dictionary<int, Clip>();
        [NonSerialized]
        private readonly Dictionary<int, float> _times = new Dictionary<int, float>();
        private List<Clip> _clips = new List<Clip>();

        private sealed class Clip
        {
            public int Layer;
            public string Name;
            public string EnterWhen;
            public string PauseWhen;
            public float Length;
            public (float Time, string Function)[] Events;
            public string From;
        }

        /// <summary>Host side: a clip state on a layer, entered while the bool enterWhen is set and paused while pauseWhen is set.</summary>
        public void AddClip(int layer, string name, string enterWhen, string pauseWhen, float length, params (float Time, string Function)[] events)
        {
            _clips.Add(new Clip { Layer = layer, Name = name, EnterWhen = enterWhen, PauseWhen = pauseWhen, Length = length, Events = events });
        }

        // A clip is entered from its layer's state, its events call methods by name on the object's scripts, and at its end it goes back.
        private void Update()
        {
            foreach (var clip in _clips)
            {
                if (!_playing.ContainsKey(clip.Layer) && GetBool(clip.EnterWhen))
                {
                    clip.From = _states.TryGetValue(clip.Layer, out var from) ? from : null;
                    _states[clip.Layer] = clip.Name;
                    _playing[clip.Layer] = clip;
                    _times[clip.Layer] = 0f;
                }
            }
            foreach (var layer in _playing.Keys.ToList())
            {
                var clip = _playing[layer];
                if (GetBool(clip.PauseWhen))
                {
                    continue;
                }
                float time = _times[layer], next = time + Time.deltaTime;
                _times[layer] = next;
                foreach (var e in clip.Events.Where(e => e.Time >= time && e.Time < next))
                {
                    foreach (var script in GetComponents<MonoBehaviour>())
                    {
                        Engine.Send(script, e.Function);
                    }
                }
                if (next >= clip.Length)
                {
                    _playing.Remove(layer);
                    _states[layer] = clip.From;
                }
            }
        }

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
