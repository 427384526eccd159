/*
 * Defines the quest lifecycle states and the string keys for quest localization, rewards,
 * conditions, additional data and observers.
 */
namespace GALMEZA.Survival.QuestSystem
{
    public enum QuestState
    {
        /// <summary>
        /// As the first member with implicit value 0, Unknown is what an unassigned QuestState
        /// field holds.
        /// </summary>
        Unknown,
        New,
        InProgress,
        Complete,
        RewardApplied,
        Failed
    }

    public static class QuestConstants
    {
        public const string LOCALIZATION_TITLE_KEY = "Title";
        public const string LOCALIZATION_PHRASE_KEY = "Phrase";

        public const string REWARD_COINS = "Coins";
        public const string REWARD_EXP = "Exp";
        public const string REWARD_ITEM = "Item";
        public const string REWARD_QUEST = "Quest";

        public const string CONDITION_COMPLETE = "c_complete";

        public const string ADDITIONAL_COUNT = "Count";
        public const string ADDITIONAL_LEVEL = "Level";
        public const string ADDITIONAL_SPRITE_NAME = "SpriteName";
        /// <summary>
        /// Unlike the capitalized keys around them, the two progress keys are lowercase.
        /// </summary>
        public const string ADDITIONAL_PROGRESS_PERCENT = "progress_percent";
        public const string ADDITIONAL_PROGRESS = "progress";
        public const string ADDITIONAL_NAME = "Name";
        public const string ADDITIONAL_CATEGORY = "Category";

        /// <summary>
        /// Observer keys share the o_ prefix, as the completion condition key uses c_; values must
        /// be kept character for character wherever they are stored.
        /// </summary>
        public const string OBSERVER_EAT = "o_eat";
        public const string OBSERVER_FEED = "o_feed";
        public const string OBSERVER_PLACE = "o_place";
        public const string OBSERVER_CRAFT = "o_craft";
        public const string OBSERVER_SLEEP = "o_sleep";
        public const string OBSERVER_GET_ITEM = "o_getItem";
        public const string OBSERVER_HAS_ITEM = "o_hasItem";
    }
}
