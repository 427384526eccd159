/*
 * Shows or hides a tip panel and writes a tip's localized text into it; the text, background and
 * border are optional.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace GALMEZA.Survival.Tips
{
	public class TipsUIController : GALMEZA.Portable.UI.UIController  {

        [SerializeField]
        private GameObject _panel;
        [Header("Nullable")]
        [SerializeField]
        private Text _tipText;
        [Header("Nullable")]
        [SerializeField]
        private Image _background;
        [Header("Nullable")]
        [SerializeField]
        private Image _border;

        public void SetTip(GameTip msg)
        {
            // A null tip hides the panel.
            if(msg == null)
            {
                SetActive(false);
                return;
            }

            SetActive(true);
            if (!_tipText)
                return;
           // Uses the localized text when the lookup is non-empty, and otherwise the raw message.
           _tipText.text = GALMEZA.Localization.LocalizationManager.GetTip(msg.Message) == string.Empty
                ? msg.Message
                : GALMEZA.Localization.LocalizationManager.GetTip(msg.Message);
                
            _tipText.color = Color.white;
        }

        /// <summary>
        /// The panel itself is required; the other elements are toggled only when they are
        /// assigned.
        /// </summary>
        public override void SetActive(bool state = false)
        {
            _panel.SetActive(state);

            if (_background)
                _background.enabled = state;

            if (_border)
                _border.enabled = state;
            
            if (_tipText)
                _tipText.enabled = state;
            
        }
	}
}
