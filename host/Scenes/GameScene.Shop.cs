/*
 * Builds the in-game shop and the services around it. The store's product list is filled first,
 * but only when it is empty. The shop screen and its menu are then hung in the UI tree, with three
 * tab buttons, a sale panel, a rewarded-ad button and a purchase confirmation screen that previews
 * the items. Billing, sale, ads and push come from Manager<T>(), so any other part asking for the
 * same type gets the same object; the one exception is BuildAdvertise, which makes a new object on
 * each call. A social panel on the HUD finishes the build, and ShopSlot builds both the list slots
 * and the confirmation's item slot.
 */
using GALMEZA.Billing.Verification;
using GALMEZA.Plugins.Advertise.Appodeal;
using GALMEZA.Plugins.Advertise.Common;
using GALMEZA.Plugins.AndroidNative.Push;
using GALMEZA.Portable.UI;
using GALMEZA.Portable.UI.Modules;
using GALMEZA.Services.Billings;
using GALMEZA.Services.PlayServices;
using GALMEZA.StoreSale;
using GALMEZA.Survival.Shop.UI;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// GameScene's shop and services: the shop screens, billing with its verificator, the sale, ads, push,
    /// and the HUD's Google Play panel.
    /// </summary>
    public static partial class GameScene
    {
        static partial void BuildShop()
        {
            // The store's products, as the billing plugin's settings list them; ids match ShopPivot.ShopName.
            if (UM_InAppPurchaseManager.InAppProducts.Count == 0)
            {
                UM_InAppPurchaseManager.InAppProducts.Add(new UM_InAppProduct { id = "coins100", DisplayName = "Coins100 (Survival)", LocalizedPrice = "$0.99", ActualPriceValue = 0.99f });
                UM_InAppPurchaseManager.InAppProducts.Add(new UM_InAppProduct { id = "coins500", DisplayName = "Coins500 (Survival)", LocalizedPrice = "$3.99", ActualPriceValue = 3.99f });
            }

            // The shop goes into Ui's controller list and the menu into the shop's list; Build
            // copies these lists into UIControllers only after every part has run.
            var shop = Controller<ShopCanvasUIController>(Ui, "Shop");
            var menu = Controller<ShopMenuUIController>(shop, "ShopMenu");
            Make.Set(menu, "_defaultTab", ShopMenuUIController.ShopTabType.Popular);
            Make.Button("Close", menu.transform, shop.CloseShop);
            // The three tabs pass 1, 2 and 3 to CreateSlots as stored int arguments. Because they
            // are persistent listeners, a button keeps its argument with no code of its own.
            Make.Button("Popular", menu.transform).onClick.AddPersistentListener<int>(menu.CreateSlots, 1);
            Make.Button("Coins", menu.transform).onClick.AddPersistentListener<int>(menu.CreateSlots, 2);
            Make.Button("Consumable", menu.transform).onClick.AddPersistentListener<int>(menu.CreateSlots, 3);
            menu._shopSpawner = Make.Ui("Slots", menu.transform).AddComponent<SpawnerUIModule>();
            // List slots are built with button true, so each gets an Image, a Button and the
            // hidden "Tap again to look" question. The slot is made through Engine.CreateAsset,
            // not under the menu.
            menu._slotPrefab = Engine.CreateAsset(() => ShopSlot("Slot", null, true));
            menu.GroupPrefab = Engine.CreateAsset(() =>
            {
                // A group has no parent and carries its own SpawnerUIModule. No prefab is set on
                // that spawner here.
                var group = Make.Ui("Group", null).AddComponent<SimpleUISlot>();
                group.gameObject.AddComponent<SpawnerUIModule>();
                return group;
            });

            var sale = Make.Ui("Sale", menu.transform).AddComponent<ShopSaleUIController>();
            Make.Set(sale, "_percentsText", Make.Text("Percents", sale.transform));
            Make.Set(sale, "_timerText", Make.Text("Timer", sale.transform));
            // The sale manager sits on the sale panel's own object and is pointed at its
            // controller.
            sale.gameObject.AddComponent<ShopSaleManager>()._uiController = sale;

            var free = Make.Button("FreeCrystals", menu.transform);
            var caller = free.gameObject.AddComponent<AdvertiseCaller>();
            // REWARDED_VIDEO is the only ad type this caller is given.
            Make.Set(caller, "_avalible", new[] { AdvertiseTypes.REWARDED_VIDEO });
            free.onClick.AddPersistentListener(caller.Call);

            var confirmation = Make.Ui("Confirmation", menu.transform).AddComponent<ShopConfirmationUIController>();
            menu.ConfirmationUiController = confirmation;
            // The confirmation's item slot is built with button false, so it has no Button or
            // question. Unlike the list slot, it is a child of the confirmation, not an asset.
            confirmation.ItemSlot = ShopSlot("Item", confirmation.transform, false);
            var items = Make.Ui("Items", confirmation.transform);
            confirmation._contentPanel = items;
            // The preview spawner goes on the item slot's object, but its _root is the Items
            // panel, so the previews are placed under Items rather than under the slot.
            Spawner(confirmation.ItemSlot.gameObject, Engine.CreateAsset(() =>
            {
                var slot = Make.Image("Preview", null).gameObject.AddComponent<SimpleUISlot>();
                // The icon is the Image that Make.Image put on the preview object itself, not a
                // child image.
                Make.Set(slot, "_icon", slot.GetComponent<UnityEngine.UI.Image>());
                Make.Set(slot, "_text", Make.Text("Text", slot.transform));
                return slot;
            }))._root = items.transform;
            confirmation.SingleBuyButton = Make.Button("Buy", confirmation.transform, confirmation.Buy);
            Make.Button("Close", confirmation.transform, confirmation.Disable);

            var billing = Manager<BillingManager>();
            // The verificator is added to the billing manager's own object before it is assigned.
            Make.Set(billing, "_verificator", billing.gameObject.AddComponent<BillingVerificator>());
            Manager<InAppListener>();
            Manager<StoreSaleController>();
            // BuildAdvertise does not go through Manager<T>(), so it is called once here; each
            // extra call adds another AdvertiseManager.
            BuildAdvertise();
            Manager<FirebasePushUpdater>();

            var social = Make.Ui("Social", Hud.transform);
            Make.Button("SignIn", social.transform, Kept<GoogleServicesManager>().Connect);
            social.AddComponent<SocialPanelUIController>()._tipAnimator = Make.Ui("Tip", social.transform).AddComponent<Animator>();
            var indicator = social.AddComponent<GPConnectionIndicator>();
            indicator.iconPanel = Make.Ui("Player", social.transform);
            indicator.icon = Make.Image("Icon", indicator.iconPanel.transform);
            Make.Text("Text", indicator.iconPanel.transform, "Google Play");
            var notifications = social.AddComponent<LocalNotificationUIController>();
            Make.Button("Notify", social.transform, notifications.LocalNotify);
            Make.Button("ClearNotifications", social.transform, notifications.ClearAll);
        }

        /// <summary>
        /// The ad service with its pause and scene-load listeners. MenuScene needs one too, for the ad shown when a
        /// saved game is continued: its builder may call this.
        /// </summary>
        public static UnityAdvertiseManager BuildAdvertise()
        {
            // Both listeners share the manager's object, and the method returns the manager so
            // that a caller can keep it.
            var ads = Make.Component<UnityAdvertiseManager>("AdvertiseManager");
            ads.gameObject.AddComponent<AdvertisePauseListener>();
            ads.gameObject.AddComponent<AdvertiseSceneLoadListener>();
            return ads;
        }

        /// <summary>A shop slot: name, icon, description, price with its coin image, and the purchase limit.</summary>
        private static SimpleUISlot ShopSlot(string name, Transform parent, bool button)
        {
            // Every part of the slot is a child of the slot's root; parent may be null, as it is
            // for the asset built at 212.
            var slot = Make.Ui(name, parent).AddComponent<SimpleUISlot>();
            Make.Set(slot, "_text", Make.Text("Name", slot.transform));
            Make.Set(slot, "_icon", Make.Image("Icon", slot.transform));
            Make.Set(slot.gameObject.AddComponent<DescriptionUIModule>(), "_description", Make.Text("Description", slot.transform));
            var price = slot.gameObject.AddComponent<ShopPriceUIModule>();
            Make.Set(price, "_price", Make.Text("Price", slot.transform));
            Make.Set(price, "_coinsImage", Make.Image("Coins", slot.transform).gameObject);
            var limit = slot.gameObject.AddComponent<ShopLimitationUIModule>();
            var panel = Make.Ui("Limit", slot.transform);
            Make.Set(limit, "_panel", panel);
            Make.Set(limit, "_limit", Make.Text("Count", panel.transform));
            if (button)
            {
                // Only list slots get an Image and a Button on their root. The question text
                // starts inactive and is held by the ConfirmationUIModule.
                slot.gameObject.AddComponent<UnityEngine.UI.Image>();
                slot._button = slot.gameObject.AddComponent<UnityEngine.UI.Button>();
                var question = Make.Text("Question", slot.transform, "Tap again to look").gameObject;
                question.SetActive(false);
                Make.Set(slot.gameObject.AddComponent<ConfirmationUIModule>(), "_question", question);
            }
            return slot;
        }
    }
}
