/*
 * Turns player stat changes into quest trigger events. Trigger keys that contain "Stats" are
 * gathered from every quest giver config. Each key has the form name|threshold|flag, for example
 * "StatsHealth|30|false". On each stat change every gathered key is split into these parts, and
 * keys whose name matches that stat are tested. A key whose threshold is crossed in the stated
 * direction is fired as an event name through the player signal. OnEnable and OnDisable pair the
 * subscriptions to the four stat events and to the config-loaded event.
 */
using Zenject;
using GALMEZA.Survival.QuestSystem.Configuration;
using GALMEZA.Survival.QuestSystem.Data;
using GALMEZA.Survival.Person;
using GALMEZA.Reusable;
using System.Collections.Generic;
using System;
using UnityEngine;

namespace GALMEZA.Survival.QuestSystem
{
    public class QuestPlayerStatsChecker : MonoBehaviour
    {
        [Inject]
        private QuestDataController _dataController;
		[Inject]
		private PlayerSignal _playerSignal;

		/// <summary>
		/// Only the keys matter here; the configured bool values are stored but no check reads
		/// them. Keys are split on '|' into name, integer threshold and a "true"/"false" direction
		/// flag, and a key missing a part throws when parsed.
		/// </summary>
		private Dictionary<string, bool> _triggers = new Dictionary<string, bool>();
		private char[] _separator = { '|' };

		private void OnEnable()
		{
            PlayerStats.OnHealthChange += CheckHealth;
            PlayerStats.OnHungerChange += CheckHunger;
            PlayerStats.OnEnergyChange += CheckEnergy;
            PlayerStats.OnThirstChange += CheckThirst;
            _dataController.OnConfigsLoaded += TakeTriggerConfigs;
        }

		private void OnDisable()
		{
            PlayerStats.OnHealthChange           -= CheckHealth;
            PlayerStats.OnHungerChange           -= CheckHunger;
            PlayerStats.OnEnergyChange           -= CheckEnergy;
            PlayerStats.OnThirstChange           -= CheckThirst;
            _dataController.OnConfigsLoaded      -= TakeTriggerConfigs;
		}

		/// <summary>
		/// Runs at injection and again whenever the data controller reports loaded configs. Keys
		/// already gathered are skipped, so repeated runs add nothing twice.
		/// </summary>
		[Inject]
		private void TakeTriggerConfigs()
		{
			for (int i = 0; i < _dataController.QuestGivers.Count; ++i)
			{
				QuestGiverConfig giver = _dataController.QuestGivers[i];
				
				foreach (KeyValuePair<string, bool> pair in giver.Triggers)
				{
					if (pair.Key.Contains("Stats") && !_triggers.ContainsKey(pair.Key))
					{
						_triggers.Add(pair.Key, pair.Value);
					}
				}
			}
		}

        /// <summary>
        /// Tests only keys whose name part is "StatsHealth" against health.Percents. A matching key
        /// is re-fired on every health change while the condition holds. The IsCritical flag plays
        /// no part.
        /// </summary>
        private void CheckHealth(RangedFloatValue health, bool IsCritical)
        {
            if (_triggers == null) return;

            foreach (KeyValuePair<string, bool> pair in _triggers)
            {
                string[] keys = pair.Key.Split(_separator);
                bool compare = Convert.ToBoolean(keys[2]);

                switch (keys[0])
                {
                    case "StatsHealth":
                        if (DoCheck(int.Parse(keys[1]), compare, health.Percents))
                        {
                            _playerSignal.Fire(pair.Key, string.Empty);
                        }

                        break;
                }
            }
        }

        /// <summary>
        /// Same scheme as CheckHealth, for keys named "StatsFood" against the hunger percent.
        /// </summary>
        private void CheckHunger(RangedFloatValue hunger, bool IsCritical)
        {
            if (_triggers == null) return;

            foreach (KeyValuePair<string, bool> pair in _triggers)
            {
                string[] keys = pair.Key.Split(_separator);
                bool compare = Convert.ToBoolean(keys[2]);

                switch (keys[0])
                {
                    case "StatsFood":
                        if (DoCheck(int.Parse(keys[1]), compare, hunger.Percents))
                        {
                            _playerSignal.Fire(pair.Key, string.Empty);
                        }

                        break;
                }
            }
        }


        /// <summary>
        /// Same scheme as CheckHealth, for keys named "StatsWater" against the thirst percent.
        /// </summary>
        private void CheckThirst(RangedFloatValue thirst, bool IsCritical)
        {
            if (_triggers == null) return;

            foreach (KeyValuePair<string, bool> pair in _triggers)
            {
                string[] keys = pair.Key.Split(_separator);
                bool compare = Convert.ToBoolean(keys[2]);

                switch (keys[0])
                {
                    case "StatsWater":
                        if (DoCheck(int.Parse(keys[1]), compare, thirst.Percents))
                        {
                            _playerSignal.Fire(pair.Key, string.Empty);
                        }

                        break;
                }
            }
        }

        /// <summary>
        /// Same scheme as CheckHealth, for keys named "StatsEnergy" against the energy percent.
        /// </summary>
        private void CheckEnergy(RangedFloatValue energy, bool IsCritical)
        {
            if (_triggers == null) return;

            foreach (KeyValuePair<string, bool> pair in _triggers)
            {
                string[] keys = pair.Key.Split(_separator);
                bool compare = Convert.ToBoolean(keys[2]);

                switch (keys[0])
                {
                    case "StatsEnergy":
                        if (DoCheck(int.Parse(keys[1]), compare, energy.Percents))
                        {
                            _playerSignal.Fire(pair.Key, string.Empty);
                        }

                        break;
                }
            }
        }

        /// <summary>
        /// Tests "StatsHealth", "StatsEat" and "StatsWater" keys against values passed in directly
        /// rather than from a stat event. It has no energy case.
        /// </summary>
        private void CheckStats(float Energy, float Eat, float Health, float Water)
		{
            if (_triggers == null) return;

			foreach (KeyValuePair<string, bool> pair in _triggers)
			{
                string[] keys = pair.Key.Split(_separator);
                bool compare = Convert.ToBoolean(keys[2]);

                switch (keys[0])
                {
                    case "StatsHealth":
                        if (DoCheck(int.Parse(keys[1]), compare, Health))
                        {
                            _playerSignal.Fire(pair.Key, string.Empty);
                        }

                        break;
                    case "StatsEat":
                        if (DoCheck(int.Parse(keys[1]), compare, Eat))
                        {
                            _playerSignal.Fire(pair.Key, string.Empty);
                        }

                        break;
                    case "StatsWater":
                        if (DoCheck(int.Parse(keys[1]), compare, Water))
                        {
                            _playerSignal.Fire(pair.Key, string.Empty);
                        }

                        break;
                }
			}
		}

        /// <summary>
        /// curStat is a fraction scaled by 100 before comparing. For example, with curStat 0.25 and
        /// threshold 30, a true flag gives 25 &gt; 30, which is false, and a false flag gives 25
        /// &lt; 30, which is true. Both comparisons are strict, so a stat exactly at the threshold
        /// never matches.
        /// </summary>
        private bool DoCheck(float thresholdPercent, bool compare, float curStat)
		{
			if (compare)
			{
                return curStat * 100f > thresholdPercent;
			}
			else
			{
                return curStat * 100f < thresholdPercent;
			}
		}
    }
}
