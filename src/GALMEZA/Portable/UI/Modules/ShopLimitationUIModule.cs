using UnityEngine;
using UnityEngine.UI;

namespace GALMEZA.Portable.UI.Modules
{
    /// <summary>
    /// Shows how many more times a shop item can be bought; a negative limit (no limit) hides it.
    /// </summary>
    public class ShopLimitationUIModule : MonoBehaviour
    {
        [SerializeField] private GameObject _panel;
        [SerializeField] private Text _limit;

        public void SetLimit(int limit)
        {
            if (_panel)
            {
                _panel.SetActive(limit >= 0);
            }
            if (_limit)
            {
                _limit.text = limit.ToString();
            }
        }
    }
}
