using System;
using System.Collections.Generic;
using GALMEZA.Reusable.Scriptable;
using UnityEngine;

/// <summary>
/// Plays the sounds of the current ambient state: entering a state fades its sources in and every
/// other source out.
/// </summary>
public class SoundStateMachine : MonoBehaviour
{
    [Serializable]
    public class SoundStateSource
    {
        public AmbientSoundState State;
        public AudioSource Source;
        public FadingAudioEvent AudioEvent;
        public float Volume = 1f;
    }

    [SerializeField] private List<SoundStateSource> _sources = new List<SoundStateSource>();
    [SerializeField] private AmbientSoundState _currentState;

    private bool _isInitialized;

    public void InitializeStateMachine()
    {
        foreach (var source in _sources)
        {
            source.Source.volume = 0f;
        }

        _isInitialized = true;
        EnterState(_currentState);
    }

    /// <summary>
    /// Setting the state that is already current changes nothing.
    /// </summary>
    public void SetState(AmbientSoundState state)
    {
        if (!_isInitialized || state == _currentState)
        {
            _currentState = state;
            return;
        }

        EnterState(state);
    }

    /// <summary>
    /// Starts again the current state's sources that have stopped, such as a single gull call.
    /// </summary>
    public void CheckState()
    {
        foreach (var source in _sources)
        {
            if (source.State == _currentState && !source.Source.isPlaying)
            {
                source.AudioEvent.Play(source.Source);
            }
        }
    }

    private void EnterState(AmbientSoundState state)
    {
        Debug.Log("[SoundStateMachine] " + name + " -> " + state);
        _currentState = state;

        foreach (var source in _sources)
        {
            var isActive = source.State == state;
            if (isActive && !source.Source.isPlaying)
            {
                source.AudioEvent.Play(source.Source);
                source.Source.volume = 0f;
            }

            source.AudioEvent.Fade(isActive ? source.Volume : 0f, source.Source, this);
        }
    }
}
