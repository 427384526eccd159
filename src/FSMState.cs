/// <summary>
/// One state of a FiniteStateMachine: identified by StateID, told when it is entered, run and left.
/// </summary>
public abstract class FSMState<TOwner, TId>
{
    /// <summary>
    /// The machine's owner, set when the state is registered.
    /// </summary>
    public TOwner Entity { get; set; }

    public abstract TId StateID { get; }

    public virtual bool IsActive()
    {
        return false;
    }

    public virtual bool IsEnded()
    {
        return true;
    }

    public virtual void Enter()
    {
    }

    public virtual void Execute()
    {
    }

    public virtual void Exit()
    {
    }
}
