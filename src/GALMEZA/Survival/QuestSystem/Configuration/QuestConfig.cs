/*
 * Plain data classes that quest and quest giver definitions are deserialized into by
 * DummyDataService. A QuestConfig holds its conditions and rewards, and each QuestCondition
 * carries the action type, target ids and free-form string data that the observers read, such as
 * "Count" and "Level".
 */
using System.Collections.Generic;
using UnityEngine;
using GALMEZA.Survival.QuestSystem.Rewards;
using GALMEZA.Survival.QuestSystem;

namespace GALMEZA.Survival.QuestSystem.Configuration
{
    public class QuestConfig
    {
        public int ID;
        public bool IsRepeatable;
        public List<QuestCondition> Conditions;
        public List<RewardItem> Rewards = new List<RewardItem>();
        /// <summary>
        /// When the JSON lacks this field, the initializer's value stays.
        /// </summary>
        public Dictionary<string, string> AdditionalData = new Dictionary<string, string>() { { "key", "value" } };
        public Dictionary<string, string> LocalizationKeys = new Dictionary<string, string>() { { "TITLE", "NAME" }, };
    }

    public class QuestGiverConfig
    {
        public int QuestID;
        public Dictionary<string, bool> Triggers;
    }

    public class QuestCondition
    {
        public ActionType QuestAction;
        public List<int> ObjectIDs;
        public Dictionary<string, string> AdditionalData;

        /// <summary>
        /// AdditionalData has no initializer, so it must be non-null before this is called; a
        /// missing "progress" key gives an empty string.
        /// </summary>
        public virtual string GetProgress()
        {
            string progress = string.Empty;
            if (AdditionalData.ContainsKey("progress"))
            {
                progress = AdditionalData["progress"];
            }
            return progress;
        }

        /// <summary>
        /// Same lookup as GetProgress for the "SpriteName" key, with an empty string when absent.
        /// </summary>
        public virtual string GetSpriteName()
        {
            string spriteName = string.Empty;
            if (AdditionalData.ContainsKey("SpriteName"))
            {
                spriteName = AdditionalData["SpriteName"];
            }
            return spriteName;
        }
    }
}
