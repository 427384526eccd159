/*
 * Loads the quest list and the quest giver list synchronously from two JSON text assets under
 * Unity Resources, hands them back through the ref parameters and then runs the callback. The
 * callback runs before Load returns, so both collections are filled by the time it fires.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Newtonsoft.Json;
using GALMEZA.Survival.QuestSystem.Configuration;
using UnityEngine;

namespace GALMEZA.Survival.QuestSystem.Data
{
    public class DummyDataService : IDataService
    {
        string _resPath = string.Empty;
        string _questGiversPath = string.Empty;

        /// <summary>
        /// Index 0 is the quest config path and index 1 the quest giver path; the list needs at
        /// least two entries.
        /// </summary>
        public DummyDataService(List<string> resourcesPath)
        {
            _resPath = resourcesPath[0];
            _questGiversPath = resourcesPath[1];
        }

        public void Load(ref ReadOnlyCollection<QuestConfig> configurationList, ref ReadOnlyCollection<QuestGiverConfig> questGivers, System.Action completeCallback)
        {
            // A missing asset gives null here, and reading text then throws before the quest
            // collection is assigned.
            var jsonTextFile = Resources.Load<TextAsset>(_resPath);
            var itemsList = JsonConvert.DeserializeObject<List<QuestConfig>>(jsonTextFile.text);
            configurationList = new ReadOnlyCollection<QuestConfig>(itemsList);

            jsonTextFile = Resources.Load<TextAsset>(_questGiversPath);
            var questGiversList = JsonConvert.DeserializeObject<List<QuestGiverConfig>>(jsonTextFile.text);
            questGivers = new ReadOnlyCollection<QuestGiverConfig>(questGiversList);

            // Runs only after both collections are assigned.
            if (completeCallback != null) { completeCallback(); }
        }
    }
}
