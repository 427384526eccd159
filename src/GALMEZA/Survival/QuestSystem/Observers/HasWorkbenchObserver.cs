/*
 * Completes its condition when a workbench of the configured type and level is added, matching
 * event names re-broadcast by EventAggregatorSignal against "AddWorkbench{type}|{level}", e.g.
 * type 2 at level 1 gives "AddWorkbench2|1". It also looks the name up in EventAggregator at
 * setup, so a workbench added before the quest started still counts.
 */
using GALMEZA.Survival.QuestSystem.Configuration;
using Zenject;

namespace GALMEZA.Survival.QuestSystem.Observers
{
	public class HasWorkbenchObserver:QuestAbstractObserver
	{
		EventAggregatorSignal _signal;
		EventAggregator _eventAggregator;
		int _workbenchType;
		int _workbenchLevel;
		string _targetEvent;

		[Inject]
		void Construct(EventAggregatorSignal signal,EventAggregator eventAggr)
		{
			_signal = signal;
			_eventAggregator = eventAggr;
			_signal.Listen(OnEventRecieved);
		}

		public override void SetObservableQuest(QuestUnit quest, QuestCondition condition)
		{
			base.SetObservableQuest(quest, condition);
			// Only the first id is used, and ObjectIDs must contain at least one.
			_workbenchType = condition.ObjectIDs[0];
			// Read directly from the condition's data, so a missing "Level" throws.
			_workbenchLevel = int.Parse(condition.AdditionalData["Level"]);

			_targetEvent = string.Format("{0}{1}|{2}", EventConstants.Craft.ADD_WORKBENCH,_workbenchType,_workbenchLevel);

			// Initial progress is written before the replay, so a replayed completion overwrites
			// it.
			SetInitialProgress();

			if (_eventAggregator.IsEventRecived(_targetEvent))
			{
				// Replays the already recorded event through the normal handler.
				OnEventRecieved(_targetEvent);
			}

		}

		void OnDisable()
		{
			_signal.Unlisten(OnEventRecieved);
		}

		protected override void UpdateQuestState()
		{
			if (IsQuestCompleted()||IsConditionCompleted()) return;

			WriteProgress(string.Format("{0}/{1}", 1, 1));

			WriteProgressPercent(1);

			WritePair("c_complete", 1.ToString());

			QuestHelper.Log("Update quest observer for quest{0} my observer type:{1}",_observableQuest.ID,_observableCondition.QuestAction);

			_observableQuest.UpdateProgress();
		}

		void OnEventRecieved(string action)
		{
			if (action != _targetEvent) return;

			UpdateQuestState();
		}
	}
}
