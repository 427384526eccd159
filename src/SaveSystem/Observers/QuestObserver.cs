/*
 * Saves and restores quest progress under the key "QUEST_OBSERVER". Saving serializes a
 * QuestSnapshot of active and completed quests. Loading copies each saved quest's data and state
 * onto the tracker's quest with the same ID, re-adds unrewarded quests to the quest manager, and
 * marks completed IDs in the tracker. Loading is skipped for a new game or missing data.
 */
using Newtonsoft.Json;
using GALMEZA.SaveSystem.Database;
using GALMEZA.Survival.QuestSystem;
using GALMEZA.Survival.SaveLoadModule;
using System.Collections.Generic;

namespace SaveSystem.Observers
{
    /// <summary>
    /// Обзервер квестов. Отвечает за сохранение квестов в базу
    /// слушает сигналы сохранения из SaveController
    /// </summary>
    public class QuestObserver : AbstractObserver
    {
        private QuestTracker _tracker;
        private QuestGameManager _questManager;

        private QuestSnapshot _snapshot;

        public QuestObserver(QuestTracker tracker, QuestGameManager questManager)
        {
            _tracker = tracker;
            _questManager = questManager;
            OnLoadHandler(GALMEZA.Survival.SaveLoadModule.SaveController.GlobalSaveId);
        }

        protected override string SAVE_KEY
        {
            get { return "QUEST_OBSERVER"; }
        }

        protected override void OnLoadHandler(int Id)
        {
            if (GALMEZA.Survival.SaveLoadModule.SaveController.IsNewGame)
            {
                return;
            }

            string data = DataBasePrefs.GetKey<string>(SAVE_KEY);
            if (string.IsNullOrEmpty(data))
            {
                return;
            }

            _snapshot = JsonConvert.DeserializeObject<QuestSnapshot>(data);
            ApplySnapshot();
        }

        protected override void OnSaveHandler(int saveID)
        {
            _snapshot = new QuestSnapshot(_tracker, _questManager);
            DataBasePrefs.WriteKey<string>(SAVE_KEY, _snapshot.GetData());
        }

        protected override void ApplySnapshot()
        {
            if (_snapshot == null)
            {
                return;
            }

            if (!_snapshot.Quests.IsNullOrEmpty())
            {
                foreach (GALMEZA.Survival.QuestSystem.Configuration.QuestConfig q in _snapshot.Quests)
                {
                    QuestUnit qu = _tracker.GetQuest(q.ID);
                    // Copying into new dictionaries keeps the live quest from sharing storage with
                    // the deserialized snapshot.
                    qu.AdditionalData = new Dictionary<string, string>(q.AdditionalData);
                    // Conditions are matched by index, so the saved quest needs at least as many
                    // conditions as the tracker's quest, in the same order.
                    for (int i = 0; i < qu.Conditions.Count; i++)
                    {
                        qu.Conditions[i].AdditionalData = new Dictionary<string, string>(q.Conditions[i].AdditionalData);
                    }

                    // A missing ID in QuestStates throws KeyNotFoundException. The state is set
                    // before AddQuest because the manager creates observers on add but skips
                    // quests that are already Complete.
                    qu.SetState(_snapshot.QuestStates[qu.ID]);

                    if (qu.State != QuestState.RewardApplied)
                    {
                        // Complete but unrewarded quests rejoin the active list so their reward
                        // can still be applied; AddQuest ignores a quest that is already tracked.
                        _questManager.AddQuest(qu);
                    }
                }
            }

            if (_snapshot.CompletedQuests != null)
            {
                foreach (int qId in _snapshot.CompletedQuests)
                {
                    _tracker.AddQuestToComplete(qId);
                }
            }
        }

    }
}
