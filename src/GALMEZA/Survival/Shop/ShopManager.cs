/*
 * Applies purchased shop contents and opens shop screens. Activate matches each ShopBalance's
 * ShopKey against the acts table, runs the matching grant, and then raises OnShopActivate once per
 * batch; BillingManager calls it after a verified purchase. The Open methods switch the UI to the
 * shop menu on a given tab. SetSoftError and SetHardError show not-enough-currency dialogs whose
 * action opens the matching shop.
 */
using GALMEZA.Plugins.Advertise.Common;
using GALMEZA.Portable.Singletons;
using GALMEZA.Survival.DataBase;
using GALMEZA.Survival.DataBase.GameClasses;
using GALMEZA.Survival.Inventory;
using GALMEZA.Survival.Shop.UI;
using GALMEZA.Survival.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

namespace GALMEZA.Survival.Shop
{
    public class ShopManager : AutoSingletonMonoBehaviour<ShopManager>
    {
        #region Fields :

        /// <summary>
        /// Same text as the acts key that grants GOLD.
        /// </summary>
        public const string COINS_ACTION_KEY = "BUY_GOLD";

        #endregion

        public static event Action OnShopActivate;

        /// <summary>
        /// keys must not be null; an empty array only logs an error, and OnShopActivate is still
        /// raised.
        /// </summary>
        public static void Activate(ShopBalance[] keys)
        {
            if (keys.Length == 0)
            {
                Debug.LogError("[ShopManager] -> Activate : No Actions found");
            }

            foreach (ShopBalance key in keys)
            {
                Activate(key);
            }

            OnShopActivate?.Invoke();
        }

        public static void Activate(ShopBalance key)
        {
            if (key == null)
            {
                Debug.LogWarning("Not Added.");
                return;
            }

            // Picks the first acts key contained anywhere in ShopKey, so a ShopKey such as
            // BUY_GOLD_100 runs the BUY_GOLD grant; a ShopKey matching no key grants nothing and
            // logs nothing.
            string check = acts.Keys.FirstOrDefault(x => key.ShopKey.Contains(x));

            if (!string.IsNullOrEmpty(check))
            {
                Debug.Log("[ShopManager] -> Activate: | " + check + " | " + key.ItemName);
                acts[check].Invoke(key);
            }
        }

        /// <summary>
        /// Maps a ShopKey fragment to the grant it performs, with the ShopBalance supplying the
        /// item name and count; the table is public and mutable, so grants can be registered at
        /// runtime.
        /// </summary>
        public static Dictionary<string, Action<ShopBalance>> acts
            = new Dictionary<string, Action<ShopBalance>>
            {
                { "NO_ADS", balance => AdvertisementManager.IsAdsDisabled = true },
                {
                    "ADD_ITEM", balance =>
                    {
                        // The item id comes from ItemName through GameConveter.ToId, and the
                        // record is added to InboxStorageManager.
                        ItemRecord item = new ItemRecord(GameConveter.ToId(balance.ItemName),
                                                         balance.ItemName,
                                                         balance.ItemCount);

                        InboxStorageManager.Instance.Add(item);
                    }
                },
                {
                    "INVENTORY_SLOT", balance =>
                    {
                        // Adds one SLOT unit regardless of ItemCount, then asks the item storage
                        // to resize.
                        Wallet.AddCurrency("SLOT", 1);
                        ItemStorageManager.Instance.ResizeInventory();
                    }
                },
                { "PREM_ACC",       balance =>
                    {
                        PremiumAccountEffectController.Instance.AddEffect();
                        AdvertisementManager.IsAdsDisabled = true;
                    }
                },
                {
                    "TIME_CRYSTAL", balance =>
                    {
                        Wallet.AddCurrency("SOFT", balance.ItemCount);
                    }
                },
                {
                    "ADS_CRYSTAL", balance =>
                    {
                        // Currency is not granted here: the SOFT amount is added only when the
                        // advertisement manager fires this reward callback for the rewarded video
                        // requested next.
                        AdvertisementManager.Instance.SetRewardCallback(() =>
                                                                        {
                                                                            Wallet.AddCurrency("SOFT", balance.ItemCount);
                                                                        });

                        AdvertisementManager
                        .Instance.RequestAdvertise(AdvertiseTypes.REWARDED_VIDEO);
                    }
                },
                {
                    "BUY_GOLD", balance =>
                    {
                        Wallet.AddCurrency("GOLD", balance.ItemCount);
                    }
                },
            };

        /// <summary>
        /// Opens tab 3 and goes straight to confirming pivot 3004, which belongs to that tab
        /// because CreateSlots groups pivots by ShopId / 1000 (3004 / 1000 = 3); any open
        /// GameDialog is then hidden.
        /// </summary>
        public static void OpenSoftShop()
        {
            ShopMenuUIController shopMenu
                = GameUIManager.Instance.SetActiveController<ShopCanvasUIController>(true)
                               .SetActiveController<ShopMenuUIController>(true);

            shopMenu.CreateSlots(3);

            ShopPivot pivot
                = DataBaseManager.BalanceDataBase
                                 .Table<ShopPivot>()
                                 .FirstOrDefault(x => x.ShopId == 3004);

            shopMenu.ConfirmationUiController.AskConfirmation(pivot);

            if (GameDialog.Instance)
            {
                GameDialog.Instance.SetActive(false);
            }
        }

        /// <summary>
        /// Same flow as OpenSoftShop, confirming pivot 3005 on tab 3.
        /// </summary>
        public static void OpenShopAdsSoft()
        {
            ShopMenuUIController shopMenu
                = GameUIManager.Instance.SetActiveController<ShopCanvasUIController>(true)
                               .SetActiveController<ShopMenuUIController>(true);

            shopMenu.CreateSlots(3);

            ShopPivot
                pivot = DataBaseManager.BalanceDataBase
                                       .Table<ShopPivot>().FirstOrDefault(x => x.ShopId == 3005);

            shopMenu.ConfirmationUiController.AskConfirmation(pivot);

            if (GameDialog.Instance)
            {
                GameDialog.Instance.SetActive(false);
            }
        }

        /// <summary>
        /// Does nothing without a GameUIManager. Otherwise it shows the dialog now, or creates the
        /// GameDialog and shows it from the creation callback.
        /// </summary>
        public static void SetSoftError()
        {
            if (!GameUIManager.Instance)
            {
                Debug.LogWarning("[ShopManager] cant call error. GameUIManager == NULL");
                return;
            }

            if (GameDialog.HasInstance)
            {
                Show();
            }
            else
            {
                GameDialog.CreateInstance(Instance, Show);
            }
        }

        public static void Show(bool state)
        {
            GameDialogUIConroller uiController = GameDialog.Instance.GetDialog(GameDialog.Size.Small);

            uiController.SetActive(state);
            uiController.SetError("You have not enought crystalls!", "Do you wanna visit shop to get it?");
            // OpenSoftShop is the second action, and the first is left null.
            uiController.SetActions(null, OpenSoftShop);
            uiController.SetCancelText("No");
        }

        /// <summary>
        /// Parameterless overload so Show can be passed as the creation callback in SetSoftError.
        /// </summary>
        public static void Show()
        {
            Show(true);
        }

        /// <summary>
        /// Tab 2 lists the store's in-app products through CreateShopSlots.
        /// </summary>
        public static void OpenHardShop()
        {
            GameUIManager.Instance.SetActiveController<ShopCanvasUIController>(true)
                         .SetActiveController<ShopMenuUIController>(true)
                         .CreateSlots(2);
        }

        public static void SetHardError()
        {
            if (!GameUIManager.Instance)
            {
                Debug.LogWarning("[ShopManager] cant call error. GameUIManager == NULL");
                return;
            }

            // Unlike SetSoftError, this uses GameDialog.Instance directly without first checking
            // for or creating an instance.
            GameDialog.Instance.DisplayDialog("You have not enought gold!", "Do you wanna visit shop to get it?", OpenHardShop);
        }
    }
}
