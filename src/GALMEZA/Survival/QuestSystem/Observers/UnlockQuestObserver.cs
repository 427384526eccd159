/*
 * Binds an Unlock-action condition to its quest without listening to any signal or writing initial
 * progress; with an empty UpdateQuestState, the condition's data is never changed here.
 */
using GALMEZA.Survival.QuestSystem.Configuration;
using UnityEngine;
using Zenject;

namespace GALMEZA.Survival.QuestSystem.Observers
{
    public class UnlockQuestObserver : QuestAbstractObserver
    {
        #region Zenject

        #endregion

        #region Class interface

        public override void SetObservableQuest(QuestUnit quest, QuestCondition condition)
        {
            base.SetObservableQuest(quest, condition);
        }

        #endregion

        #region QuestAbstractObserver

        protected override void UpdateQuestState()
        {
        }

        #endregion

    }
}
