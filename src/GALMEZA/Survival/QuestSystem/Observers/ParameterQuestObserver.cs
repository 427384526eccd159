/*
 * Binds a Parameter-action condition to its quest but subscribes to no signal and writes no
 * progress, since UpdateQuestState is empty.
 */
using GALMEZA.Survival.QuestSystem.Configuration;

namespace GALMEZA.Survival.QuestSystem.Observers
{
    public class ParameterQuestObserver : QuestAbstractObserver
    {
        #region Class interface

        public override void SetObservableQuest(QuestUnit quest, QuestCondition condition)
        {
            base.SetObservableQuest(quest, condition);
        }

        protected override void UpdateQuestState()
        {
        }

        #endregion
    }
}
