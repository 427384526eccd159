/*
 * Completes its quest condition on the first matching attack. It listens to AttackSignal, accepts
 * only the "Attack" action whose target and weapon ids are both found in the condition's
 * ObjectIDs, then writes full progress and the c_complete flag and asks the quest to refresh.
 */
using System.Collections.Generic;
using System.Linq;
using GALMEZA.Survival.QuestSystem.Configuration;
using UnityEngine;
using Zenject;

namespace GALMEZA.Survival.QuestSystem.Observers
{
	public class AttackQuestObserver:QuestAbstractObserver
	{
		AttackSignal _attackSignal;
		List<int> _targetID;
		List<int> _weaponID;

		[Inject]
		void Construct(AttackSignal signal)
		{
			_attackSignal = signal;
			// This subscription is undone only in OnDisable.
			_attackSignal.Listen(OnAttackRecieved);
		}

		public override void SetObservableQuest(QuestUnit quest, QuestCondition condition)
		{
			base.SetObservableQuest(quest, condition);
			_targetID = condition.ObjectIDs;
            _weaponID = condition.ObjectIDs;
        }

		void OnDisable()
		{
			_attackSignal.Unlisten(OnAttackRecieved);
		}

		protected override void UpdateQuestState()
		{
			// Once the quest or condition is done, further attacks change nothing.
			if (IsQuestCompleted()||IsConditionCompleted()) return;

			WriteProgress(string.Format("{0}/{1}", 1, 1));

			WriteProgressPercent(1);

			WritePair("c_complete", 1.ToString());

			QuestHelper.Log("Update quest observer for quest{0} my observer type:{1}",_observableQuest.ID,_observableCondition.QuestAction);

			_observableQuest.UpdateProgress();
		}

		void OnAttackRecieved(string action,string targetID,string weaponID)
		{
			if (action != EventConstants.Attack.ATTACK) return;
			// int.Parse throws if the signal carries a non-numeric id.
			if (!_targetID.Contains(int.Parse(targetID))) return;
			if (!_weaponID.Contains(int.Parse(weaponID))) return;

			UpdateQuestState();
		}
	}
}
