namespace GALMEZA.Portable.UI
{
    /// <summary>
    /// Told when one slot is dropped onto another (see DropUIModule).
    /// </summary>
    public interface ISlotDropHandler
    {
        void HandleDrop(SimpleUISlot dragObect, SimpleUISlot dropObject);
    }
}
