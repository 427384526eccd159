using System.Collections.Generic;

/// <summary>
/// Holds registered states in order; one of them, or none, is current.
/// </summary>
public class FiniteStateMachine<TOwner, TId>
{
    private readonly TOwner _owner;

    public FiniteStateMachine(TOwner owner)
    {
        _owner = owner;
    }

    public List<FSMState<TOwner, TId>> StatesList { get; } = new List<FSMState<TOwner, TId>>();

    public FSMState<TOwner, TId> CurrentState { get; private set; }

    public FSMState<TOwner, TId> this[int index]
    {
        get { return StatesList[index]; }
    }

    public void RegisterState(FSMState<TOwner, TId> state)
    {
        state.Entity = _owner;
        StatesList.Add(state);
    }

    public TId GetCurrentState()
    {
        return CurrentState != null ? CurrentState.StateID : default(TId);
    }

    /// <summary>
    /// Switches to the first registered state with this id; an unknown id leaves no state current.
    /// </summary>
    public void ChangeState(TId stateId)
    {
        ChangeState(StatesList.Find(x => EqualityComparer<TId>.Default.Equals(x.StateID, stateId)));
    }

    /// <summary>
    /// Exits the current state and enters the new one; null leaves no state current.
    /// </summary>
    public void ChangeState(FSMState<TOwner, TId> state)
    {
        if (CurrentState != null)
        {
            CurrentState.Exit();
        }

        CurrentState = state;

        if (CurrentState != null)
        {
            CurrentState.Enter();
        }
    }

    /// <summary>
    /// Runs the current state once.
    /// </summary>
    public void Update()
    {
        if (CurrentState != null)
        {
            CurrentState.Execute();
        }
    }
}
