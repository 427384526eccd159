namespace GALMEZA.Survival.Farm.UI
{
    /// <summary>
    /// A world object that takes items from the inventory one at a time, e.g. a farm bed or a
    /// tamed animal.
    /// </summary>
    public interface IGameItemReciver
    {
        /// <summary>
        /// Name of the item it wants, also used for its icon.
        /// </summary>
        string DefautIconName();

        bool CheckName(string itemName);

        bool IsReciverActive();

        void ItemMoved();
    }
}
