/*
 * Reward that adds its integer amount as player experience through the PlayerLevelManager
 * singleton, under the type tag "Exp".
 */
using GALMEZA.Survival.DataBase;
using GALMEZA.Portable.Singletons;
using GALMEZA.Survival.Person.Level;

namespace GALMEZA.Survival.QuestSystem.Rewards
{
	public class ExpReward : RewardItem
	{
		private const string LOCALIZATION_KEY = "Rewards.Exp";
		private const string SPRITE_NAME = "Experience";

		public ExpReward(int value)
		{
			_value = value;
			RewardType = "Exp";
		}

		public override string GetSprite()
		{
			return SPRITE_NAME;
		}

		public override string GetInfo()
		{
			return _value.ToString();
		}

		public override void ApplyReward()
		{
			base.ApplyReward();
			// Unboxes _value, so it must hold an int.
			SingletonMonoBehaviour<PlayerLevelManager>.Instance.AddExperience((int)_value);
			IsRewardApplied = true;
		}
	}
}
