/*
 * A confirmation dialog for a shop offer. AskConfirmation fills it and Buy acts on it, and
 * ActivePivot carries the chosen offer between the two calls, so Buy depends on an earlier
 * AskConfirmation. AskConfirmation reads the offer's balance rows and shows its localized name,
 * description, price and remaining purchase limit. It also lays out preview slots for the drops
 * and expands each chest into its contents. Buy charges gold, activates the balance rows, records
 * the purchase in shop history and rebuilds the shop menu, or opens the hard-currency shop when
 * gold is short.
 */
using UnityEngine;
using UnityEngine.UI;
using GALMEZA.Portable.UI;
using GALMEZA.Survival.UI;
using GALMEZA.Survival.Shop;
using GALMEZA.Survival.DataBase;
using System.Linq;
using GALMEZA.Portable.UI.Modules;
using GALMEZA.Survival.Tips;
using GALMEZA.Portable.Singletons;
using GALMEZA.Survival.DataBase.GameClasses;
using GALMEZA.Localization;
using GALMEZA.Survival.Person.Level;


namespace GALMEZA.Survival.Shop.UI
{
    public class ShopConfirmationUIController : UIController
    {
        public GameObject MultipleBuyButton;
        public Button SingleBuyButton;
        public Text TypeText;
        public SimpleUISlot ItemSlot;
        public ShopPivot ActivePivot;

        public GameObject _contentPanel;

        public void AskConfirmation(ShopPivot pivot)
        {
            // A null pivot leaves both the dialog and ActivePivot unchanged.
            if (pivot == null)
                return;

            ActivePivot = pivot;
            SetActive(true);

                
            Sprite sprite = GameConveter.ToSprite(pivot.ShopName);
            var balances = DataBaseManager.BalanceDataBase.Table<ShopBalance>().Where(x => x.ShopId == pivot.ShopId).ToArray();
            string name = LocalizationManager.GetValueWithinCategory("Shop.", pivot.ShopName);

            // Only the first balance row's count is appended: a count of 3 shows as "Name x3", and
            // a count of 1 adds nothing.
            if (balances.FirstOrDefault().ItemCount > 1)
            {
                name += " x" + balances.FirstOrDefault().ItemCount;
            }

            ItemSlot.Clear();
            ItemSlot.Init(name, sprite, Color.white);
            ItemSlot.GetModule<DescriptionUIModule>().SetDescription(LocalizationManager.GetValueWithinCategory("Shop.", pivot.Description));

            // A zero cost hides the coin image and shows the text FREE instead of a number.
            ItemSlot.GetModule<ShopPriceUIModule>().SetActiveCoinsImage(pivot.Cost != 0);
            ItemSlot.GetModule<ShopPriceUIModule>().SetPrice(pivot.Cost == 0 ? "FREE" : pivot.Cost.ToString());

            ShopHistoryData history = DataBaseManager.GameDataBase.GetRecord<ShopHistoryData>(x => x.ShopId == pivot.ShopId);
            // Remaining purchases are MultipleBuy minus past transactions, or MultipleBuy when
            // there is no history. For example, MultipleBuy 3 with 1 transaction leaves 2.
            int limit = history != null ? (pivot.MultipleBuy - history.TransactionsCount) : pivot.MultipleBuy;

            ItemSlot.GetModule<ShopLimitationUIModule>().SetLimit(limit);
            // A MultipleBuy of -1 keeps the button usable whatever limit was computed.
            SingleBuyButton.interactable = limit > 0 || pivot.MultipleBuy == -1;

            SpawnerUIModule spawner = ItemSlot.GetModule<SpawnerUIModule>();
            var drops = DataBaseManager.BalanceDataBase.Table<ShopBalance>().Where(x => x.ShopId == pivot.ShopId);

            foreach (var d in drops)
            {
                ItemTypes type = GameConveter.ToItemType(d.ItemName);

                // A chest drop is replaced by one slot per item pair in its pack record, each
                // labelled "%" and showing that pair item's sprite.
                if (type == ItemTypes.Chest)
                {
                    int id = GameConveter.ToId(d.ItemName);
                    var chest = DataBaseManager.BalanceDataBase.GetUltimateRecord<Packs.Pack, GALMEZA.Servicies.Database.UltimateData>(id, x => x.Id == id);

                    foreach (var pair in chest.pairs.pairs)
                    {
                        var slot = spawner.Spawn();
                        slot.Clear();
                        slot.Init("%", GameConveter.ToSprite(pair.itemId), Color.white);
                    }
                        
                    continue;
                }
                else
                {
                    var slot = spawner.Spawn();

                    slot.Clear();
                    slot.Init(string.Empty, GameConveter.ToSprite(d.ItemName), Color.white);
                }
            }

            // The content panel is shown only when the spawner holds more than one slot at this
            // point.
            if(_contentPanel)
            {
                _contentPanel.SetActive(spawner._spawned.Count > 1);
            }

            // Blank slots top the spawner up to 15. With 4 already spawned, 11 empty slots are
            // added, and none are added at 15 or more.
            for (int i = spawner._spawned.Count; i < 15; i++)
            {
                var slot = spawner.Spawn();
                slot.Clear();
            }
        }
        public void Buy()
        {
            var array = DataBaseManager.BalanceDataBase.Table<ShopBalance>().Where(x => x.ShopId == ActivePivot.ShopId).ToArray();

            // The purchase goes through only when the gold balance covers the cost, so a cost of 0
            // passes with any non-negative balance.
            if (Wallet.GetCurrency("GOLD") >= ActivePivot.Cost)
            {
                Wallet.Spend("GOLD", ActivePivot.Cost);

                // The analytics event records one unit at the offer's cost in gold.
                DevToDev.Analytics.InAppPurchase(ActivePivot.ShopName, ActivePivot.Description, 1, ActivePivot.Cost, "Gold");

                ShopManager.Activate(array);
                // An existing history row gets its count raised, or else a new row starts at one
                // transaction with the current time. Either way the row is written back, and it
                // feeds the limit that AskConfirmation shows.
                var history = DataBaseManager.GameDataBase.Table<ShopHistoryData>().FirstOrDefault(x => x.ShopId == ActivePivot.ShopId);
                if (history != null)
                {
                    history.TransactionsCount++;
                }
                else
                {
                    history = new ShopHistoryData
                    {
                        ShopId = ActivePivot.ShopId,
                        TransactionsCount = 1,
                        TransactionTime = TimeManager.CurrentDateTime,
                    };
                }

                DataBaseManager.GameDataBase.WriteSingle(history);
            }
            else
            {
                ShopManager.OpenHardShop();

                if (TipsManager.HasInstance)
                {
                    TipsManager.Instance.AddTip("Recharge the balance to continue shopping.");
                }
            }
            // The dialog closes and the shop menu rebuilds its slots whether or not the purchase
            // succeeded.
            SetActive(false);

            GameUIManager.Instance.GetController<ShopCanvasUIController>().GetController<ShopMenuUIController>().CreateSlots();
        }
    }
}
