/*
 * Base for quest rewards. The value is held untyped and serialized by Json.NET through
 * JsonProperty. Subclasses set RewardType in their constructors, call base.ApplyReward and then
 * set IsRewardApplied.
 */
using GALMEZA.Survival.Person.Level;
using GALMEZA.Portable.Singletons;
using Newtonsoft.Json;

namespace GALMEZA.Survival.QuestSystem.Rewards
{
	public class RewardItem
	{
		public string RewardType;
		[JsonProperty]
		protected object _value { get; set; }
		public bool IsRewardApplied { get; protected set; }

		public virtual string GetInfo()
		{
			return "dummy info"; 
		}

		public virtual object GetValue()
		{
			return _value; 
		}

		public virtual string GetSprite()
		{
			return string.Empty;
		}

		public virtual void ApplyReward() { }
	}
}
