/*
 * Arms an AI character with a random weapon on start. Initialize loads every weapon-type entry
 * from the balance table, and Equip must run after it. Equip keeps weapons with nonzero damage
 * whose id is the result of a recipe available at the player's level. It picks one of them at
 * random, shows it through the visual controller and copies its range, damage and defense
 * penetration into the AI's data.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using GALMEZA.Survival.DataBase.GameClasses;
using GALMEZA.Survival.Person.Level;
using GALMEZA.Portable.Singletons;
using GALMEZA.Survival.AI;
using GALMEZA.Survival.Craft;
using GALMEZA.Survival.DataBase;
using GALMEZA.Servicies.Database;

namespace GALMEZA.Survival.Person.Equip
{

    public class PresetedEquipManager : MonoBehaviour
    {
        public EquipVisualController _VisualController;
        public SmartAI _aiToSetup;
        public List<Weapon> allWeapons;

        [ContextMenu("Init")]
        public void Reset()
        {
            _VisualController = GetComponent<EquipVisualController>();
            _aiToSetup = GetComponent<SmartAI>();

            // Running Initialize from Reset fills allWeapons in the editor as well, so the Equip
            // Random menu item has a list to pick from.
            Initialize();
        }

        void Start()
        {
            Initialize();
            Equip();
        }

        public void Initialize()
        {
            allWeapons = DataBaseManager.BalanceDataBase.GetTable<Weapon, UltimateData>()
                .Where(x => x.Id.ToItemType() == ItemTypes.Weapon)
                .ToList();
        }

        [ContextMenu("Equip Random")]
        public void Equip()
        {
            if(allWeapons.Count == 0)
            {
                Debug.LogError("Initialize Weapons First");
            }

            // Level 2 is used when no PlayerLevelManager instance exists.
            int level = 2;
            if (SingletonMonoBehaviour<PlayerLevelManager>.Instance)
            {
                level = (int)SingletonMonoBehaviour<PlayerLevelManager>.Instance.GetLevel();
            }

            var recepies = CraftManager.GetAvalibleRecepiesByLevel(level);

            var equip = allWeapons.Where(x => x.Damage != 0 && recepies.Any(c => c.ResultId == x.Id)).PeekRandom();
            // No weapon matched the level's recipes, so nothing is equipped and the AI data stays
            // unchanged.
            if (equip == null)
            {
                return;
            }

            _VisualController.EquipWeapon(equip);

            _aiToSetup.Data.AttackDistance = equip.AttackRange;
            _aiToSetup.Data.DamageScores = (int)equip.Damage;
            _aiToSetup.Data.DefensePenetration = (int)equip.DefensePenetration;
        }
    }

}
