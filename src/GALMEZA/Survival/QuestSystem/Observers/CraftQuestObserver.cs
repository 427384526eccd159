/*
 * Counts crafted items toward the target in the condition's "Count" entry. It tracks either the
 * listed item ids or, when ObjectIDs is empty, an ItemTypes category named by the "Category"
 * value. Each "CompleteCraft" event that passes the filter leaves its amount in _craftedCount, and
 * UpdateQuestState adds that to the stored progress, clamps it to the target, writes the progress
 * text, percent and completion flag, and calls UpdateProgress on the quest.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using GALMEZA.Survival.DataBase.GameClasses;
using GALMEZA.Survival.QuestSystem;
using GALMEZA.Survival.QuestSystem.Configuration;
using GALMEZA.Survival.QuestSystem.Rewards;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;

namespace GALMEZA.Survival.QuestSystem.Observers
{
	public class CraftQuestObserver:QuestAbstractObserver
	{
		CraftSignal _craftSignal;
		List<int> _targetObjectID;
		int _craftTargetCount;
		int _craftedCount;
		ItemTypes _targetCategory;

		/// <summary>
		/// Item is the first member, so _trackState starts as Item and only switches when ObjectIDs
		/// is empty.
		/// </summary>
		enum TrackState
		{
			Item,
			Category
		}
		TrackState _trackState;

		[Inject]
		void Construct(CraftSignal signal)
		{
			_craftSignal = signal;
			_craftSignal.Listen(OnCraftHandler);
		}

		void OnDisable()
		{
			_craftSignal.Unlisten(OnCraftHandler);
		}

		public override void SetObservableQuest(QuestUnit quest, QuestCondition condition)
		{
			base.SetObservableQuest(quest, condition);
			if (condition.ObjectIDs.IsNullOrEmpty())
			{
				_trackState = TrackState.Category;
				// The text must name an ItemTypes member, or Enum.Parse throws.
				_targetCategory = (ItemTypes) Enum.Parse(typeof(ItemTypes), GetAdditionalValue("Category","None"));
			}
			else
			{
				_targetObjectID = condition.ObjectIDs;
			}
			// Read directly from the condition's data, so a condition without "Count" throws
			// KeyNotFoundException here.
			_craftTargetCount = int.Parse(condition.AdditionalData["Count"]);
			SetInitialProgress();
		}

		protected override void UpdateQuestState()
		{
			if (IsQuestCompleted()||IsConditionCompleted()) return;

			var observerKey = "o_craft"+_targetObjectID;
			var progress = GetAdditionalValue(observerKey, 0.ToString());

			int currentProgress = int.Parse(progress);
			// Example: stored 3, crafted 4, target 5 gives Clamp(7, 0, 5) = 5, which then sets
			// c_complete.
			currentProgress = Mathf.Clamp(currentProgress + _craftedCount, 0, _craftTargetCount);
			// Reset so each craft amount is added only once.
			_craftedCount = 0;

			WritePair(observerKey, currentProgress.ToString());
			WriteProgress(string.Format("{0}/{1}", currentProgress, _craftTargetCount));
			WriteProgressPercent((float)currentProgress / (float)_craftTargetCount);

			if (currentProgress >= _craftTargetCount)
			{
				WritePair("c_complete", 1.ToString());
			}

			QuestHelper.Log("Update quest observer for quest{0} my observer type:{1}",_observableQuest.ID,_observableCondition.QuestAction);

			_observableQuest.UpdateProgress();
		}

		protected override void SetInitialProgress()
		{
			base.SetInitialProgress();

			WriteProgress(string.Format("{0}/{1}", 0, _craftTargetCount));
		}

		void OnCraftHandler(string action, string id, string count)
		{
			if (action != "CompleteCraft") return;

			var itemId = int.Parse(id);
			switch (_trackState)
			{
				case TrackState.Item:
					if (!_targetObjectID.Contains(itemId)) return;
					break;
				case TrackState.Category:
					if (GameConveter.ToItemType(itemId) != _targetCategory) return;
					break;
			}

			// The amount replaces rather than adds, and UpdateQuestState consumes it right away.
			_craftedCount = int.Parse(count);

			UpdateQuestState();
		}
	}
}
