namespace GALMEZA.Survival.Interact
{
    /// <summary>
    /// Something the player can use when it is active.
    /// </summary>
    public interface IInteractable
    {
        bool IsActive { get; }
    }
}
