/*
 * Item data for a chest, adding a capacity to BaseItem.
 */
namespace GALMEZA.Survival.DataBase.GameClasses
{
    public class Chest : BaseItem
    {
        public int Capasity { get; set; }       
    }
}
