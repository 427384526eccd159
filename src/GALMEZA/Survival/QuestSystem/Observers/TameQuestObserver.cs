/*
 * Completes a quest condition when the player tames a target beast. PlayerSignal "Tame" events
 * carry an ID, and if that ID is among the condition's ObjectIDs, the condition is marked complete
 * in one step with "1/1" progress before the quest is told to update. Events with other actions or
 * IDs are ignored.
 */
using GALMEZA.Survival.QuestSystem.Configuration;
using System.Collections.Generic;
using UnityEngine;
using Zenject;

namespace GALMEZA.Survival.QuestSystem.Observers
{
    public class TameQuestObserver : QuestAbstractObserver
    {
        private List<int> _beastTargetID;

        private PlayerSignal _playerSignal;

        #region Zenject

        [Inject]
        private void Construct(PlayerSignal signal)
        {
            _playerSignal = signal;
            _playerSignal.Listen(OnPlayerSignalRecieved);
        }

        private void OnDisable()
        {
            _playerSignal.Unlisten(OnPlayerSignalRecieved);
        }

        #endregion

        #region Class interface

        public override void SetObservableQuest(QuestUnit quest, QuestCondition condition)
        {
            base.SetObservableQuest(quest, condition);
            // The list is held by reference, so changes to the condition's ObjectIDs change which
            // IDs match.
            _beastTargetID = condition.ObjectIDs;
            SetInitialProgress();
        }

        #endregion

        #region QuestAbstractObserver

        protected override void UpdateQuestState()
        {
            // Guards against repeat tames, so nothing is rewritten or notified after completion.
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

        private void OnPlayerSignalRecieved(string action, string value)
        {
            if (action != "Tame")
            {
                return;
            }

            // int.Parse throws when the value is not an integer, so Tame events must carry a
            // numeric ID.
            if (!_beastTargetID.Contains(int.Parse(value)))
            {
                return;
            }

            UpdateQuestState();
        }
    }
}
