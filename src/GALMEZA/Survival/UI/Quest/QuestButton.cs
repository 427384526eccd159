/*
 * Button handler that opens the quest window through the scene's QuestUIProxy.
 */
using GALMEZA.Survival.QuestSystem;
using UnityEngine;
using Zenject;

namespace GALMEZA.Survival.UI.Quest
{
	public class QuestButton : MonoBehaviour
	{
        #region Private
		private QuestUIProxy _controller;
        /// <summary>
        /// Searches the scene only while nothing is cached. If no proxy is found, the search
        /// repeats on the next click.
        /// </summary>
        private QuestUIProxy GetQuestUIController()
        {
            if (_controller == null)
			{
			    _controller = FindObjectOfType<QuestUIProxy>();
            }

			return _controller;
		}
        #endregion
		#region Public
		public void BtnShowUI()
		{
			QuestUIProxy controller = GetQuestUIController();

			if (controller != null)
			{
				controller.SetWindowState(true);
			}
		}
        #endregion

    }
}
