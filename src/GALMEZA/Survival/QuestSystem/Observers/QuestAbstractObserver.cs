/*
 * Base class for quest condition observers: a MonoBehaviour that holds one quest and one of its
 * conditions. It keeps all progress as string pairs in that condition's AdditionalData dictionary.
 * Subclasses bind through SetObservableQuest, turn game events into UpdateQuestState calls, and
 * use the read/write helpers and completion checks here. The helpers dereference the bound
 * condition, so SetObservableQuest must run first.
 */
using GALMEZA.Survival.QuestSystem.Configuration;
using UnityEngine;

namespace GALMEZA.Survival.QuestSystem.Observers
{
    public abstract class QuestAbstractObserver : MonoBehaviour
    {
        protected QuestUnit _observableQuest;
        protected QuestCondition _observableCondition;

        #region Class Interface

        public virtual void SetObservableQuest(QuestUnit quest, QuestCondition condition)
        {
            _observableQuest = quest;
            _observableCondition = condition;
        }

        protected virtual void SetInitialProgress()
        {
            // Default progress for one-step conditions: "0/1" and 0.
            WriteProgress(string.Format("{0}/{1}", 0, 1));
            WriteProgressPercent(0);
        }

        protected string GetAdditionalValue(string key, string defaultValue)
        {
            string result = defaultValue;

            // TryGetValue sets result to null when the key is absent, which is why the default is
            // assigned again below.
            if (_observableCondition.AdditionalData.TryGetValue(key, out result))
            {
                return result;
            }
            else
            {
                result = defaultValue;
                // Reading has a side effect: a missing key is stored with its default, so later
                // reads and saves see it.
                _observableCondition.AdditionalData.Add(key, result);
                return result;
            }
        }

        protected void WriteProgressPercent(float percentValue)
        {
            // float.ToString uses the current culture, so a value such as 0.5 is written with that
            // culture's decimal separator.
            WritePair("progress_percent", percentValue.ToString());
        }

        protected void WriteProgress(string progress)
        {
            WritePair("progress", progress);
        }

        protected void WritePair(string key, string value)
        {
            if (_observableCondition.AdditionalData.ContainsKey(key) != false)
            {
                _observableCondition.AdditionalData[key] = value;
            }
            else
            {
                _observableCondition.AdditionalData.Add(key, value);
            }
        }

        protected bool IsQuestCompleted()
        {
            // RewardApplied also counts as completed, so observers stop updating after the reward
            // has been taken.
            return _observableQuest.State == QuestState.Complete || _observableQuest.State == QuestState.RewardApplied;
        }

        protected bool IsConditionCompleted()
        {
            return _observableQuest.IsComplete(_observableCondition);
        }

        #endregion

        #region Abstract

        protected abstract void UpdateQuestState();

        #endregion
    }
}
