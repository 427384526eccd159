/*
 * Context-menu tools for driving quests by hand in the editor. They fire the same player, craft,
 * inventory and attack signals, and aggregator reports, that quest conditions and givers respond
 * to, so a quest or giver chosen by _questID can be pushed through its flow without playing.
 * PushConditionEvent turns each condition's ActionType and data into the matching signal. Check
 * then completes, rewards and removes active quests in turn.
 */
using Zenject;
using UnityEngine;
using GALMEZA.Survival.QuestSystem.QuestGivers;
using GALMEZA.Survival.QuestSystem.Rewards;
using GALMEZA.Survival.QuestSystem.Configuration;
using GALMEZA.Survival.DataBase;
using GALMEZA.Servicies.Database;
using System.Linq;
using System.Collections.Generic;
using GALMEZA.Survival.DataBase.GameClasses;
using System;
using Newtonsoft.Json;

namespace GALMEZA.Survival.QuestSystem.Tests
{
	public class QuestTester : MonoBehaviour
	{
		[SerializeField] private int _questID;
		[Inject]
		private QuestGameManager _qGameManager;
		[Inject]
		private QuestTracker _questTracker;
		[Inject]
		private EventAggregator _eventAggr;
		[Inject]
		private PlayerSignal _playerSignal;
		[Inject]
		private CraftSignal _craftSignal;
		[Inject]
		private InventorySignal _invSignal;
		[Inject]
		private AttackSignal _attackSignal;

		/// <summary>
		/// Reports only the triggers configured as false, aiming to leave the giver's trigger
		/// states unmatched so it does not offer its quest.
		/// </summary>
		[ContextMenu("Check giver fail")]
		private void CheckGiverFail()
		{
			AutoQuestGiver giver = _questTracker.GetGiver(_questID) as AutoQuestGiver;

			foreach (KeyValuePair<string, bool> pair in giver.Triggers)
			{
				if (!pair.Value)
				{
					_eventAggr.ReportEvent(pair.Key);
				}
			}

			QuestUnit q = _questTracker.GetQuest(giver.QuestID);
			QuestHelper.Log("Failed giver state checked");
		}

		/// <summary>
		/// Reports the triggers configured as true. Unless the quest is already complete, it then
		/// runs the full completion chain for it.
		/// </summary>
		[ContextMenu("Check giver success")]
		private void CheckGiver()
		{
			AutoQuestGiver giver = _questTracker.GetGiver(_questID) as AutoQuestGiver;

			foreach (KeyValuePair<string, bool> pair in giver.Triggers)
			{
				if (!pair.Value) continue;

				_eventAggr.ReportEvent(pair.Key);
			}

			if (_questTracker.IsComplete(giver.QuestID))
			{
				QuestHelper.Log("can't add quest because it's already complete");
				return;
			}

			QuestUnit q = _questTracker.GetQuest(giver.QuestID);
			QuestHelper.Log("success giver state checked");
			Check(giver.QuestID);
		}

		[ContextMenu("Check quest")]
		private void Check()
		{
			Check(_questID);
		}

		/// <summary>
		/// Adds the quest and fires its condition events, but applies no reward and does not remove
		/// the quest.
		/// </summary>
		[ContextMenu("Put quest to active and complete it")]
		private void PutQuestAndCompleteIt()
		{
			QuestUnit quest = _questTracker.GetQuest(_questID);
			_qGameManager.AddQuest(quest);

			foreach (QuestCondition condition in quest.Conditions)
			{
				PushConditionEvent(quest, condition);
			}
		}

		[ContextMenu("Complete active quests")]
		private void CompleteActiveQuests()
		{
			foreach (QuestUnit quest in _qGameManager.ActiveQuests)
			{
				foreach (QuestCondition condition in quest.Conditions)
				{
					PushConditionEvent(quest, condition);
				}
			}
		}

		/// <summary>
		/// Completes active quests one after another, always taking the first one. Rewards such as
		/// QuestReward can add new active quests, so the chain may keep refilling, and the counter
		/// stops it after 30 quests.
		/// </summary>
		private void Check(int questID)
		{
			QuestUnit quest = _questTracker.GetQuest(questID);
			_qGameManager.AddQuest(quest);
			int n = 30;

			while (_qGameManager.ActiveQuests.Count > 0)
			{
				quest = _qGameManager.ActiveQuests[0];

				foreach (QuestCondition condition in quest.Conditions)
				{
					PushConditionEvent(quest, condition);
				}

				_qGameManager.ApplyReward(quest);

				QuestHelper.Log("COMPLETE QUEST id:{0}", quest.ID);
				_qGameManager.RemoveQuest(quest);
				n--;
				if (n <= 0) break;
			}

			QuestHelper.Log("test complete");
		}

		/// <summary>
		/// Each case fires the event a condition of that ActionType listens for. Counts go as
		/// strings unless the case repeats the signal. Any ActionType without a case here fires
		/// nothing.
		/// </summary>
		private void PushConditionEvent(QuestUnit quest, QuestCondition condition)
		{
			switch (condition.QuestAction)
			{
				case ActionType.Craft:
					// With a category, one item is picked through PeekRandom from all database
					// items of that ItemTypes value, and the craft is fired for it. Without a
					// category, every ObjectID is fired.
					if (condition.AdditionalData.ContainsKey("Category"))
					{
						ItemTypes category = (ItemTypes)Enum.Parse(typeof(ItemTypes), condition.AdditionalData["Category"]);

						IEnumerable<UltimateData> setOfItems = DataBaseManager.GameDataBase
																 .Table<UltimateData>()
																 .Where(x => GameConveter.ToItemType(x.Id) == category);

						_craftSignal.Fire("CompleteCraft", setOfItems.PeekRandom().Id.ToString(), condition.AdditionalData["Count"]);
					}
					else
					{
						foreach (int id in condition.ObjectIDs)
						{
							_craftSignal.Fire("CompleteCraft", id.ToString(), condition.AdditionalData["Count"]);
						}
					}
					break;
				case ActionType.Place:
					// Fires one event per unit of Count for each object ID, so Count 2 with IDs
					// {5, 7} fires 5, 7, 5, 7.
					for (int i = 0; i < int.Parse(condition.AdditionalData["Count"]); ++i)
					{
						foreach (int id in condition.ObjectIDs)
						{
							_playerSignal.Fire("PlaceItem", id.ToString());
						}
					}
					break;
				case ActionType.Eat:
					for (int i = 0; i < int.Parse(condition.AdditionalData["Count"]); ++i)
					{
						foreach (int id in condition.ObjectIDs)
						{
							_playerSignal.Fire("Eat", id.ToString());
						}
					}
					break;
				case ActionType.Feed:
					_playerSignal.Fire("Feed", string.Empty);
					break;
				case ActionType.Sleep:
					_playerSignal.Fire("Sleep", string.Empty);
					break;
				case ActionType.HasWorkbench:
					foreach (int id in condition.ObjectIDs)
					{
						// The workbench is sent as "id|Level" in a single argument.
						_craftSignal.Fire("AddWorkbench", id + "|" + condition.AdditionalData["Level"] , string.Empty);
					}
					break;
				case ActionType.GetItem:
					foreach (int id in condition.ObjectIDs)
					{
						_invSignal.Fire("GetItem", id.ToString(), condition.AdditionalData["Count"]);
					}
					break;
				case ActionType.Equip:
					foreach (int id in condition.ObjectIDs)
					{
						_invSignal.Fire("EquipItem", id.ToString(), string.Empty);
					}
					break;
				case ActionType.Attack:
					// Expects at least two ObjectIDs and passes the first two as the two signal
					// arguments.
					_attackSignal.Fire("Attack",  condition.ObjectIDs[0].ToString(), condition.ObjectIDs[1].ToString());
					break;
				case ActionType.Tame:
					foreach (int id in condition.ObjectIDs)
					{
						_playerSignal.Fire("Tame", id.ToString());
					}
					break;
				case ActionType.OpenMenu:
					_eventAggr.ReportEvent("OpenMenu", condition.AdditionalData["Name"]);
					break;

				// HasItem and Harvest fire the same "GetItem" inventory signal as the GetItem
				// case.
				case ActionType.HasItem:
					foreach (int id in condition.ObjectIDs)
					{
						_invSignal.Fire("GetItem", id.ToString(), condition.AdditionalData["Count"]);
					}
					break;
				case ActionType.Harvest:
					foreach(int id in condition.ObjectIDs)
					{
						_invSignal.Fire("GetItem", id.ToString(), condition.AdditionalData["Count"]);
					}
					break;

			}
		}
	}
}
