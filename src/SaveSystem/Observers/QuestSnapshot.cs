/*
 * Captures quests for saving: the tracker's completed IDs, the quest manager's active quests plus
 * any completed quests not already among them, and each included quest's state keyed by ID.
 * GetData turns the snapshot into JSON.
 */
using Newtonsoft.Json;
using GALMEZA.Survival.QuestSystem;
using GALMEZA.Survival.QuestSystem.Configuration;
using System.Collections.Generic;

namespace SaveSystem.Observers
{
    /// <summary>
    /// Слепок квестов.
    /// </summary>
    public class QuestSnapshot : AbstractSnapshot
    {
        public HashSet<int> CompletedQuests;
        public List<QuestConfig> Quests;
        public Dictionary<int, QuestState> QuestStates;

        [JsonConstructor]
        public QuestSnapshot()
        {
        }

        public QuestSnapshot(QuestTracker tracker, QuestGameManager questManager)
        {
            CompletedQuests = new HashSet<int>(tracker.CompletedQuests);
            Quests = new List<QuestConfig>();
            QuestStates = new Dictionary<int, QuestState>();

            foreach (QuestUnit q in questManager.ActiveQuests)
            {
                Quests.Add(q);
                // Dictionary.Add throws ArgumentException if two active quests share an ID.
                QuestStates.Add(q.ID, q.State);
            }

            foreach (int questID in tracker.CompletedQuests)
            {
                QuestUnit quest = tracker.GetQuest(questID);
                // Keeps a completed quest that is still active from being added, and its state
                // recorded, a second time.
                if (!Quests.Contains(quest))
                {
                    Quests.Add(quest);
                    QuestStates.Add(quest.ID, quest.State);
                }
            }
        }

        public override string GetData()
        {
            return JsonConvert.SerializeObject(this);
        }
    }
}
