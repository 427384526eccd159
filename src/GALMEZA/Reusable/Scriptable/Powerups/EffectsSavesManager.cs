/*
 * Saves and restores which continuous effects are active. On save, it joins the HandlerId of every
 * effect held by GameEffectsManager into one comma-separated string, writes it under "EFFECTS_ID",
 * and then lets each effect save itself. On load, it splits that string and looks each id up in
 * _possibleEffects. It reapplies each match to the player object and then calls its Load. Both
 * handlers are subscribed only while the component is enabled.
 */
using GALMEZA.Survival.Person;
using GALMEZA.Survival.SaveLoadModule;
using GALMEZA.SaveSystem.Database;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace GALMEZA.Reusable.Scriptable.Powerups
{
    public class EffectsSavesManager : MonoBehaviour, ISaveObject
    {
        /// <summary>
        /// This list is the only lookup used on load, so a saved id with no asset here is logged
        /// and skipped.
        /// </summary>
        [SerializeField]
        private List<SimpleContiniousEffect> _possibleEffects = new List<SimpleContiniousEffect>();

        public void OnEnable()
        {
            SaveController.OnSave += OnSaveHandler;
            SaveController.OnLoad += OnLoadHandler;
        }

        public void OnDisable()
        {
            SaveController.OnSave -= OnSaveHandler;
            SaveController.OnLoad -= OnLoadHandler;
        }

        public void OnSaveHandler(int id)
        {
            var effects = GameEffectsManager.Instance.GetEffects();
            // For example, ids "12" and "40" become "12,40". An empty effect list writes an empty
            // string, which the load handler treats as nothing to restore.
            var ids = string.Join(",", effects.Select(x => x.HandlerId).ToArray());

            DataBasePrefs.WriteKey("EFFECTS_ID", ids);

            foreach (var effect in effects)
            {
                effect.Save();
            }
        }

        public void OnLoadHandler(int id)
        {
            if (!DataBasePrefs.HasKey("EFFECTS_ID"))
            {
                return;
            }
            var data = DataBasePrefs.GetKey<string>("EFFECTS_ID");
            if (string.IsNullOrEmpty(data))
            {
                return;
            }
            var splited = data.Split(',');
            Debug.Log("[EffectsSavesManager] -> Loaded: " + data + "; Splited Count " + splited.Length);
            for (int i = 0; i < splited.Length; i++)
            {
                // If two assets share a HandlerId, the first one in the list wins.
                var e = this._possibleEffects.FirstOrDefault(x => x.HandlerId == splited[i]);

                if (e == null)
                {
                    Debug.LogError("[EffectsSavesManager] Cant Load " + splited[i]);
                    continue;
                }
                // ApplyTo comes first because the base implementation registers the effect with
                // GameEffectsManager before the effect's own Load runs.
                e.ApplyTo(PlayerStats.Instance.gameObject);
                e.Load();
            }
        }
    }
}
