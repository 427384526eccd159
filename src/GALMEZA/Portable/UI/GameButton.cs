/*
 * Wraps a Button with an on/off flag. Awake uses the Button on the same object if none is
 * assigned, and passes its clicks to OnClick with this GameButton as the argument. A click does
 * not change the state. Only the state setter does, and it shows or hides _active to match.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace GALMEZA.Portable.UI
{
    /// <summary>
    /// A button with an on/off state, shown by the _active object; a GameButtonGroup keeps one on.
    /// </summary>
    public class GameButton : MonoBehaviour
    {
        [SerializeField] private Button _button;
        [SerializeField] private GameObject _active;

        private bool _state;

        public event Action<GameButton> OnClick;

        public bool state
        {
            get { return _state; }
            set
            {
                _state = value;
                UpdateState();
            }
        }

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
            // Applies the current flag at start, so _active is hidden unless the state was set to
            // true earlier.
            UpdateState();
        }

        private void Click()
        {
            OnClick?.Invoke(this);
        }

        protected virtual void UpdateState()
        {
            if (_active)
            {
                _active.SetActive(_state);
            }
        }
    }
}
