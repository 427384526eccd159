/*
 * Adds received item amounts toward the target in the "Count" value whenever a GetItem inventory
 * event names a listed id. UpdateQuestState adds the pending amount to the stored progress, clamps
 * it to the target, writes text, percent and the completion flag, and refreshes the quest.
 */
using System.Collections.Generic;
using System.Linq;
using GALMEZA.Survival.DataBase.GameClasses;
using GALMEZA.Survival.QuestSystem.Configuration;
using GALMEZA.Survival.QuestSystem.Rewards;
using UnityEngine;
using Zenject;

namespace GALMEZA.Survival.QuestSystem.Observers
{
	public class GetItemQuestObserver:QuestAbstractObserver
	{
		List<int> _objectID;
		int _targetCount;
		int _recievedCount;
		InventorySignal _invSignal;

		[Inject]
		void Construct(InventorySignal signal)
		{
			_invSignal = signal;
			_invSignal.Listen(OnInventoryHandler);
		}

		public override void SetObservableQuest(QuestUnit quest, QuestCondition condition)
		{
			base.SetObservableQuest(quest, condition);
			_objectID = condition.ObjectIDs;
			// Falls back to "0" when no Count is given.
			_targetCount = int.Parse(GetAdditionalValue("Count", 0.ToString()));
			SetInitialProgress();
		}

		protected override void SetInitialProgress()
		{
			base.SetInitialProgress();

			WriteProgress(string.Format("{0}/{1}", 0, _targetCount));
		}

		protected override void UpdateQuestState()
		{
			if (IsQuestCompleted()||IsConditionCompleted()) return;

			var observerKey = "o_getItem"+_objectID;
			var progress = GetAdditionalValue(observerKey, 0.ToString());

			int currentProgress = int.Parse(progress);
			// Example: stored 4, received 3, target 6 gives Clamp(7, 0, 6) = 6.
			currentProgress = Mathf.Clamp(currentProgress + _recievedCount, 0, _targetCount);
			// Cleared so the same amount is not added twice.
			_recievedCount = 0;
			WritePair(observerKey, currentProgress.ToString());
			WriteProgress(string.Format("{0}/{1}", currentProgress, _targetCount));
			WriteProgressPercent((float)currentProgress / (float)_targetCount);

			if (currentProgress >= _targetCount)
			{
				WritePair("c_complete", 1.ToString());
			}

			QuestHelper.Log("Update quest observer for quest{0} my observer type:{1}",_observableQuest.ID,_observableCondition.QuestAction);

			_observableQuest.UpdateProgress();
		}

		void OnInventoryHandler(string action, string id, string count)
		{
			if (action != EventConstants.Inventory.GET_ITEM) return;

			var itemId = int.Parse(id);
			if (!_objectID.Contains(itemId)) return;

			int value = int.Parse(count);
			// Zero or negative amounts are skipped, so removals never lower progress.
			if (value <= 0) return;

			_recievedCount = value;

			UpdateQuestState();

		}
	}
}
