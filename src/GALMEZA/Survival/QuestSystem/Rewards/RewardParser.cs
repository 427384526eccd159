/*
 * Turns a reward type name and a raw value into a RewardItem created through the Zenject
 * container. Each reward gets its other dependencies injected, while the value is passed as an
 * extra constructor argument. Coins, Exp and Quest values are converted to int; Item values pass
 * through unchanged.
 */
using UnityEngine;
using Zenject;

namespace GALMEZA.Survival.QuestSystem.Rewards
{
    public class RewardParser
    {
        private DiContainer _container;

        public RewardParser(DiContainer container)
        {
            _container = container;
        }

        public RewardItem GetReward(string rewardType, object value)
        {
            // Matching is exact and case-sensitive; any other name is logged as an error and
            // yields null.
            switch (rewardType)
            {
                case "Coins":
                    return GetCoinsReward(value);
                case "Exp":
                    return GetExpReward(value);
                case "Item":
                    return GetItemReward(value);
                case "Quest":
                    return GetQuestReward(value);
                default:
                    Debug.LogErrorFormat("Incorrect reward type {0}!", rewardType);
                    break;
            }

            return null;
        }

        private RewardItem GetCoinsReward(object value)
        {
            // Convert.ToInt32 accepts boxed numbers and numeric strings, so a JSON long 10 and the
            // string "10" both give 10. Values outside the int range throw OverflowException, and
            // null gives 0.
            int coinsValue = System.Convert.ToInt32(value);
            // Zenject matches extra arguments to constructor parameters by type and resolves the
            // remaining parameters from the container.
            CoinsReward result = _container.Instantiate<CoinsReward>(new object[] { coinsValue });
            return result;
        }

        private RewardItem GetExpReward(object value)
        {
            int expValue = System.Convert.ToInt32(value);
            ExpReward result = _container.Instantiate<ExpReward>(new object[] { expValue });
            return result;
        }

        private RewardItem GetItemReward(object value)
        {
            ItemReward result = _container.Instantiate<ItemReward>(new object[] { value });
            return result;
        }

        private RewardItem GetQuestReward(object value)
        {
            int questID = System.Convert.ToInt32(value);
            QuestReward result = _container.Instantiate<QuestReward>(new object[] { questID });
            return result;
        }
    }
}
