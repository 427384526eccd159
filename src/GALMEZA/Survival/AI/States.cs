namespace GALMEZA.Survival.AI
{
    /// <summary>
    /// Behaviour state ids of a creature's state machine.
    /// </summary>
    public enum States
    {
        Idle,
        Patrol,
        Purscue,
        Escape,
        Evade,
        Stay
    }
}
