/*
 * Reward that starts a follow-up quest. Its value is a quest ID, and the quest is looked up in the
 * tracker.
 */
using GALMEZA.Survival.QuestSystem.Data;
using GALMEZA.Survival.Inventory;
using GALMEZA.Survival.DataBase;
using GALMEZA.Survival.DataBase.GameClasses;
using Zenject;

namespace GALMEZA.Survival.QuestSystem.Rewards
{
	public class QuestReward : RewardItem
	{
		[Inject]
		private QuestGameManager _gameManager;
		[Inject]
		private QuestTracker _tracker;

		private const string LOCALIZATION_KEY = "Rewards.Quest";

		public QuestReward(int value)
		{
			_value = value;
			RewardType = "Quest";
		}

		public override string GetInfo()
		{
			return null;
		}

		/// <summary>
		/// An unknown ID adds nothing, but the reward is still marked as applied.
		/// </summary>
		public override void ApplyReward()
		{
			base.ApplyReward();
			QuestUnit quest = _tracker.GetQuest((int)_value);

			if (quest != null)
			{
				_gameManager.AddQuest(quest);
			}

			IsRewardApplied = true;
		}
	}
}
