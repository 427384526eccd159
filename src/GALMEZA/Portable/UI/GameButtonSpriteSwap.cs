using UnityEngine;
using UnityEngine.UI;

namespace GALMEZA.Portable.UI
{
    /// <summary>
    /// GameButton that also shows its state by swapping the image's sprite.
    /// </summary>
    public class GameButtonSpriteSwap : GameButton
    {
        [SerializeField] private Image _image;
        [SerializeField] private Sprite _normal;
        [SerializeField] private Sprite _selected;

        protected override void UpdateState()
        {
            base.UpdateState();
            if (_image)
            {
                _image.sprite = state ? _selected : _normal;
            }
        }
    }
}
