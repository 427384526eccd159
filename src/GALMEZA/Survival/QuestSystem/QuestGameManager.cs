using UnityEngine;
using GALMEZA.Survival.QuestSystem.Observers;
using Zenject;
using System.Collections.Generic;

namespace GALMEZA.Survival.QuestSystem
{
    /// <summary>
    /// Менеджер квестов. Добавляет, удаляет, обновляет квесты в игре.
    /// </summary>
    public class QuestGameManager : MonoBehaviour
    {
        [Inject]
        private ObserverFactory _observerFactory;

        private List<QuestUnit> _activeQuests = new List<QuestUnit>();

        /// <summary>
        /// Returns the live list; changes made through it raise no events.
        /// </summary>
        public List<QuestUnit> ActiveQuests
        {
            get
            {
                return _activeQuests;
            }
        }

        #region Events
        /// <summary>
        /// The events are static, so subscribers do not need a reference to a manager instance.
        /// </summary>
        public static event System.Action OnValuesChanged;
        public static event System.Action<QuestUnit> OnQuestAdded;
        public static event System.Action<QuestUnit> OnQuestRemoved;
        public static event System.Action<QuestUnit> OnQuestComplete;
        public static event System.Action<QuestUnit> OnQuestUpdate;
        #endregion

        #region Unity API

        /// <summary>
        /// Subscribes to and creates observers for any quests already on the active list.
        /// </summary>
        private void Awake()
        {
            Load();
        }

        #endregion

        #region QuestGameManager interface

        /// <summary>
        /// Adds the quest to active quests.
        /// </summary>
        /// <param name="quest">QuestUnit to add</param>
        /// <returns>Return true if the quest was successfuly added, false if quest null, or on track</returns>
        public bool AddQuest(QuestUnit quest)
        {
            if (quest == null)
            {
                return false;
            }

            // Duplicates are rejected; the check uses List.Contains.
            if (QuestOnTrack(quest))
            {
                return false;
            }

            QuestHelper.Log("Quest added!");
            // The quest is added before the raise, so resubscribing and observer creation include
            // it.
            _activeQuests.Add(quest);
            RaiseOnQuestAdded(quest);
            Save();

            return true;
        }

        /// <summary>
        /// Removes the quest from active quests
        /// </summary>
        /// <param name="quest"> QuestUnit to remove</param>
        /// <returns>Returns true if the quest was successfuly removed, false if quest null, or not on track</returns>
        public bool RemoveQuest(QuestUnit quest)
        {
            if (quest == null || !QuestOnTrack(quest))
            {
                return false;
            }

            QuestHelper.Log("Quest removed");

            quest.OnValuesUpdateUnit -= OnQuestUpdatedHandler;
            _activeQuests.Remove(quest);
            RaiseOnQuestRemoved(quest);
            Save();
            return true;
        }

        /// <summary>
        /// Completes the quest.
        /// </summary>
        /// <param name="quest">Quest to complete.</param>
        /// <returns>Returns true if the quest was successfuly completed, false if quest is null, or QuestState==(Complete|Rewarded)</returns>
        public bool CompleteQuest(QuestUnit quest)
        {
            if (quest == null || quest.State == QuestState.Complete || quest.State == QuestState.RewardApplied)
            {
                return false;
            }

            QuestHelper.Log("quest completed!");

            // A completed quest stays on the active list until it is removed.
            quest.SetState(QuestState.Complete);
            RaiseOnQuestComplete(quest);
            Save();

            return true;
        }

        /// <summary>
        /// Applies the reward for a passed quest, invokes applyReward() for every reward
        /// </summary>
        /// <param name="quest"> Quest to pick a reward for completed quest</param>
        /// <returns>Returns true if the reward was successfuly picked, false if quest state is not "Completed" or quest already rewarded</returns>
        public bool ApplyReward(QuestUnit quest)
        {
            // Only quests in the Complete state pass this check.
            if (quest == null || quest.State != QuestState.Complete || quest.State == QuestState.RewardApplied)
            {
                return false;
            }

            QuestHelper.Log("Apply reward");

            // All rewards are applied before the state changes; if a reward throws, the quest
            // stays Complete.
            foreach (Rewards.RewardItem reward in quest.Rewards)
            {
                reward.ApplyReward();
            }
            quest.SetState(QuestState.RewardApplied);
            Save();

            return true;
        }

        /// <summary>
        /// Check if the quest is on track
        /// </summary>
        /// <param name="quest">Quest to check</param>
        /// <returns>True if quest is on track, false otherwise.</returns>
        public bool QuestOnTrack(QuestUnit quest)
        {
            return _activeQuests.Contains(quest);
        }

        /// <summary>
        /// Gets the quest by an identifier.
        /// </summary>
        /// <param name="id">Quest identifier.</param>
        /// <returns>Qiest if exists, null otherwise.</returns>
        public QuestUnit GetQuest(int id)
        {
            QuestUnit result = _activeQuests.Find(a => a.ID == id);
            if (result != null)
            {
                return result;
            }
            else
            {
                Debug.Log("unable to find quest!");
                return null;
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Создает обсерверы квестов
        /// </summary>
        private void CreateQuestObservers()
        {
            if (_activeQuests == null)
            {
                return;
            }

            foreach (QuestUnit quest in _activeQuests)
            {
                // Quests in the Complete state get no observers.
                if (quest.State == QuestState.Complete)
                {
                    continue;
                }

                CreateQuestObserver(quest);
            }
        }

        private void CreateQuestObserver(QuestUnit quest)
        {
            for (int i = 0; i < quest.Conditions.Count; i++)
            {
                Configuration.QuestCondition condition = quest.Conditions[i];

                // The name is unique per quest, action and condition index, for example
                // "!QuestObserver5Eat0"; GameObject.Find uses it to detect observers that already
                // exist.
                string objName = string.Format("!QuestObserver{0}{1}{2}", quest.ID, condition.QuestAction.ToString(), i);

                // A condition that already has its observer is skipped; the later ones are still checked.
                if (GameObject.Find(objName) != null)
                {
                    continue;
                }

                QuestAbstractObserver observer = _observerFactory.GetObserver(condition, quest, objName);
                // Observers are parented to the manager so they share its lifetime.
                observer.transform.SetParent(this.transform);
            }
        }

        private void SubscribeToQuests()
        {
            if (_activeQuests == null)
            {
                return;
            }

            foreach (QuestUnit unit in _activeQuests)
            {
                unit.OnValuesUpdateUnit += OnQuestUpdatedHandler;
            }
        }

        private void UnsubscribeToQuests()
        {
            if (_activeQuests == null)
            {
                return;
            }

            foreach (var unit in _activeQuests)
            {
                unit.OnValuesUpdateUnit -= OnQuestUpdatedHandler;
            }
        }

        private void RaiseOnValuesChanged()
        {
            if (OnValuesChanged != null)
            {
                OnValuesChanged();
            }
        }

        private void RaiseOnQuestAdded(QuestUnit quest)
        {
            // Unsubscribing first keeps every quest at exactly one handler.
            UnsubscribeToQuests();
            SubscribeToQuests();
            CreateQuestObservers();

            if (OnQuestAdded != null)
            {
                OnQuestAdded(quest);
            }
        }

        private void RaiseOnQuestRemoved(QuestUnit quest)
        {
            UnsubscribeToQuests();
            SubscribeToQuests();

            if (OnQuestRemoved != null)
            {
                OnQuestRemoved(quest);
            }
        }

        private void RaiseOnQuestComplete(QuestUnit quest)
        {
            UnsubscribeToQuests();
            SubscribeToQuests();

            if (OnQuestComplete != null)
            {
                OnQuestComplete(quest);
            }
        }

        /// <summary>
        /// Runs again after a scene load; observers found by name are not created twice.
        /// </summary>
        private void OnLevelWasLoaded(int level)
        {
            CreateQuestObservers();
        }

        #endregion

        #region Events handlers

        private void OnQuestUpdatedHandler(QuestUnit quest)
        {
            Save();

            bool isComplete = true;
            // Every condition must be complete. With no conditions, isComplete stays true and the
            // quest completes at once.
            for (int i = 0; i < quest.Conditions.Count; i++)
            {
                isComplete &= quest.IsComplete(quest.Conditions[i]);
            }

            if (isComplete)
            {
                CompleteQuest(quest);
            }
            OnQuestUpdate?.Invoke(quest);
        }

        #endregion

        #region Serialization

        private void Save()
        {
        }

        /// <summary>
        /// Подписывается на квесты и создает их обсерверы.
        /// </summary>
        private void Load()
        {
            // Subscribes first, so observer updates reach OnQuestUpdatedHandler.
            SubscribeToQuests();
            CreateQuestObservers();
        }

        #endregion
    }
}
