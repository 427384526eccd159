/*
 * Shows one helper message with a typewriter effect. SetData resolves the localized text and the
 * per-character delay. It then restarts a coroutine that reveals the text one character at a time
 * and raises OnCompletePrint at the end.
 */
using System;
using System.Collections;
using GALMEZA.Localization;
using GALMEZA.Portable.Singletons;
using GALMEZA.Survival.HelperSystem;
using GALMEZA.Survival.HelperSystem.Data;
using UnityEngine;
using UnityEngine.UI;

namespace GALMEZA.Survival.UI.Helper
{
    public class HelperUIView : MonoBehaviour
    {
        public event Action OnCompletePrint;

        [SerializeField]
        private GameObject _helperStateBlock;

        [SerializeField]
        private Text _messageLabel;

        private string _textToPrint;
        private float _printDelay;

        public void SetData(HelperMessageData data)
        {
            UpdateBestFit();
            _textToPrint = LocalizationManager.GetValue(data.LocalizationKey);
            _printDelay = data.TypingSpeed;
            PrintText();
        }

        public void SetHelperBlock(bool isActive)
        {
            _helperStateBlock.SetActive(isActive);
        }

        private void PrintText()
        {
            // Stopping first cancels an unfinished print, so a new message never mixes with the
            // previous one.
            StopAllCoroutines();
            StartCoroutine(Typing());
        }

        private IEnumerator Typing()
        {
            // Runs Length + 1 steps so both the empty and the full text are shown: "Hi" shows "",
            // "H", then "Hi". The wait uses real time, so typing continues at time scale 0.
            for (var i = 0; i < _textToPrint.Length + 1; i++){
                _messageLabel.text = _textToPrint.Substring(0, i);
                yield return new WaitForSecondsRealtime(_printDelay);
            }

            if (OnCompletePrint != null)
            {
                OnCompletePrint();
            }
        }

        public void UpdateBestFit()
        {
            // Best fit is switched off whenever a hieroglyph language is active.
            _messageLabel.resizeTextForBestFit = !LocalizationManager.IsHieroglyphLanguageActive();
        }

        public void Btn_close()
        {
            HelperController.Instance.UIController.HideMessage();
        }
    }
}
