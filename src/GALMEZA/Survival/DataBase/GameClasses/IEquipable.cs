using GALMEZA.Survival.Enums;

namespace GALMEZA.Survival.DataBase.GameClasses
{
    /// <summary>
    /// Balance data of an item that is worn in an equipment slot and wears out.
    /// </summary>
    public interface IEquipable
    {
        EquipReference EquipReference { get; }

        int Durability { get; }
    }
}
