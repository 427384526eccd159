/*
 * Hands a configured quest to the player automatically. Each trigger key names an event and
 * whether it must have been received. When the event aggregator agrees on every key and the
 * tracker has not marked the quest complete, the tracker's quest is added to the game manager.
 */
using System.Collections.Generic;
using Zenject;
using UnityEngine;

namespace GALMEZA.Survival.QuestSystem.QuestGivers
{
	public class AutoQuestGiver : IQuestGiver
	{
		[Inject]
		private EventAggregator _eventAggregator;
		[Inject]
		private QuestGameManager _gameManager;
		[Inject]
		private QuestTracker _tracker;

		public int QuestID { get; set; }

		private Dictionary<string, bool> _triggers;
		public Dictionary<string, bool> Triggers { get { return _triggers; } }

		public AutoQuestGiver(int questID, Dictionary<string, bool> triggers)
		{
			QuestID = questID;
			_triggers = triggers;			
		}

		public void CheckTriggers()
		{
			foreach (KeyValuePair<string, bool> pair in _triggers)
			{
                Debug.Log(" TRIGGER = " + pair.Key);
				bool value = _eventAggregator.IsEventRecived(pair.Key);
				// The first mismatch stops the check. An empty trigger dictionary passes straight
				// to the completion test.
				if (value != pair.Value) return;
			}

			if (_tracker.IsComplete(QuestID)) return;

			_gameManager.AddQuest(_tracker.GetQuest(QuestID));
		}
	}
}
