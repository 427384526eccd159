/*
 * Two IQuestCollection sources for the quest UI. One reads the game manager's active quests and
 * the other reads the tracker's completed IDs. Each call returns a new list, so callers can change
 * it without touching the source.
 */
using GALMEZA.Survival.QuestSystem;
using System.Collections.Generic;

namespace GALMEZA.Survival.UI.Quest
{
    public sealed class ActiveQuestCollection : IQuestCollection
    {
        private QuestGameManager _gameManager;

        public ActiveQuestCollection(QuestGameManager gameManager)
        {
            _gameManager = gameManager;
        }

        public List<QuestUnit> GetCollection()
        {
            List<QuestUnit> result = new List<QuestUnit>();

            foreach (QuestUnit quest in _gameManager.ActiveQuests)
            {
                result.Add(quest);
            }

            return result;
        }
    }

    public sealed class CompletedQuestCollection : IQuestCollection
    {
        private QuestTracker _tracker;

        public CompletedQuestCollection(QuestTracker tracker)
        {
            _tracker = tracker;
        }

        /// <summary>
        /// Each completed ID is resolved through the tracker. An ID with no matching quest adds a
        /// null entry, because GetQuest returns null for it.
        /// </summary>
        public List<QuestUnit> GetCollection()
        {
            List<QuestUnit> result = new List<QuestUnit>();

            foreach (int questID in _tracker.CompletedQuests)
            {
                result.Add(_tracker.GetQuest(questID));
            }

            return result;
        }
    }
}
