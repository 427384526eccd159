/*
 * Item data for consumables, adding food, health, water and energy regeneration to BaseItem;
 * ToString lists only these four values, not the id or name.
 */
using System;

namespace GALMEZA.Survival.DataBase.GameClasses
{
    [Serializable]
    public class Food : BaseItem
    {
        public int FoodRegen { get; set; }       
        public int HealthRegen { get; set; }      
        public int WaterRegen { get; set; }        
        public float EnergyRegen { get; set; } 

        public override string ToString()
        {
            return string.Format("[FoodRegen {0}; HealthRegen {1}; WaterRegen {2}; EnergyRegen {3}]", FoodRegen, HealthRegen, WaterRegen, EnergyRegen);
        }
    }
}
