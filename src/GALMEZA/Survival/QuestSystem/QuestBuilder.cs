/*
 * Builds a QuestUnit from a QuestConfig after replacing each of its rewards with one produced by
 * RewardParser from that reward's type and value.
 */
using System.Collections.Generic;
using GALMEZA.Portable.Pool;
using GALMEZA.Portable.Singletons;
using GALMEZA.Portable.UI;
using GALMEZA.Survival.QuestSystem;
using GALMEZA.Survival.QuestSystem.Configuration;
using GALMEZA.Survival.QuestSystem.Rewards;
using UnityEngine;

namespace GALMEZA.Survival.QuestSystem
{
    public class QuestBuilder
    {
        RewardParser _rewardParser;

        public QuestBuilder(RewardParser parser)
        {
            _rewardParser = parser;
        }

        public QuestUnit GetQuest(QuestConfig config)
        {
            List<RewardItem> newRewards = new List<RewardItem>();

            foreach (var item in config.Rewards)
            {
                var newReward = _rewardParser.GetReward(item.RewardType, item.GetValue());
                newRewards.Add(newReward);
            }

            // The config's reward list is overwritten, so the caller's config object changes;
            // building from the same config again parses the already parsed rewards once more.
            config.Rewards = new List<RewardItem>(newRewards);
            var quest = new QuestUnit(config);

            return quest;
        }
    }
}
