/*
 * Save row for a tamed animal, kept in its own table, holding the creature fields plus hunger and
 * the GameObject name. SmartAIGroup reads this table on load and destroys any group member whose
 * id has a row here.
 */
using SQLite4Unity3d;

namespace GALMEZA.Survival.AI.Tame
{
    [Table("TamedAnimalState")]
    public class TamedAnimalSaveData : SmartAISaveData {

        public TamedAnimalSaveData() : base() {}
        public TamedAnimalSaveData(SmartAITame tame) : base (tame.Entity){  
            BeastHungerLevel = tame.Hunger.CurrentValue;
            PrefabName = tame.gameObject.name;
        }

        public void SetSnapshot(SmartAITame animalToTame) {
            SetSnapshot(animalToTame.Entity);
            animalToTame.Hunger.CurrentValue = BeastHungerLevel;
        }

        public float BeastHungerLevel { get; set; }
        public string PrefabName { get; set; }
    }
}
