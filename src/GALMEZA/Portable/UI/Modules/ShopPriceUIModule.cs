using UnityEngine;
using UnityEngine.UI;

namespace GALMEZA.Portable.UI.Modules
{
    /// <summary>
    /// Price label of a shop slot, with a coin image shown for coin prices.
    /// </summary>
    public class ShopPriceUIModule : MonoBehaviour
    {
        [SerializeField] private Text _price;
        [SerializeField] private GameObject _coinsImage;

        public void SetPrice(string price)
        {
            if (_price)
            {
                _price.text = price;
            }
        }

        public void SetActiveCoinsImage(bool state)
        {
            if (_coinsImage)
            {
                _coinsImage.SetActive(state);
            }
        }
    }
}
