/*
 * Completes its condition on any Feed player event, with no id filter. The 1/1 and 100% progress
 * are written at setup, so only the c_complete flag waits for the event.
 */
using GALMEZA.Survival.QuestSystem;
using GALMEZA.Survival.QuestSystem.Configuration;
using GALMEZA.Survival.QuestSystem.Rewards;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;

namespace GALMEZA.Survival.QuestSystem.Observers
{
	public class FeedQuestObserver:QuestAbstractObserver
    {
		PlayerSignal _playerSignal;

		[Inject]
		void Construct(PlayerSignal signal)
		{
			_playerSignal = signal;
			_playerSignal.Listen(OnPlayerActionHandler);
		}

		void OnDisable()
		{
			_playerSignal.Unlisten(OnPlayerActionHandler);
		}

		public override void SetObservableQuest(QuestUnit quest, QuestCondition condition)
		{
			base.SetObservableQuest(quest, condition);
			SetInitialProgress();
		}

		void OnPlayerActionHandler(string action, string value)
		{
			if (action != EventConstants.Player.FEED) return;

			UpdateQuestState();
		}

		protected override void SetInitialProgress()
		{
			base.SetInitialProgress();

			// The display shows full progress from the start, before anything is fed.
			WriteProgress(string.Format("{0}/{1}", 1, 1));

			WriteProgressPercent(1);
		}

		protected override void UpdateQuestState()
		{
			if (IsQuestCompleted() || IsConditionCompleted()) return;

			// Only the flag is set here, since the progress text was already full.
			WritePair("c_complete", 1.ToString());

			QuestHelper.Log("Update quest observer for quest{0} my observer type:{1}", _observableQuest.ID, _observableCondition.QuestAction);

			_observableQuest.UpdateProgress();
		}
    }
}
