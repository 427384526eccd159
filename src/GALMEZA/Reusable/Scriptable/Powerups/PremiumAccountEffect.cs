/*
 * Continuous effect that adds a share of every experience gain. ApplyTo registers the effect
 * through the base class, finds PlayerLevelManager on the target, refreshes its UI, and subscribes
 * to the static OnExperienceAdd event. From then on, each gained amount f adds f *
 * ExperiencePercents more. IsComplete is always false, so the manager never exits this effect on
 * its own. Revert and Exit both unsubscribe, and Exit also deletes a prefs key named after the
 * instance id.
 */
using GALMEZA.Portable.Singletons;
using GALMEZA.SaveSystem;
using GALMEZA.SaveSystem.Database;
using GALMEZA.Survival.Person;
using GALMEZA.Survival.Person.Level;
using UnityEngine;

namespace GALMEZA.Reusable.Scriptable.Powerups
{
    [CreateAssetMenu(menuName = "ScriptableObjects/Effects/PremiumAccount Effect")]
    public class PremiumAccountEffect : SimpleContiniousEffect , IEffectDescription
    {
        /// <summary>
        /// Used as a multiplier: 0.5 means half as much again.
        /// </summary>
        public float ExperiencePercents;

        private PlayerLevelManager _effected;

        [SerializeField]
        private Sprite _icon;

        [SerializeField]
        private string _name;

        [SerializeField]
        private string _description;

        public override void ApplyTo(GameObject go)
        {
            base.ApplyTo(go);
            Load();
            // The target must carry PlayerLevelManager, because UpdateUI is called on the result
            // directly.
            _effected = go.GetComponent<PlayerLevelManager>();
            _effected.UpdateUI();
            // The handler is static; Revert detaches it first, so applying twice subscribes once.
            PlayerLevelManager.OnExperienceAdd += this.ListenReciveExperience;
        }

        public override void Revert()
        {
            base.Revert();
            PlayerLevelManager.OnExperienceAdd -= this.ListenReciveExperience;
        }

        public override void Save()
        {
        }

        public override void Load()
        {

        }

        public override void Delete()
        {
            DataBasePrefs.DeleteKey(GetInstanceID().ToString());
        }

        public override void Exit()
        {
            PlayerLevelManager.OnExperienceAdd -= this.ListenReciveExperience;
            Delete();
        }

        private void ListenReciveExperience(float f)
        {
            // For example, with ExperiencePercents 0.5, a gain of 100 adds another 50.
            _effected.Experience += f * ExperiencePercents;
        }

        public override void Execute()
        {

        }

        public override bool IsComplete
        {
            get { return false; }
        }

        public Sprite Icon
        {
            get { return _icon; }
            set { _icon = value; }
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public string Description
        {
            get { return string.Empty; }
            set { _description = value; }
        }
    }
}
