/*
 * Counts Eat player events whose value is one of the listed item ids, one step per event whatever
 * the amount eaten. The target comes from the condition's "Count" entry, and reaching it sets the
 * c_complete flag before the quest is asked to refresh.
 */
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using GALMEZA.Survival.QuestSystem;
using GALMEZA.Survival.QuestSystem.Configuration;
using GALMEZA.Survival.QuestSystem.Rewards;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;

namespace GALMEZA.Survival.QuestSystem.Observers
{
	public class EatQuestObserver:QuestAbstractObserver
	{
		PlayerSignal _playerSignal;
		List<int> _targetObjectID;
		int _eatTargetCount;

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
			_targetObjectID = condition.ObjectIDs;
			// Read directly from the condition's data, so a missing "Count" throws here.
			_eatTargetCount = int.Parse(condition.AdditionalData["Count"]);
			SetInitialProgress();
		}

		protected override void SetInitialProgress()
		{
			base.SetInitialProgress();

			WriteProgress(string.Format("{0}/{1}", 0, _eatTargetCount));
		}

		protected override void UpdateQuestState()
		{
			if (IsQuestCompleted()||IsConditionCompleted()) return;

			var observerKey = "o_eat"+_targetObjectID;
			var progress = GetAdditionalValue(observerKey, 0.ToString());

			int currentProgress = int.Parse(progress);
			// One step per event, with no clamp: stored 2 and target 3 become 3, write "3/3" and
			// set c_complete.
			currentProgress++;

			WritePair(observerKey, currentProgress.ToString());
			WriteProgress(string.Format("{0}/{1}", currentProgress, _eatTargetCount));
			WriteProgressPercent((float)currentProgress / (float)_eatTargetCount);

			if (currentProgress >= _eatTargetCount)
			{
				WritePair("c_complete", 1.ToString());
			}

			QuestHelper.Log("Update quest observer for quest{0} my observer type:{1}",_observableQuest.ID,_observableCondition.QuestAction);

			_observableQuest.UpdateProgress();
		}

		void OnPlayerActionHandler(string action, string value)
		{
			if (action != EventConstants.Player.EAT) return;


			// For Eat the value carries the item id, not an amount; a non-numeric value makes
			// int.Parse throw.
			var itemId = int.Parse(value);
			if (!_targetObjectID.Contains(itemId)) return;

			UpdateQuestState();
		}
	}
}
