/*
 * Completes a quest condition once the player opens a specific menu. It listens to
 * EventAggregatorSignal, and on an "OpenMenu" event compares the aggregator's stored value for
 * that event with the menu name taken from the condition's "Name" entry. On a match it marks the
 * condition complete in one step.
 */
using GALMEZA.Survival.QuestSystem.Configuration;
using UnityEngine;
using Zenject;

namespace GALMEZA.Survival.QuestSystem.Observers
{
    public class OpenMenuQuestObserver : QuestAbstractObserver
    {
        private EventAggregatorSignal _signal;
        private EventAggregator _aggregator;

        private string _menuName;

        #region Zenject

        [Inject]
        private void Construct(EventAggregatorSignal signal, EventAggregator aggregator)
        {
            _signal = signal;
            _aggregator = aggregator;
            // Subscribing at injection means events are heard before SetObservableQuest runs; the
            // factory binds the quest immediately after creation.
            _signal.Listen(OnEventRecieved);
        }

        #endregion

        #region Unity API

        private void OnDisable()
        {
            // Unity calls OnDisable before destruction too, so the signal stops calling into this
            // observer once it is disabled or destroyed.
            _signal.Unlisten(OnEventRecieved);
        }

        #endregion

        #region Class interface

        public override void SetObservableQuest(QuestUnit quest, QuestCondition condition)
        {
            base.SetObservableQuest(quest, condition);
            // A missing "Name" entry is stored as an empty string, and then only an "OpenMenu"
            // event whose stored value is empty matches.
            _menuName = GetAdditionalValue("Name", string.Empty);

            SetInitialProgress();
        }

        #endregion

        #region QuestAbstractObserver

        protected override void UpdateQuestState()
        {
            // This guard keeps a repeated event from rewriting progress and notifying the quest
            // again after it is done.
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

        private void OnEventRecieved(string action)
        {
            if (action != "OpenMenu")
            {
                return;
            }

            // The signal carries only the action name, so the menu identity is read back from the
            // aggregator.
            if (_aggregator.GetEventValue(action) != _menuName)
            {
                return;
            }

            UpdateQuestState();
        }
    }
}
