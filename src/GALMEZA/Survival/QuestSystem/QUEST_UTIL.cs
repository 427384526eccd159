/*
 * Editor test helpers exposed through the component's context menu. They load a test scene
 * additively, log sample quest and quest-giver configurations as indented JSON, fire test events
 * on the injected signals, and apply rewards for completed active quests. The injected fields are
 * set only when Zenject has injected this component, so the event and reward items need an
 * injected instance.
 */
using Newtonsoft.Json;
using GALMEZA.Survival.QuestSystem.Configuration;
using GALMEZA.Survival.QuestSystem.Rewards;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;

namespace GALMEZA.Survival.QuestSystem
{
    public class QUEST_UTIL : MonoBehaviour
    {
        [Inject]
        private EventAggregatorSignal _signal;
        [Inject]
        private PlayerSignal _playerSignal;

        [Inject]
        private QuestGameManager _qGameManager;

        [ContextMenu("load scene add")]
        private void LoadSc()
        {
            // Additive mode keeps the current scene, and its injected objects, loaded alongside
            // "questTest".
            SceneManager.LoadScene("questTest", LoadSceneMode.Additive);
        }

        [ContextMenu("Generate quest config")]
        public void GenerateQuestConfig()
        {
            QuestConfig config = new QuestConfig();

            CoinsReward coins = new CoinsReward(10);
            ExpReward exp = new ExpReward(10);
            QuestCondition condition = new QuestCondition();

            // Builds a one-condition Eat quest with Count 3 and object ID 13, rewarding 10 coins
            // and 10 experience.
            config.IsRepeatable = false;
            config.Rewards = new List<RewardItem>();
            config.Rewards.Add(coins);
            config.Rewards.Add(exp);

            condition.AdditionalData = new Dictionary<string, string>()
            {
                {"Count", "3"}
            };

            condition.ObjectIDs = new List<int>()
            {
                13
            };

            condition.QuestAction = ActionType.Eat;

            config.Conditions = new List<QuestCondition>();
            config.Conditions.Add(condition);

            // StringEnumConverter writes enums by name, for example QuestAction as "Eat";
            // TypeNameHandling.None adds no $type entries, so the concrete reward types are not
            // recorded in the output.
            JsonSerializerSettings setting = new JsonSerializerSettings()
            {
                TypeNameHandling = TypeNameHandling.None,
                Converters = new List<JsonConverter>()
                {
                    new Newtonsoft.Json.Converters.StringEnumConverter()
                }
            };

            // The config is wrapped in a list so the logged JSON has the shape of a list of quest
            // configs.
            Debug.Log(JsonConvert.SerializeObject(new List<QuestConfig> { config }, Formatting.Indented, setting));
        }

        [ContextMenu("Generate quest givers config")]
        public void GenerateQuestGivers()
        {
            List<QuestGiverConfig> giverConfigs = new List<QuestGiverConfig>();
            QuestGiverConfig newConfig = new QuestGiverConfig()
            {
                QuestID = 0,
                Triggers = new Dictionary<string, bool>()
                {
                    {"newTrigger", true }
                }
            };

            giverConfigs.Add(newConfig);

            JsonSerializerSettings settings = new JsonSerializerSettings()
            {
                TypeNameHandling = TypeNameHandling.None,
                Converters = new List<JsonConverter>()
                {
                    new Newtonsoft.Json.Converters.StringEnumConverter()
                }
            };

            Debug.Log(JsonConvert.SerializeObject(giverConfigs, Formatting.Indented, settings));
        }

        [ContextMenu("push test event")]
        private void PushGetLevelEvent()
        {
            _signal.Fire("GetLevel3");
        }

        [ContextMenu("Push eat id:9 item event")]
        private void PushEatEvent()
        {
            // Reaches every PlayerSignal listener with action "Eat" and value "9".
            _playerSignal.Fire("Eat", "9");
        }

        [ContextMenu("Push place id:34 item event")]
        private void PushPlaceEvent()
        {
            _playerSignal.Fire("PlaceItem", "Bed");
        }

        [ContextMenu("apply rewards")]
        private void ApplyRewards()
        {
            // ApplyReward only changes the quest's state and does not remove it from ActiveQuests,
            // so the list is not modified during the loop.
            foreach (var q in _qGameManager.ActiveQuests)
            {
                // Only Complete quests qualify, and ApplyReward itself rejects any other state.
                if (q.State == QuestState.Complete)
                {
                    _qGameManager.ApplyReward(q);
                }
            }
        }
    }
}
