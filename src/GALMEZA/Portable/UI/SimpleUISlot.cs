using System;
using GALMEZA.Portable.UI.Modules;
using UnityEngine;
using UnityEngine.UI;

namespace GALMEZA.Portable.UI
{
    /// <summary>
    /// A clickable UI cell with a label, an icon and a background. It holds one data object, handed
    /// to its callback on click; extra behaviour comes from modules on the same GameObject.
    /// </summary>
    public class SimpleUISlot : MonoBehaviour
    {
        [SerializeField] private Text _text;
        [SerializeField] private Image _icon;
        [SerializeField] private Image _background;
        public Button _button;

        private Action<SimpleUISlot, object> _callback;
        private bool _colorsRead;
        private Color _textColor = Color.white;
        private Color _backgroundColor = Color.white;

        public object OnClickData { get; private set; }

        /// <summary>
        /// True while the slot holds no data.
        /// </summary>
        public bool IsEmpty
        {
            get { return OnClickData == null; }
        }

        public Image SlotImage
        {
            get { return _icon; }
        }

        public Color BackdroundColor
        {
            get { return _background ? _background.color : Color.clear; }
            set
            {
                if (_background)
                {
                    _background.color = value;
                }
            }
        }

        private void Awake()
        {
            ReadColors();
            if (_button)
            {
                // A clone of a live slot arrives with the listener already copied.
                _button.onClick.RemoveListener(Click);
                _button.onClick.AddListener(Click);
            }
        }

        public void Init(string text, Sprite icon, Color? iconColor = null)
        {
            SetText(text);
            SetIcon(icon);
            SetIconColor(iconColor ?? Color.white);
        }

        /// <summary>
        /// Empties the slot: no text, icon, data, callback or purchase limit, and the prefab's colours.
        /// </summary>
        public void Clear()
        {
            ReadColors();
            SetText(string.Empty);
            SetTextColor(_textColor);
            SetIcon(null);
            SetIconColor(Color.white);
            BackdroundColor = _backgroundColor;
            SetInteractable(true);
            _callback = null;
            OnClickData = null;
            GetModule<SpawnerUIModule>()?.Clear();
            GetModule<ShopLimitationUIModule>()?.SetLimit(-1);
        }

        public void SetText(string text)
        {
            if (_text)
            {
                _text.text = text;
            }
        }

        public void SetTextColor(Color color)
        {
            if (_text)
            {
                _text.color = color;
            }
        }

        /// <summary>
        /// A null sprite hides the icon.
        /// </summary>
        public void SetIcon(Sprite icon)
        {
            if (_icon)
            {
                _icon.sprite = icon;
                _icon.enabled = icon != null;
            }
        }

        public void SetIconColor(Color color)
        {
            if (_icon)
            {
                _icon.color = color;
            }
        }

        public void SetInteractable(bool state)
        {
            if (_button)
            {
                _button.interactable = state;
            }
        }

        public void SetCallback(Action<SimpleUISlot, object> callback, object data = null)
        {
            _callback = callback;
            OnClickData = data;
        }

        /// <summary>
        /// Runs the callback with this slot and its data, unless a ConfirmationUIModule wants a second tap first.
        /// </summary>
        public void Click()
        {
            var confirmation = GetModule<ConfirmationUIModule>();
            if (confirmation && !confirmation.Confirm())
            {
                return;
            }
            _callback?.Invoke(this, OnClickData);
        }

        public T GetModule<T>() where T : Component
        {
            return GetComponent<T>();
        }

        private void ReadColors()
        {
            if (_colorsRead)
            {
                return;
            }
            _colorsRead = true;
            _textColor = _text ? _text.color : Color.white;
            _backgroundColor = BackdroundColor;
        }
    }
}
