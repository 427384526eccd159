/*
 * A view for one daily-bonus entry whose setters return the view itself, so calls can be chained.
 * SetState toggles the received background and the optional confirm image, SetBalance shows an
 * item count and a sprite looked up from the item name, and SetTitle fills the title from the
 * DailyBonus localization category.
 */
namespace GALMEZA.Services.DailyBonus.UI
{
    using GALMEZA.Localization;
    using GALMEZA.Survival.Shop;
    using UnityEngine;
    using UnityEngine.UI;


    public class DailyBonusContentView : MonoBehaviour
    {
        [SerializeField]
        private GameObject _recievedBG;
        [SerializeField]
        private GameObject _recievedConfirmImage;
        [SerializeField]
        private Text _costLabel;

        [SerializeField]
        private Text _titleLabel;
        [SerializeField]
        private Image _slotIcon;

        /// <summary>
        /// Unity calls Reset when the component is added or reset in the editor, and the Init menu
        /// runs it too. It takes the first Image and the first Text found on this object or its
        /// children as the icon and the title.
        /// </summary>
        [ContextMenu("Init")]
        private void Reset()
        {
            _slotIcon = GetComponentInChildren<Image>();
            _titleLabel = GetComponentInChildren<Text>();
        }

        public DailyBonusContentView SetState(bool isActive)
        {
            // _recievedBG must be assigned, while the confirm image may be left empty.
            _recievedBG.SetActive(isActive);

            if (_recievedConfirmImage != null)
                _recievedConfirmImage.SetActive(isActive);

            return this;
        }

        public DailyBonusContentView SetBalance(ShopBalance balance)
        {
            // Both targets are optional, and an unassigned label or icon is skipped.
            if(_costLabel)
            {
                _costLabel.text = balance.ItemCount.ToString();
            }
            if(_slotIcon)
            {
                _slotIcon.sprite = GameConveter.ToSprite(balance.ItemName);
            }

            return this;
        }

        public DailyBonusContentView SetTitle(string localizationKey)
        {
            string title = LocalizationManager.GetValueWithinCategory("DailyBonus", localizationKey);
            _titleLabel.text = title;

            return this;
        }
    }
}
