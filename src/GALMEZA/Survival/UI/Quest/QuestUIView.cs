/*
 * One row in the quest list, showing the tracked quest's localized title, its progress on every
 * slider and the objects set up for its current state. SetQuest subscribes to the quest's
 * OnValuesUpdate and repaints. OnEnable and OnDisable add and remove that subscription as the
 * pooled row is shown and hidden. The click handler hands the quest to the injected QuestUIInfo
 * panel.
 */
using System;
using System.Collections.Generic;
using GALMEZA.Survival.QuestSystem;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace GALMEZA.Survival.UI.Quest
{
    public class QuestUIView : MonoBehaviour
    {
        [SerializeField] private Text _headerLabel;
        [SerializeField] private Slider[] _progressBars;

        [SerializeField] private List<StateContainer> _states;
        private StateContainer _currentState;

        [Serializable]
        internal class StateContainer
        {
            /// <summary>
            /// The quest state whose objects this entry switches on.
            /// </summary>
            public QuestState CurrentState;
            [SerializeField] private GameObject[] _activeObjects;

            public void SetActive(bool isActive)
            {
                foreach (var obj in _activeObjects)
                {
                    obj.SetActive(isActive);
                }
            }
        }

        [Inject] private QuestUIInfo _infoView;

        public QuestUnit TrackedQuest { get; private set; }

        public void SetQuest(QuestUnit quest)
        {
            TrackedQuest = quest;
            TrackedQuest.OnValuesUpdate += OnQuestUpdate;

            UpdateView();
        }

        private void OnQuestUpdate()
        {
            UpdateView();
        }

        private void OnEnable()
        {
            if (TrackedQuest != null)
            {
                TrackedQuest.OnValuesUpdate += OnQuestUpdate;
                UpdateView();
            }
        }

        private void OnDisable()
        {
            if (TrackedQuest != null)
            {
                TrackedQuest.OnValuesUpdate -= OnQuestUpdate;
            }
        }

        private void UpdateView()
        {
            _headerLabel.text = SmartLocalization.LanguageManager.Instance.GetTextValue(TrackedQuest.GetTitle());
            foreach (var bar in _progressBars)
            {
                bar.value = TrackedQuest.GetProgress();
            }

            SetState(TrackedQuest.State);
        }

        private void SetState(QuestState state)
        {
            // Turning the old state's objects off before the new ones go on lets two states share
            // an object and still leave it active.
            if (_currentState != null)
            {
                _currentState.SetActive(false);
            }

            // If no entry matches, the previous state's objects stay off and nothing is switched
            // on.
            _currentState = _states.Find(s => s.CurrentState == state);
            if (_currentState != null)
            {
                _currentState.SetActive(true);
            }
        }

        public void BtnShowInfo()
        {
            _infoView.ShowInfo(TrackedQuest);
        }
    }
}
