/*
 * Detects a double press on a Button. Each click records Time.unscaledTime, and a click within
 * _interval of the recorded one runs the action given to SetDoubleClick and clears the record.
 * Example with 0.4: clicks at 1.0 and 1.3 fire the action, and a third click at 1.5 starts a new
 * pair. Unscaled time keeps this working while the game is paused.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace GALMEZA.Portable.UI.Modules
{
    /// <summary>
    /// Runs an action when the slot's button is pressed twice within the interval.
    /// </summary>
    public class DoubleClickUIModule : MonoBehaviour
    {
        [SerializeField] private Button _button;
        [SerializeField] private float _interval = 0.4f;

        private Action _onDoubleClick;
        private float _lastClick = float.MinValue;

        private void Awake()
        {
            if (!_button)
            {
                _button = GetComponent<Button>();
            }
            if (_button)
            {
                _button.onClick.RemoveListener(Click);
                _button.onClick.AddListener(Click);
            }
        }

        public void SetDoubleClick(Action action)
        {
            _onDoubleClick = action;
            // Clearing the record means a click made before the action changed cannot pair with
            // one made after.
            _lastClick = float.MinValue;
        }

        private void Click()
        {
            if (Time.unscaledTime - _lastClick <= _interval)
            {
                _lastClick = float.MinValue;
                _onDoubleClick?.Invoke();
                return;
            }
            _lastClick = Time.unscaledTime;
        }
    }
}
