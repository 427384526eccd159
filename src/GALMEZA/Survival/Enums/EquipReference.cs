namespace GALMEZA.Survival.Enums
{
    /// <summary>
    /// The equipment slot an item is worn in; one item per slot.
    /// </summary>
    public enum EquipReference
    {
        Weapon,
        Supply,
        Head,
        Body,
        Legs,
        Backpack
    }
}
