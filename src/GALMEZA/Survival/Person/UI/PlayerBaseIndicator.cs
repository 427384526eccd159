/*
 * A stat bar: subclasses bind UpdateBar to a PlayerStats change event, and OpenInventory opens the
 * inventory menu with the food that FindEatable returns selected.
 */
using GALMEZA.Portable.Singletons;
using GALMEZA.Reusable;
using GALMEZA.Survival.DataBase.GameClasses;
using GALMEZA.Survival.Inventory;
using GALMEZA.Survival.UI;
using UnityEngine;
using UnityEngine.UI;

namespace GALMEZA.Survival.Person.UI
{
    public class PlayerBaseIndicator : MonoBehaviour
    {
        [SerializeField] private Image _fillImage = default;
        [SerializeField] private Text _displayText = default;
        [SerializeField] private GraphicTint _graphicTint = default;

        /// <summary>
        /// Editor Reset fills the references from this object and its children.
        /// </summary>
        private void Reset()
        {
            _fillImage = GetComponent<Image>();
            _displayText = GetComponentInChildren<Text>();
            _graphicTint = GetComponent<GraphicTint>();
        }

        public void OnPlayerStart()
        {
            PlayerStats.Instance.UpdateUI();
        }

        /// <summary>
        /// Percents fills the bar and becomes a whole number, so 0.374 shows "37"; the tint plays
        /// only when the stat is low.
        /// </summary>
        public void UpdateBar(RangedFloatValue value, bool isLow)
        {
            if (isLow && _graphicTint)
            {
                _graphicTint.Call();
            }

            if (_fillImage)
            {
                _fillImage.fillAmount = value.Percents;
            }

            if (_displayText)
            {
                _displayText.text = Mathf.Round(value.Percents * 100).ToString();
            }
        }

        public void CallInfo()
        {
        }

        /// <summary>
        /// Default pick: the first inventory consumable with Count above zero; subclasses narrow it
        /// by what the food restores.
        /// </summary>
        public virtual ItemRecord FindEatable()
        {
            return AutoSingletonMonoBehaviour<ItemStorageManager>.Instance.inventoryStorage.FilteredRecord(x =>
                GameConveter.ToItemType(x.Id) == ItemTypes.Consumable && x.Count > 0);
        }

        public void OpenInventory()
        {
            // The player canvas is activated first, then its inventory menu.
            var inventory = GameUIManager.Instance.SetActiveController<PlayerCanvasUIController>(true)
                .SetActiveController<InventoryMenuUIController>(true);
            var inventoryUI = inventory._InventoryUiController;

            var eatable = FindEatable();

            if (eatable != null)
            {
                inventoryUI.SetActiveSlot(eatable);
            }
            else
            {
                Debug.Log("Not Found.");
            }
        }
    }
}
