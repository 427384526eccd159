/*
 * Builds the shop menu. Each tab number selects either the store's in-app products (tab 2) or the
 * balance-database pivots whose ShopId / 1000 equals the tab, laid out in rows of CollumsCount
 * slots. Pivot slots send the clicked ShopPivot to ConfirmationUiController, while store slots
 * start a purchase through the in-app client after checking the billing and Google Play
 * connections. The purchase result then travels through InAppListener and BillingManager
 * verification to ShopManager.Activate, and ShopHistoryData counts feed the remaining-purchase
 * limits shown here.
 */
using GALMEZA.Localization;
using GALMEZA.Portable.UI;
using GALMEZA.Portable.UI.Modules;
using GALMEZA.Services.Analytics;
using GALMEZA.Services.Billings;
using GALMEZA.Services.PlayServices;
using GALMEZA.Survival.DataBase;
using SA.Common.Pattern;
using System.Linq;

namespace GALMEZA.Survival.Shop.UI
{
    public class ShopMenuUIController : UIController
    {
        /// <summary>
        /// Values are the tab numbers CreateSlots takes; Popular is also the fallback tab when a
        /// tab has no records.
        /// </summary>
        public enum ShopTabType
        {
            None = 0,
            Popular = 1,
            Coins = 2,
            Consumable = 3,
            Exchange = 4
        }

        public ShopConfirmationUIController ConfirmationUiController;

        public override void OnActivate(bool state)
        {
            base.OnActivate(state);

            if (state)
            {
                // Rebuilds the default tab when nothing has been spawned or when a spawned child
                // carries the group prefab's name.
                if (_shopSpawner._spawned.Count == 0
            || _shopSpawner._spawned.Any(x => x.gameObject.name == GroupPrefab.name))
                {
                    SetDefaults();
                }
            }
        }

        private void SetDefaults()
        {
            CreateSlots((int)_defaultTab);
            ConfirmationUiController.SetActive(false);
        }

        [UnityEngine.SerializeField]
        private ShopTabType _defaultTab;

        public SimpleUISlot _slotPrefab;
        public SpawnerUIModule _shopSpawner;

        /// <summary>
        /// Remembered tab, reused when CreateSlots is called with a negative type.
        /// </summary>
        public int lastType   = 2;

        public void CreateSlots(int type = -1)
        {
            if (type < 0) type = lastType;
            lastType = type;

            // Tab 4 builds nothing and leaves the current slots in place, since the spawner is
            // cleared only in the other branches.
            switch (type)
            {
                case 2:
                    CreateShopSlots();
                    break;
                case 4:
                    break;
                default:
                    _shopSpawner.Clear();

                    ShopPivot[] pivots
                        = DataBaseManager.BalanceDataBase
                                         .Table<ShopPivot>(). Where( x=>  x.ShopId / 1000 == type).ToArray();

                    // An empty tab falls back to tab 1; the type != 1 test stops the recursion
                    // when tab 1 is also empty, which leaves lastType at 1.
                    if (pivots == null || pivots.Length == 0)
                    {
                        UnityEngine.Debug.LogWarning("There is No Shop Records. ");
                        if (type != 1)
                            CreateSlots(1);
                        break;
                    }

                    // Создание объектов, спавнер.
                    SpawnerUIModule group = null;

                    foreach (ShopPivot rec in pivots)
                    {
                        if (rec == null) continue;

                        // Starts a new row once the current one holds CollumsCount slots; with
                        // CollumsCount 2, five pivots give rows of 2, 2 and 1.
                        if (group == null || group._spawned.Count >= CollumsCount)
                        {
                            group
                         = _shopSpawner.Spawn(GroupPrefab).GetModule<SpawnerUIModule>();
                        }

                        var slot
                            = group.Spawn(_slotPrefab);

                        slot.Clear();

                        UnityEngine.Sprite itemIcon
                            = GameConveter.ToSprite(rec.ShopName);


                        ShopBalance[] balances
                            = DataBaseManager.BalanceDataBase
                                             .Table<ShopBalance>()
                                             .Where(x => x.ShopId == rec.ShopId)
                                             .ToArray();

                        string itemName
                            = LocalizationManager.GetValueWithinCategory("Shop.", rec.ShopName);

                        // Each pivot needs at least one ShopBalance row, since FirstOrDefault on
                        // none gives null here; only the first row's count is shown, e.g. a count
                        // of 5 appends x5.
                        if (balances.FirstOrDefault().ItemCount > 1)
                        {
                            itemName
                                = itemName
                                  + " x"
                                  + balances.FirstOrDefault().ItemCount;
                        }

                        slot.Init(itemName, itemIcon);

                        // The pivot is passed as the callback's object and cast back, so
                        // confirmation receives the same ShopPivot row.
                        slot.SetCallback((s, obj) =>
                                         {
                                             ConfirmationUiController
                                                 .AskConfirmation
                                                     (obj as ShopPivot);

                                         }, rec);


                        DescriptionUIModule descriptionModule
                            = slot.GetModule<DescriptionUIModule>();

                        descriptionModule.SetDescription(
                                                         LocalizationManager.GetValueWithinCategory("Shop.", rec.Description));

                        ShopPriceUIModule priceModule
                            = slot.GetModule<ShopPriceUIModule>();

                        // A zero Cost hides the coin image and shows FREE instead of a number.
                        priceModule.SetActiveCoinsImage(rec.Cost != 0);

                        priceModule.SetPrice(rec.Cost == 0 ? "FREE"
                                                 : rec.Cost.ToString());

                        var history = DataBaseManager.GameDataBase
            .GetRecord<ShopHistoryData>(x => x.ShopId == rec.ShopId);

                        var limitation = slot.GetModule<ShopLimitationUIModule>();
                        // Remaining purchases are MultipleBuy minus past transactions, e.g.
                        // MultipleBuy 3 with 1 recorded transaction shows 2; without a history row
                        // the full MultipleBuy is shown.
                        limitation.SetLimit(history != null ? rec.MultipleBuy - history.TransactionsCount : rec.MultipleBuy);

                    }

                    break;
            }
        }

        /// <summary>
        /// Создание слотов для магазина
        /// </summary>
        public void CreateShopSlots()
        {
            _shopSpawner.Clear();

            SpawnerUIModule group = null;

            // Only store products that have a ShopPivot whose ShopName equals the product id get a
            // slot; that pivot supplies the description.
            foreach (var rec in UM_InAppPurchaseManager.InAppProducts)
            {
                if (rec == null) continue;

                var pivot = DataBaseManager.BalanceDataBase.Table<ShopPivot>().FirstOrDefault(x => x.ShopName == rec.id);
                if (pivot == null)
                {
                    UnityEngine.Debug.LogError("[ShopMenuUI] CreateShopSlots record == null");
                    continue;
                }

                if (group == null || group._spawned.Count >= CollumsCount)
                {
                    group
                        = _shopSpawner.Spawn(GroupPrefab)
                                      .GetModule<SpawnerUIModule>();
                }

                var slot
                    = group.Spawn(_slotPrefab);

                slot.Clear();


                // The display name is cut at the first '(', e.g. "Gold (Game)" gives "Gold ", and
                // that text is looked up in the Shop. localization category.
                slot.Init(LocalizationManager.GetValueWithinCategory("Shop.", rec.DisplayName.Split('(')[0]),
                          rec.Texture.ToSprite());


                // Store slots set the confirmation module's DoAsk to false; pivot slots leave it
                // unchanged.
                slot.GetModule<ConfirmationUIModule>().DoAsk = false;
                slot.SetCallback((s, obj) =>
                                 {
                                     // В целом не обязательно. 
                                     // Покупку из shopMenu можно совершить только если
                                     // плагины сервиса инициализированы
                                     if (!BillingManager.IsConected)
                                     {
                                         // When billing is not connected, the click only starts
                                         // connecting and rebuilds these slots once the connection
                                         // callback runs; the player has to click again to buy.
                                         UnityEngine.Debug.Log("[ShopMenu] !ShopManager.IsConected ");
                                         BillingManager.Instance.Connect(CreateShopSlots);
                                         return;
                                     }

                                     // Test builds skip the Google Play sign-in check; otherwise a
                                     // signed-out player triggers a connect and the purchase is
                                     // not started.
                                     if (!GlobalGameManager.IS_TEST)
                                     {
                                         if (!GooglePlayConnection.Instance.IsConnected)
                                         {
                                             UnityEngine.Debug.Log("[ShopMenu] !GooglePlayConnection.IsConected ");
                                             GoogleServicesManager.Instance.Connect();
                                             return;
                                         }
                                     }

                                     UM_InAppProduct product
                                         = obj as UM_InAppProduct;

                                     AnalyticsService.SendEvent("Shop", "Payments", product.id);
                                     UM_InAppPurchaseManager.Client.Purchase(product.id);

                                 },
                                 rec);

                slot.GetModule<DescriptionUIModule>().SetDescription(LocalizationManager.GetValueWithinCategory("Shop.", pivot.Description));
                // Store slots show the store's localized price string rather than a pivot Cost.
                slot.GetModule<ShopPriceUIModule>().SetPrice(rec.LocalizedPrice);
            }
        }

        public void ClearSlots()
        {
            _shopSpawner.Clear();
        }

        public int CollumsCount = 2;

        public SimpleUISlot GroupPrefab;

        /// <summary>
        /// Builds the default tab and hides the confirmation panel on initialization.
        /// </summary>
        public override void Initialize()
        {
            SetDefaults();
        }
    }
}
