/*
 * Mirrors a Toggle onto an Image. While enabled, it listens to onValueChanged and sets the sprite
 * to _on or _off. OnEnable also applies the current isOn at once, so a change made while the
 * component was disabled still shows.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a Toggle's isOn by swapping the image's sprite.
/// </summary>
public class GameToggleSpriteSwap : MonoBehaviour
{
    [SerializeField] private Toggle _toggle;
    [SerializeField] private Image _image;
    [SerializeField] private Sprite _on;
    [SerializeField] private Sprite _off;

    private void OnEnable()
    {
        if (!_toggle)
        {
            return;
        }
        _toggle.onValueChanged.AddListener(Swap);
        Swap(_toggle.isOn);
    }

    private void OnDisable()
    {
        if (_toggle)
        {
            _toggle.onValueChanged.RemoveListener(Swap);
        }
    }

    private void Swap(bool isOn)
    {
        if (_image)
        {
            _image.sprite = isOn ? _on : _off;
        }
    }
}
