using UnityEngine;
using UnityEngine.UI;

namespace GALMEZA.Portable.UI
{
    /// <summary>
    /// Badge on a button: Indicate(text) shows it with the text, Indicate(null) hides it.
    /// </summary>
    public class GameButtonIndicator : MonoBehaviour
    {
        [SerializeField] private GameObject _indicator;
        [SerializeField] private Text _text;

        public void Indicate(string text)
        {
            if (_indicator)
            {
                _indicator.SetActive(text != null);
            }
            if (_text)
            {
                _text.text = text ?? string.Empty;
            }
        }
    }
}
