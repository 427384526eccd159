/*
 * Completes its condition on the first EquipItem inventory event whose id is listed in the
 * condition's ObjectIDs, writing full progress and the c_complete flag before refreshing the
 * quest.
 */
using System.Collections.Generic;
using System.Linq;
using GALMEZA.Survival.DataBase.GameClasses;
using GALMEZA.Survival.QuestSystem.Configuration;
using Zenject;

namespace GALMEZA.Survival.QuestSystem.Observers
{
	public class EquipQuestObserver:QuestAbstractObserver
	{
		InventorySignal _invSignal;
		List<int> _targetID;

		[Inject]
		void Construct(InventorySignal signal)
		{
			_invSignal = signal;
			_invSignal.Listen(OnInventoryHandler);
		}

		public override void SetObservableQuest(QuestUnit quest, QuestCondition condition)
		{
			base.SetObservableQuest(quest, condition);
			_targetID = condition.ObjectIDs;
			SetInitialProgress();
		}

		void OnDisable()
		{
			_invSignal.Unlisten(OnInventoryHandler);
		}

		protected override void UpdateQuestState()
		{
			if (IsQuestCompleted()||IsConditionCompleted()) return;

			// Full progress is written only here; before the event the display shows whatever the
			// base SetInitialProgress sets.
			WriteProgress(string.Format("{0}/{1}", 1, 1));

			WriteProgressPercent(1);

			WritePair("c_complete", 1.ToString());

			QuestHelper.Log("Update quest observer for quest{0} my observer type:{1}",_observableQuest.ID,_observableCondition.QuestAction);

			_observableQuest.UpdateProgress();
		}

		/// <summary>
		/// The third argument is ignored; equipping is a single yes or no step.
		/// </summary>
		void OnInventoryHandler(string action, string id, string value)
		{
			if (action != EventConstants.Inventory.EQUIP_ITEM) return;
			if (!_targetID.Contains(int.Parse(id))) return;
			UpdateQuestState();
		}
	}
}
