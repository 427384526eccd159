/*
 * Reward that puts a number of one item into item storage. Its info text is the count, and its
 * sprite comes from the item ID.
 */
using GALMEZA.Survival.DataBase;
using GALMEZA.Survival.Inventory;
using GALMEZA.Survival.DataBase.GameClasses;
using GALMEZA.Portable.Singletons;

namespace GALMEZA.Survival.QuestSystem.Rewards
{
	public class ItemReward : RewardItem
	{
		private const string LOCALIZATION_KEY = "Rewards.Item";
		private const string SEPARATOR = "|";

		private int _itemID;
		private int _itemCount;

		/// <summary>
		/// The data has the form "id|count"; for example "12|3" gives item 12 with count 3. The raw
		/// string stays in _value. Data with fewer than two parts, or with non-integer parts,
		/// throws here.
		/// </summary>
		public ItemReward(string data)
		{
			_value = data;
			string[] parts = data.Split(new char[] { '|' });
			_itemID = int.Parse(parts[0]);
			_itemCount = int.Parse(parts[1]);
			RewardType = "Item";
		}

		public override string GetInfo()
		{
			return _itemCount.ToString();
		}

		public override string GetSprite()
		{
			return GameConveter.ToSprite(_itemID).name;
		}

		public override void ApplyReward()
		{
			base.ApplyReward();
			// The record carries only the ID, the looked-up name and the count; the other
			// arguments are left null or 0.
			ItemRecord record = new ItemRecord(_itemID, GameConveter.ToName(_itemID), _itemCount, null, null, 0);
			AutoSingletonMonoBehaviour<ItemStorageManager>.Instance.Add(record, null);
			IsRewardApplied = true;
		}
	}
}
