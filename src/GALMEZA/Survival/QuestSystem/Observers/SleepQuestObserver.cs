/*
 * Completes a quest condition the first time the player sleeps. Any PlayerSignal "Sleep" event,
 * whatever its value, writes full progress and c_complete, then tells the quest to update its
 * progress.
 */
using GALMEZA.Survival.QuestSystem.Configuration;
using UnityEngine;
using Zenject;

namespace GALMEZA.Survival.QuestSystem.Observers
{
    public class SleepQuestObserver : QuestAbstractObserver
    {
        private PlayerSignal _playerSignal;

        #region Zenject

        [Inject]
        private void Construct(PlayerSignal signal)
        {
            _playerSignal = signal;
            // Listening starts at injection, so the quest must be bound before a Sleep event is
            // handled; the factory does this right after creation.
            _playerSignal.Listen(OnPlayerActionHandler);
        }

        private void OnDisable()
        {
            _playerSignal.Unlisten(OnPlayerActionHandler);
        }

        #endregion

        #region Class interface

        public override void SetObservableQuest(QuestUnit quest, QuestCondition condition)
        {
            base.SetObservableQuest(quest, condition);
            SetInitialProgress();
        }

        #endregion

        #region QuestAbstractObserver

        protected override void UpdateQuestState()
        {
            // Once the quest or this condition is complete, later Sleep events change nothing.
            if (IsQuestCompleted() || IsConditionCompleted())
            {
                return;
            }

            WriteProgress(string.Format("{0}/{1}", 1, 1));
            WriteProgressPercent(1);
            WritePair("c_complete", "1");

            QuestHelper.Log("Update quest observer for quest{0} my observer type:{1}", _observableQuest.ID, _observableCondition.QuestAction);
            _observableQuest.UpdateProgress();
        }

        #endregion

        private void OnPlayerActionHandler(string action, string value)
        {
            if (action != "Sleep")
            {
                return;
            }

            UpdateQuestState();
        }
    }
}
