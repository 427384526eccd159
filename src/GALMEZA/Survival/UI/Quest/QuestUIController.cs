/*
 * Keeps the quest list in step with one of two quest collections, active or completed, and points
 * the detail panel at a quest. Construct builds both collections and selects the active tab.
 * SetContent switches tabs, resets the detail panel to the first quest and rebuilds the list.
 * UpdateQuestViews spawns a pooled QuestUIView, keyed by quest ID, for each quest that has no row
 * yet. It despawns rows whose quest has left the collection. It runs on enable and whenever
 * QuestGameManager reports a quest added or removed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using GALMEZA.Survival.QuestSystem;
using UnityEngine;
using Zenject;

namespace GALMEZA.Survival.UI.Quest
{
    public class QuestUIController : MonoBehaviour
    {
        #region Fields

        private DiContainer _container;
        private Pool _pool;

        private QuestGameManager _questManager;
        private QuestTracker _tracker;

        [SerializeField] private Transform _questViewsContent;
        private QuestUIInfo _infoView;
        private IQuestCollection _activeCollection;

        /// <summary>
        /// Keys are gathered here first because _createdViews can't be changed while it is being
        /// enumerated; the list is reused and cleared after each pass.
        /// </summary>
        private List<int> _removeIDList = new List<int>(30);
        /// <summary>
        /// Maps quest ID to its spawned row; a row in this map stays out of the pool until
        /// RemoveView despawns it.
        /// </summary>
        private Dictionary<int, QuestUIView> _createdViews = new Dictionary<int, QuestUIView>();
        private Dictionary<TabType, IQuestCollection> _contentTypes = new Dictionary<TabType, IQuestCollection>();

        #endregion

        public class Pool : Zenject.MonoMemoryPool<QuestUIView>
        {
        }


        [Inject]
        private void Construct
        (DiContainer container, Pool pool, QuestGameManager questManager, QuestUIInfo infoView, QuestTracker tracker)
        {
            _container = container;
            _pool = pool;
            _questManager = questManager;
            _infoView = infoView;
            _tracker = tracker;

            _contentTypes.Add(TabType.Active, new ActiveQuestCollection(questManager));
            _contentTypes.Add(TabType.Completed, new CompletedQuestCollection(tracker));

            // UpdateQuestViews and SetDefaultQuestInfo both read _activeCollection, which is first
            // assigned by this call.
            SetContent(TabType.Active);
        }

        private void OnEnable()
        {
            QuestGameManager.OnQuestAdded += OnQuestAddedHandler;
            QuestGameManager.OnQuestRemoved += OnQuestRemovedHandler;

            UpdateQuestViews();
        }

        private void OnDisable()
        {
            QuestGameManager.OnQuestRemoved -= OnQuestRemovedHandler;
            QuestGameManager.OnQuestAdded -= OnQuestAddedHandler;
        }

        private void UpdateQuestViews()
        {
            var quests = _activeCollection.GetCollection();
            
            // Initialize view spawning
            foreach (var quest in quests)
            {
                // The detail panel is filled only when it shows nothing, so the first quest
                // iterated becomes the default.
                if (_infoView.Quest == null)
                {
                    _infoView.ShowInfo(quest);
                }
                
                if (!_createdViews.ContainsKey(quest.ID))
                {
                    CreateQuestView(quest);
                }
            }
            
            // Remove unavailable views...
            foreach (var view in _createdViews)
            {
                // A row stays while its tracked quest is still in the current collection, so
                // switching tabs despawns the other tab's rows.
                if (!quests.Contains(view.Value.TrackedQuest))
                {
                    _removeIDList.Add(view.Key);
                }
            }

            foreach (var id in _removeIDList)
            {
                RemoveView(id);
            }
            _removeIDList.Clear();
        }

        private void CreateQuestView(QuestUnit quest)
        {
            QuestUIView _inst = _pool.Spawn();

            _inst.SetQuest(quest);
            
            _inst.transform.SetParent(_questViewsContent);
            _inst.transform.localScale = Vector3.one;
            _inst.gameObject.SetActive(true);
            
            // Add throws on a duplicate ID; the ContainsKey check in UpdateQuestViews keeps each
            // ID to one row.
            _createdViews.Add(quest.ID,_inst);
        }

        private void RemoveView(int id)
        {
            if (_createdViews.ContainsKey(id))
            {
                _pool.Despawn(_createdViews[id]);
                _createdViews.Remove(id);
            }
        }

        private void OnQuestRemovedHandler(QuestUnit quest)
        {
            UpdateQuestViews();

            // If the removed quest was on display, the panel moves to the first quest left or to
            // its empty state.
            if (_infoView.Quest == quest)
            {
                SetDefaultQuestInfo();
            }
        }

        private void SetDefaultQuestInfo()
        {
            var quests = _activeCollection.GetCollection();
            // A null or empty collection puts the panel in its empty state through ShowInfo(null).
            if (quests.IsNullOrEmpty())
            {
                _infoView.ShowInfo(null);
                return;
            }
            
            var firstQuest = quests.First();
            if (firstQuest != null)
            {
                _infoView.ShowInfo(firstQuest);
            }
        }

        private void OnQuestAddedHandler(QuestUnit quest)
        {
            UpdateQuestViews();
        }

        public void SetContent(TabType type)
        {
            _activeCollection = _contentTypes[type];
            SetDefaultQuestInfo();
            UpdateQuestViews();
        }

        /// <summary>
        /// Overload for UI events. The int is cast straight to TabType, so it must match a tab
        /// added in Construct, or the dictionary lookup throws.
        /// </summary>
        public void SetContent(int id)
        {
            SetContent((TabType) id);
        }
    }
}
