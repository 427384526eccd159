/*
 * Detail panel for one quest, showing its name, description, condition progress and rewards, plus
 * a reward button. ShowInfo moves the OnValuesUpdate subscription from the previous quest to the
 * new one and switches between the enabled and empty content. Every update repaints all condition
 * and reward slots. Slots past the end of a list, slots for null entries and slots for rewards of
 * type "Quest" are hidden. The reward button is clickable only in the Complete state. Pressing it
 * has QuestGameManager apply the reward and then remove the quest.
 */
using System;
using GALMEZA.Survival.QuestSystem;
using GALMEZA.Survival.QuestSystem.Rewards;
using GALMEZA.SaveSystem.Database;
using UnityEngine;
using Zenject;
using Button = UnityEngine.UI.Button;
using Object = System.Object;

namespace GALMEZA.Survival.UI.Quest
{
    public class QuestUIInfo : MonoBehaviour
    {
        [Inject] private QuestGameManager _questManager;

        [SerializeField] private Transform _rewardRoot;
        [SerializeField] private GameObject _rewardPrefab;
        [SerializeField] private QuestInfoSlot[] _rewardSlots;
        [SerializeField] private Transform _conditionRoot;
        [SerializeField] private GameObject _conditionPrefab;
        [SerializeField] private QuestInfoSlot[] _conditionSlots;
        [SerializeField] private UnityEngine.UI.Text _questInfo;
        [SerializeField] private UnityEngine.UI.Text _questName;

        private QuestUnit _quest;

        [SerializeField] private GameObject _enabledContent;
        [SerializeField] private GameObject _disabledContent;
        [SerializeField] private Button _rewardButton;

        public QuestUnit Quest
        {
            get { return _quest; }
        }

        private void Awake()
        {
            // Until ShowInfo assigns a quest, _quest is null, so the panel starts on its empty
            // content.
            SetView(_quest != null);
        }

        private void OnEnable()
        {
            if (_quest != null)
            {
                // Re-enabling repaints the panel and restores the subscription dropped in
                // OnDisable; ShowInfo unsubscribes first, so no second handler is added.
                ShowInfo(_quest);
            }
        }

        private void OnDisable()
        {
            if (_quest != null)
            {
                _quest.OnValuesUpdate -= OnQuestUpdate;
            }
        }

        public void ShowInfo(QuestUnit quest)
        {
            // Dropping the old quest's handler keeps its updates from repainting the panel after
            // another quest is shown.
            if (_quest != null)
            {
                _quest.OnValuesUpdate -= OnQuestUpdate;
            }

            _quest = quest;
            SetView(_quest != null);

            if (_quest != null)
            {
                _quest.OnValuesUpdate += OnQuestUpdate;
            }
            else
            {
                // A null quest leaves the empty content showing and skips UpdateInfo, which reads
                // _quest.
                return;
            }

            UpdateInfo();
        }

        private void UpdateInfo()
        {
            // This flag is the only thing that limits the reward button to completed quests;
            // BtnApplyReward itself checks only for null.
            _rewardButton.interactable = _quest.State == QuestState.Complete; 
            
            for (int i = 0; i < _conditionSlots.Length; i++)
            {
                // With 3 slots and 2 conditions, slots 0 and 1 are filled and slot 2 is hidden.
                // Conditions beyond the slot count are not shown.
                if (i < _quest.Conditions.Count && _quest.Conditions[i] != null)
                {
                    _conditionSlots[i].InitializeSlot(_quest.Conditions[i].GetProgress(),
                        _quest.Conditions[i].GetSpriteName());
                    _conditionSlots[i].gameObject.SetActive(true);
                }
                else
                {
                    _conditionSlots[i].gameObject.SetActive(false);
                }
            }

            for (int i = 0; i < _rewardSlots.Length; i++)
            {
                if (i < _quest.Rewards.Count && _quest.Rewards[i] != null && _quest.Rewards[i].RewardType != "Quest")
                {
                    _rewardSlots[i].InitializeSlot(_quest.Rewards[i].GetInfo(), _quest.Rewards[i].GetSprite());
                    _rewardSlots[i].gameObject.SetActive(true);
                }
                else
                {
                    _rewardSlots[i].gameObject.SetActive(false);
                }
            }

            // GetTitle and GetPhrase supply the values looked up in the LanguageManager; the
            // looked-up text is what the labels display.
            _questName.text = SmartLocalization.LanguageManager.Instance.GetTextValue(_quest.GetTitle());
            _questInfo.text = SmartLocalization.LanguageManager.Instance.GetTextValue(_quest.GetPhrase());
        }

        private void SetView(bool isActive)
        {
            _enabledContent.SetActive(isActive);
            _disabledContent.SetActive(!isActive);
        }

        private void OnQuestUpdate()
        {
            UpdateInfo();
        }

        public void BtnApplyReward()
        {
            if (_quest == null)
            {
                return;
            }

            // The reward is applied before the quest is removed.
            _questManager.ApplyReward(this._quest);

            _questManager.RemoveQuest(_quest);
        }
    }
}
