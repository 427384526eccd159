/*
 * Stores its quest and condition through the base class only; UpdateQuestState is empty, so this
 * observer never records progress.
 */
using GALMEZA.Survival.QuestSystem.Configuration;
using GALMEZA.Survival.QuestSystem.Observers;
using GALMEZA.Survival.QuestSystem;

namespace GALMEZA.Survival.QuestSystem.Observers
{
	public class HarvesterQuestObserver:QuestAbstractObserver
	{
		public HarvesterQuestObserver()
		{

		}

		public override void SetObservableQuest(QuestUnit quest, QuestCondition condition)
		{
			base.SetObservableQuest(quest, condition);
		}

		protected override void UpdateQuestState()
		{
		}
	}
}
