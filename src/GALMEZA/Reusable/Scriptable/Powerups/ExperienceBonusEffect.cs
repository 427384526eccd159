/*
 * Boosts experience gains by a percentage until a stored budget of bonus experience is used up.
 * After ApplyTo, each OnExperienceAdd gain f adds f*ExperiencePercents to the PlayerLevelManager
 * and takes the same amount off Data.LastExperience. IsComplete turns true once that budget is
 * zero or below. Revert unsubscribes and refills the budget from TotalExperience. Save and Load
 * persist the remaining budget under HandlerId, and Exit unsubscribes and deletes the saved value.
 */
using GALMEZA.SaveSystem.Database;
using GALMEZA.Survival.Person.Level;
using UnityEngine;

namespace GALMEZA.Reusable.Scriptable.Powerups
{
    [CreateAssetMenu(menuName = "ScriptableObjects/Effects/Experience Bonus")]
    public class ExperienceBonusEffect : SimpleContiniousEffect , IEffectDescription{
        [SerializeField] private Sprite _icon;
        [SerializeField] private string _name;
        [SerializeField] private ExperienceBonusData _data = new ExperienceBonusData();
        [SerializeField] private string _description = "+{0}% {1}/{2}";
        
        private PlayerLevelManager _effected;

        public ExperienceBonusData Data => _data;
        public Sprite Icon { get => _icon; set => _icon = value; }
        public string Name { get => _name; set => _name = value; }

        public string Description
        {
            // Values 0.25, 37.6 and 100 fill the default template as "+25% 37/100"; the int casts
            // truncate the two amounts.
            get => string.Format(_description, Data.ExperiencePercents*100f, (int)Data.LastExperience, (int)Data.TotalExperience);
            set => _description = value;
        }

        public override void ApplyTo(GameObject go)
        {
            base.ApplyTo(go);
            _effected = go.GetComponent<PlayerLevelManager>();
            _effected.UpdateUI();
            // Each ApplyTo adds one handler to the static event, and Revert and Exit each remove
            // one, so the counts must stay paired to get one bonus per gain.
            PlayerLevelManager.OnExperienceAdd += ListenReciveExperience;
        }

        public override void Revert()
        {
            base.Revert();
            PlayerLevelManager.OnExperienceAdd -= ListenReciveExperience;
            Data.LastExperience = Data.TotalExperience;
        }

        /// <summary>
        /// The save key is the asset's HandlerId, which stays the same from one session to the next.
        /// </summary>
        public override void Save() => GALMEZA.SaveSystem.Database.DataBasePrefs.WriteKey(HandlerId, Data.LastExperience);

        public override void Load()
        {
            if (GALMEZA.SaveSystem.Database.DataBasePrefs.HasKey(HandlerId))
            {
                // With no saved key the budget keeps its serialized value.
                Data.LastExperience =
                    GALMEZA.SaveSystem.Database.DataBasePrefs.GetKey<float>(HandlerId);
            }
        }

        public override void Delete() => GALMEZA.SaveSystem.Database.DataBasePrefs.DeleteKey(HandlerId);

        public override void Exit()
        {
            PlayerLevelManager.OnExperienceAdd -= ListenReciveExperience;
            Delete();
        }

        private void ListenReciveExperience(float f)
        {
            // With ExperiencePercents 0.25, a gain of 40 gives 10 bonus and lowers the budget by
            // 10. The last gain is not capped, so a budget of 5 still yields 10 and ends at -5.
            Data.LastExperience -= f * Data.ExperiencePercents;
            _effected.Experience += f * Data.ExperiencePercents;
        }
        
        public override void Execute()
        {
            
        }
        
        public override bool IsComplete => Data.LastExperience <= 0;
    }
}
