/*
 * Reward that adds its integer amount to the wallet's "GOLD" currency. Its type tag and sprite
 * name are both "Coins".
 */
using GALMEZA.Survival.Inventory;
using GALMEZA.Survival.DataBase;
using GALMEZA.Survival.DataBase.GameClasses;

namespace GALMEZA.Survival.QuestSystem.Rewards
{
	public class CoinsReward : RewardItem
	{
		private const string LOCALIZATION_KEY = "Rewards.Coins";
		private const string SPRITE_NAME      = "Coins";

		public CoinsReward(int value)
		{
			_value = value;
			RewardType = SPRITE_NAME;
		}

		public override string GetInfo()
		{
			return _value.ToString();
		}

		public override string GetSprite()
		{
			return SPRITE_NAME;
		}

		public override void ApplyReward()
		{
			base.ApplyReward();

			// The cast unboxes _value, so _value must hold an int.
			Wallet.AddCurrency("GOLD", (int)_value);
			IsRewardApplied = true;
		}
	}
}
