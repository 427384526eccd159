/*
 * Drives two sound state machines, ambient and additive, from the player's position. On each
 * player update it re-checks the additive machine and finds the smallest sound zone containing the
 * player's target root. It then pushes that zone's state to both machines. Outside every zone, the
 * states stay as they were.
 */
using GALMEZA.Portable.Singletons;
using GALMEZA.Survival.Person;
using UnityEngine;

public class GameSoundManager : MonoBehaviour
{
    [Header ("Ambient")]
    public SoundStateMachine AmbientStateMachine;
    [Header ("Additive")]
    public SoundStateMachine AdditiveStateMachine;

    [SerializeField]
    private AmbientSoundState _nextState;

    public void OnEnable()
    {
        // The handler is subscribed only while enabled and removed in OnDisable, so a disabled
        // manager stops reacting to player updates.
        PlayerStats.OnPlayerUpdate += PlayerUpdate;
    }

    public void OnDisable()
    {
        PlayerStats.OnPlayerUpdate -= PlayerUpdate;
    }

    // Use this for initialization
    public void Start()
    {
        Initialize();
    }

    /// <summary>
    /// In the editor, editing _nextState in the inspector pushes it to whichever machines are
    /// assigned.
    /// </summary>
    private void OnValidate()
    {
        SetState(_nextState);
    }

    public void Initialize()
    {
        AmbientStateMachine.InitializeStateMachine();
        AdditiveStateMachine.InitializeStateMachine();
    }

    public void SetState(AmbientSoundState nextState)
    {
        if(AmbientStateMachine != null)
            AmbientStateMachine.SetState(nextState);

        if(AdditiveStateMachine != null)
            AdditiveStateMachine.SetState(nextState);
    }

    public void PlayerUpdate()
    {
        AdditiveStateMachine.CheckState();

        var zone = SoundZoneManager.Instance.GetZone(PersonInput.Instance._controller._targetManager._targetRoot.position);

        if (zone == null)
            return;

        SetState(zone.state);
    }

}
