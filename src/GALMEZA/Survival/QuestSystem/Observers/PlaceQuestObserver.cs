/*
 * Counts placements of target objects for a quest condition. Each PlayerSignal "PlaceItem" event
 * whose value parses to an ID in the condition's ObjectIDs increments a counter kept in the
 * condition's AdditionalData. The condition is marked complete when the counter reaches the
 * "Count" entry. Progress is written both as "placed/Count" text and as a fraction.
 */
using GALMEZA.Survival.QuestSystem.Configuration;
using System.Collections.Generic;
using Zenject;

namespace GALMEZA.Survival.QuestSystem.Observers
{
    public class PlaceQuestObserver : QuestAbstractObserver
    {
        private PlayerSignal _playerSignal;

        private List<int> _targetObjectID;
        private int _placeTargetCount;

        #region Zenject

        [Inject]
        private void Construct(PlayerSignal signal)
        {
            _playerSignal = signal;
            _playerSignal.Listen(OnPlayerActionHandler);
        }

        #endregion

        #region Unity API

        private void OnDisable()
        {
            _playerSignal.Unlisten(OnPlayerActionHandler);
        }

        #endregion

        #region Class interface

        public override void SetObservableQuest(QuestUnit quest, QuestCondition condition)
        {
            base.SetObservableQuest(quest, condition);
            _targetObjectID = condition.ObjectIDs;

            // int.Parse throws on a non-numeric Count; a missing entry is stored and read as "0".
            _placeTargetCount = int.Parse(GetAdditionalValue("Count", "0"));

            SetInitialProgress();
        }

        protected override void SetInitialProgress()
        {
            base.SetInitialProgress();
            // Overwrites the base "0/1" text with the real target; for example, Count 3 gives
            // "0/3".
            WriteProgress(string.Format("{0}/{1}", 0, _placeTargetCount));
        }

        #endregion

        #region QuestAbstractObserver

        protected override void UpdateQuestState()
        {
            if (IsQuestCompleted() || IsConditionCompleted())
            {
                return;
            }

            string key = "o_place" + _targetObjectID;
            // The counter is kept in AdditionalData rather than in a field, so it travels with the
            // condition's data.
            string value = GetAdditionalValue(key, "0");

            int amount = int.Parse(value);
            amount++;

            WritePair(key, amount.ToString());
            WriteProgress(string.Format("{0}/{1}", amount, _placeTargetCount));
            // With Count 3, the second placement writes "2/3" and about 0.667, and the third
            // writes "3/3", 1 and c_complete. With Count 0, the float division yields infinity and
            // the first placement completes the condition.
            WriteProgressPercent((float)amount / _placeTargetCount);

            if (amount >= _placeTargetCount)
            {
                WritePair("c_complete", "1");
            }

            QuestHelper.Log("Update quest observer for quest{0} my observer type:{1}", _observableQuest.ID, _observableCondition.QuestAction);
            _observableQuest.UpdateProgress();
        }

        #endregion

        private void OnPlayerActionHandler(string action, string value)
        {
            if (action != "PlaceItem")
            {
                return;
            }

            // A non-numeric value makes int.Parse throw here, before the ID check.
            int placedObject = int.Parse(value);

            if (!_targetObjectID.Contains(placedObject))
            {
                return;
            }

            UpdateQuestState();
        }

    }
}
