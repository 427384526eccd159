/*
 * Derives progress from the inventory itself rather than from event amounts. It checks once at
 * setup, so items already held count, and again on each GetItem event for a listed id. Other
 * inventory actions do not trigger a check, so using or dropping items leaves the shown progress
 * unchanged until the next GetItem.
 */
using System.Collections.Generic;
using System.Linq;
using GALMEZA.Portable.Singletons;
using GALMEZA.Survival.DataBase.GameClasses;
using GALMEZA.Survival.Inventory;
using GALMEZA.Survival.QuestSystem.Configuration;
using UnityEngine;
using Zenject;


namespace GALMEZA.Survival.QuestSystem.Observers
{
	/// <summary>
	/// Sets progress to the current inventory count of the listed items on every check, including
	/// the first call from setup.
	/// </summary>
	public class HasItemQuestObserver:QuestAbstractObserver
	{
		List<int> _targetID;
		int _targetCount;
		InventorySignal _signal;

		[Inject]
		void Construct(InventorySignal signal)
		{
			_signal = signal;
			_signal.Listen(OnInventoryHandler);
		}

		void OnDisable()
		{
			_signal.Unlisten(OnInventoryHandler);
		}

		public override void SetObservableQuest(QuestUnit quest, QuestCondition condition)
		{
			base.SetObservableQuest(quest, condition);
			// Falls back to "0" when no Count is given.
			_targetCount = int.Parse(GetAdditionalValue("Count",0.ToString()));
			_targetID = condition.ObjectIDs;

			// Checked right away, so a player who already holds enough completes the condition at
			// setup.
			UpdateQuestState();
		}

		protected override void UpdateQuestState()
		{
			if (IsQuestCompleted()||IsConditionCompleted()) return;

			var key = "o_hasItem"+_targetID;
			var data = GetAdditionalValue(key,0.ToString());
			int progress = int.Parse(data);
			int inventoryValue = 0;

            // Sums every matching record, e.g. stacks of 3 and 4 make 7, which a target of 5
            // clamps to 5.
            foreach (var item in AutoSingletonMonoBehaviour<ItemStorageManager>.Instance.inventoryStorage.FilteredRecords(x => _targetID.Contains(x.Id)))
            {
                inventoryValue += item.Count;
            }

            // The progress is the count held now.
            progress = Mathf.Clamp(inventoryValue, 0, _targetCount);
			WritePair(key, progress.ToString());
			WriteProgress(string.Format("{0}/{1}", progress, _targetCount));
			WriteProgressPercent((float)progress / (float)_targetCount);

			if (progress>=_targetCount)
			{
				WritePair("c_complete", 1.ToString());
			}

			QuestHelper.Log("Update quest observer for quest{0} my observer type:{1}",_observableQuest.ID,_observableCondition.QuestAction);

			_observableQuest.UpdateProgress();
		}

		void OnInventoryHandler(string action,string itemID,string count)
		{
			if (action != EventConstants.Inventory.GET_ITEM) return;
			// The event's count is not used; the total is re-read from storage instead.
			if (!_targetID.Contains(int.Parse(itemID))) return;

			UpdateQuestState();
		}
	}
}
