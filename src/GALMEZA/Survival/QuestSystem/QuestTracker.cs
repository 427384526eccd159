/*
 * Owns the quest catalogue and decides when quests are offered. On injection it builds one
 * QuestUnit per configuration entry and one AutoQuestGiver per giver config. Each giver is indexed
 * under every trigger key it uses. When the event signal delivers a name, only the givers indexed
 * under that name re-check their triggers. The tracker also keeps the set of completed quest IDs,
 * adding a quest when the game manager removes it, unless the quest is repeatable.
 */
using Zenject;
using GALMEZA.Survival.QuestSystem.Data;
using System.Collections.Generic;
using GALMEZA.Survival.QuestSystem.QuestGivers;
using System;
using Newtonsoft.Json;
using UnityEngine;

namespace GALMEZA.Survival.QuestSystem
{
	public class QuestTracker : MonoBehaviour
	{
		[Inject]
		private DiContainer _container;
		[Inject]
		private QuestGameManager _gameManager;
		[Inject]
		private EventAggregator _eventAggregator;
		[Inject]
		private EventAggregatorSignal _eventSignal;
		[Inject]
		private QuestDataController _dataController;
		[Inject]
		private QuestBuilder _builder;

		/// <summary>
		/// Maps an event name to every giver with a trigger of that name. A giver with several
		/// triggers appears under several keys.
		/// </summary>
		private Dictionary<string, List<IQuestGiver>> _trackedQuestGivers = new Dictionary<string, List<IQuestGiver>>();
		private List<QuestUnit> _quests = new List<QuestUnit>();
		private List<IQuestGiver> _givers = new List<IQuestGiver>();
		private HashSet<int> _completedQuests = new HashSet<int>();

		/// <summary>
		/// Exposes the live set, so a caller enumerating it sees later completions.
		/// </summary>
		public IEnumerable<int> CompletedQuests { get { return _completedQuests; } }

		/// <summary>
		/// Injection runs this once the fields above are filled. The listeners it registers are
		/// removed in OnDisable.
		/// </summary>
		[Inject]
		private void Construct()
		{
			_eventSignal.Listen(OnRecieveEvent);
			PrepareConfigData();
			QuestGameManager.OnQuestRemoved += OnQuestRemoveHandler;
		}

		private void OnDisable()
		{
			QuestGameManager.OnQuestRemoved -= OnQuestRemoveHandler;
			_eventSignal.Unlisten(OnRecieveEvent);
		}

		public void AddQuestToComplete(int questID)
		{
			if (!_completedQuests.Contains(questID))
			{
				_completedQuests.Add(questID);
			}
		}

		public void AddQuestToComplete(QuestUnit quest)
		{
			AddQuestToComplete(quest.ID);
		}

		/// <summary>
		/// List.Find returns null when no quest has this ID, and callers such as QuestReward check
		/// for that.
		/// </summary>
		public QuestUnit GetQuest(int id)
		{
			return _quests.Find(q => q.ID == id);
		}

		public IQuestGiver GetGiver(int questID)
		{
			return _givers.Find(g => g.QuestID == questID);
		}

		public bool IsComplete(int id)
		{
			return _completedQuests.Contains(id);
		}

		public bool IsComplete(QuestUnit quest)
		{
			return _completedQuests.Contains(quest.ID);
		}

		/// <summary>
		/// Event names that no giver listens for are ignored.
		/// </summary>
		private void OnRecieveEvent(string eventName)
		{
			List<IQuestGiver> givers = null;
			if (_trackedQuestGivers.TryGetValue(eventName, out givers))
			{
				for (int i = 0; i < givers.Count; ++i)
				{
					givers[i].CheckTriggers();
				}
			}
		}

		/// <summary>
		/// Repeatable quests are never recorded as complete, so AutoQuestGiver can offer them
		/// again.
		/// </summary>
		private void OnQuestRemoveHandler(QuestUnit quest)
		{
			if (!quest.IsRepeatable)
			{
				AddQuestToComplete(quest);
			}
		}

		private void PrepareConfigData()
		{
			QuestHelper.Log("QUEST TRACKER::ON CONFIGS LOADED");
			CreateQuests();
			CreateGivers();
			QuestHelper.Log("QUEST TRACKER::LOADED CNT:{0}", _quests.Count);
		}

		private void CreateQuests()
		{
			for (int i = 0; i < _dataController.Configuration.Count; ++i)
			{
				var conf = _dataController.Configuration[i];
				QuestUnit unit = _builder.GetQuest(conf);
				_quests.Add(unit);
			}
		}

		private void CreateGivers()
		{
			for (int i = 0; i < _dataController.QuestGivers.Count; ++i)
			{
				var giver = _dataController.QuestGivers[i];

				// The container builds the giver with the quest ID and trigger dictionary as
				// constructor arguments, then fills its injected fields.
				var repoQuestGiver = _container.Instantiate<AutoQuestGiver>(new object[] { giver.QuestID, giver.Triggers });

				foreach (KeyValuePair<string, bool> pair in giver.Triggers)
				{
					if (_trackedQuestGivers.ContainsKey(pair.Key))
					{
						_trackedQuestGivers[pair.Key].Add(repoQuestGiver);
					}
					else
					{
						_trackedQuestGivers.Add(pair.Key, new List<IQuestGiver>());
						_trackedQuestGivers[pair.Key].Add(repoQuestGiver);
					}
				}

				_givers.Add(repoQuestGiver);
			}
		}
	}
}
