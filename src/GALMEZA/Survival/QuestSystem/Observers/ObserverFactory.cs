/*
 * Builds the observer that watches one quest condition. A new named GameObject is created, and the
 * condition's QuestAction selects which observer component the Zenject container adds to it. The
 * observer is then bound to the quest and condition. Because the container instantiates the
 * component, its [Inject] Construct method runs first, so any signal subscriptions exist before
 * SetObservableQuest supplies the quest and condition that the handlers read.
 */
using GALMEZA.Survival.QuestSystem.Configuration;
using GALMEZA.Survival.QuestSystem.Observers;
using UnityEngine;
using Zenject;

namespace GALMEZA.Survival.QuestSystem.Observers
{
    public sealed class ObserverFactory
    {
        //field autowired injection support
        [Inject]
        private DiContainer _container;

        /// <summary>
        /// Get observer object for quest condition
        /// </summary>
        /// <param name="condition"></param>
        /// <param name="quest"></param>
        /// <param name="objName"></param>
        /// <returns></returns>
        public QuestAbstractObserver GetObserver(QuestCondition condition, QuestUnit quest, string objName)
        {
            // Stays null for an action without a case, which also skips the binding step below.
            QuestAbstractObserver result = null;
            // The object is created before the action is checked, so an action with no case still
            // leaves this empty GameObject in the scene while null is returned.
            GameObject res = new GameObject(objName);
            switch (condition.QuestAction)
            {
                case ActionType.Attack:
                    // InstantiateComponent adds the component to the new GameObject and injects
                    // its dependencies; every branch follows this pattern with a different
                    // observer type.
                    result = _container.InstantiateComponent<AttackQuestObserver>(res);
                    break;
                case ActionType.Craft:
                    result = _container.InstantiateComponent<CraftQuestObserver>(res);
                    break;
                case ActionType.Eat:
                    result = _container.InstantiateComponent<EatQuestObserver>(res);
                    break;
                case ActionType.Feed:
                    result = _container.InstantiateComponent<FeedQuestObserver>(res);
                    break;
                case ActionType.Equip:
                    result = _container.InstantiateComponent<EquipQuestObserver>(res);
                    break;
                case ActionType.HasItem:
                    result = _container.InstantiateComponent<HasItemQuestObserver>(res);
                    break;
                case ActionType.OpenMenu:
                    result = _container.InstantiateComponent<OpenMenuQuestObserver>(res);
                    break;
                case ActionType.GetItem:
                    result = _container.InstantiateComponent<GetItemQuestObserver>(res);
                    break;
                case ActionType.Place:
                    result = _container.InstantiateComponent<PlaceQuestObserver>(res);
                    break;
                case ActionType.Sleep:
                    result = _container.InstantiateComponent<SleepQuestObserver>(res);
                    break;
                case ActionType.Tame:
                    result = _container.InstantiateComponent<TameQuestObserver>(res);
                    break;
                case ActionType.HasWorkbench:
                    result = _container.InstantiateComponent<HasWorkbenchObserver>(res);
                    break;
                case ActionType.Level:
                    result = _container.InstantiateComponent<LevelQuestObserver>(res);
                    break;
                case ActionType.Unlock:
                    result = _container.InstantiateComponent<UnlockQuestObserver>(res);
                    break;
                case ActionType.Harvest:
                    result = _container.InstantiateComponent<HarvesterQuestObserver>(res);
                    break;
                // The Parameter, Unlock, Use and Timer observers have empty UpdateQuestState
                // bodies, so conditions with these actions get an observer that never writes
                // progress.
                case ActionType.Parameter:
                    result = _container.InstantiateComponent<ParameterQuestObserver>(res);
                    break;
                case ActionType.Use:
                    result = _container.InstantiateComponent<UseQuestObserver>(res);
                    break;
                case ActionType.Timer:
                    result = _container.InstantiateComponent<TimerQuestObserver>(res);
                    break;
                default:
                    break;
            }

            if (result != null)
            {
                // Must run right after creation, because observer handlers and progress helpers
                // read the quest and condition set here; the OpenMenu, Place, Sleep and Tame
                // observers also write their initial progress entries during this call.
                result.SetObservableQuest(quest, condition);
            }

            return result;
        }
    }
}
