using UnityEngine;
using UnityEngine.UI;

namespace GALMEZA.Portable.UI.Modules
{
    /// <summary>
    /// Fill bar of a slot, such as an item's durability.
    /// </summary>
    public class ImageFillUIModule : MonoBehaviour
    {
        [SerializeField] private Image _fill;

        public void SetFill(float value)
        {
            if (_fill)
            {
                _fill.fillAmount = Mathf.Clamp01(value);
            }
        }

        public void SetFillColor(Color color)
        {
            if (_fill)
            {
                _fill.color = color;
            }
        }
    }
}
