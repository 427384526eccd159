/*
 * Item data for wearable armour, adding an equip reference, durability and stat modifiers to
 * BaseItem; ToString appends the bonus inventory slot count to the base text.
 */
using System;
using GALMEZA.Survival.Enums;

namespace GALMEZA.Survival.DataBase.GameClasses
{
    public class Armour : BaseItem, IEquipable
    {
        public EquipReference EquipReference { get; set; }
        public int Durability { get; set; }       
        public float StaminaFactor { get; set; }        
        public float Defense { get; set; }       
        public float DamageAbsorption { get; set; }      
        public float RunSpeed { get; set; }        
        public int BonusInventorySlots { get; set; }       
        public int BonusQuickSlots { get; set; }

        public override string ToString()
        {
            return base.ToString() + String.Format("[BonusInventorySlots {0}]", BonusInventorySlots);
        }
    }
}
