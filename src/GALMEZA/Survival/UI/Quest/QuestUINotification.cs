/*
 * Shows a localized tip whenever a quest is added, updated or completed, and lights the new-info
 * image until HideBtn turns it off. The event handlers are attached only while the component is
 * enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using GALMEZA.Survival.QuestSystem;
using GALMEZA.Portable.Singletons;
using GALMEZA.Survival.Tips;
using GALMEZA.Localization;

namespace GALMEZA.Survival.UI.Quest
{
	public class QuestUINotification : MonoBehaviour
	{
        #region INSPECTOR

        [SerializeField]
        private Image _newInfoImage;
		#endregion
		#region Mono
		private void OnEnable()
		{
			QuestGameManager.OnQuestComplete += UpdateQuestInfo;
			QuestGameManager.OnQuestAdded += UpdateQuestInfo;
			QuestGameManager.OnQuestUpdate += UpdateQuestInfo;
		}

		private void OnDisable()
		{
			QuestGameManager.OnQuestComplete -= UpdateQuestInfo;
			QuestGameManager.OnQuestAdded -= UpdateQuestInfo;
			QuestGameManager.OnQuestUpdate -= UpdateQuestInfo;
        }
        #endregion

        #region public
        /// <summary>
        /// The tip is chosen by the quest's current state, not by which event fired. Complete, New
        /// and InProgress each map to one notification key. Any other state shows no tip, but the
        /// new-info image is still enabled.
        /// </summary>
        private void UpdateQuestInfo(QuestUnit quest)
        {
            switch (quest.State)
            {
                case QuestState.Complete:
                    AutoSingletonMonoBehaviour<TipsManager>.Instance.AddTip(LocalizationManager.GetQuestNotification("Complete"), 3f, 0);
                    break;
                case QuestState.New:
                    AutoSingletonMonoBehaviour<TipsManager>.Instance.AddTip(LocalizationManager.GetQuestNotification("New"), 3f, 0);
                    break;
                case QuestState.InProgress:
                    AutoSingletonMonoBehaviour<TipsManager>.Instance.AddTip(LocalizationManager.GetQuestNotification("Update"), 3f, 0);
                    break;
            }

            if(_newInfoImage != null)
            {
                _newInfoImage.enabled = true;
            }
        }

        /// <summary>
        /// Unlike UpdateQuestInfo, this does not check for a missing image.
        /// </summary>
        public void HideBtn()
		{
			_newInfoImage.enabled = false;
		}

        #endregion
    }
}
