/*
 * Exercises the in-game shop and its services through TestHost. StartShop starts a game, reloads
 * the wallet, turns ads back on and opens the shop. Open and BuyProduct script the taps for an
 * offer or a store product, and Rows and History read the balance and purchase-history tables that
 * the asserts compare against. Offers are also granted directly with ShopManager.Activate on their
 * balance rows. Store, verification, sign-in and ads state live in statics, so facts that change
 * them set them back at the end, some in finally blocks.
 */
using System.Linq;
using GALMEZA.Billing.Verification;
using GALMEZA.Plugins.Advertise.Common;
using GALMEZA.Reusable.Scriptable.Powerups;
using GALMEZA.StoreSale;
using GALMEZA.Survival.DataBase;
using GALMEZA.Survival.DataBase.GameClasses;
using GALMEZA.Survival.Shop;
using UnityEngine;
using Xunit;
using static Game.Tests.TestHost;

namespace Game.Tests
{
    /// <summary>
    /// Shop and services. The popular tab lists StarterPack (free, once), NoAds, PremiumAccount and InventorySlot;
    /// the coins tab lists the store products coins100 and coins500.
    /// </summary>
    public class ShopTests
    {
        private const string Shop = "Canvas/GameUI/Shop/ShopMenu/";
        private const string Social = "Canvas/GameUI/Hud/Social";

        private static TestHost StartShop()
        {
            var host = InGame();
            // The wallet and the ads switch are cached in statics, which outlive an earlier test's game.
            Wallet.Load();
            AdvertisementManager.IsAdsDisabled = false;
            // The HUD shop button opens the menu that every helper below starts from.
            host.Play("tap Canvas/GameUI/Hud/HudMenu/Shop");
            return host;
        }

        /// <summary>Opens an offer: the slot's first tap asks, the second shows the confirmation.</summary>
        private static string Open(TestHost host, string slot)
        {
            // Returns the printed confirmation, so callers can check its price and limit.
            return host.Play("tap " + Shop + "Slots/" + slot, "tap " + Shop + "Slots/" + slot, "show " + Shop + "Confirmation/Item");
        }

        /// <summary>
        /// Signed out of Google Play, taps the first store product until the store is asked: the first taps connect
        /// billing and sign in. The sign-in's cloud load opens ErrorScene, which the wait lets finish.
        /// </summary>
        private static string BuyProduct(TestHost host)
        {
            // Disconnecting forces the sign-in path. The loop stops once the purchase request is
            // printed, so it makes at most three taps.
            GooglePlayConnection.Instance.Disconnect();
            var printed = string.Empty;
            for (int i = 0; i < 3 && !printed.Contains("[UM_InAppPurchaseManager] Purchase"); i++)
            {
                printed += host.Play("tap " + Shop + "Slots/Group/Slot");
            }
            return printed + host.Play("wait 0.5");
        }

        private static ShopBalance[] Rows(int shopId)
        {
            // Returns every balance row of one offer, because an offer can grant several items, as
            // 1601 does.
            return DataBaseManager.BalanceDataBase.Table<ShopBalance>().Where(x => x.ShopId == shopId).ToArray();
        }

        private static ShopHistoryData History(int shopId)
        {
            // Null when the offer was never bought, which the asserts use to show that no purchase
            // happened.
            return DataBaseManager.GameDataBase.Table<ShopHistoryData>().FirstOrDefault(x => x.ShopId == shopId);
        }

        [Fact]
        public void FreeOfferIsBoughtOnceAndTooLittleGoldOpensTheStore()
        {
            using (var host = StartShop())
            {
                var offer = Open(host, "Group/Slot");
                Assert.Contains("Item/Price: FREE", offer);
                Assert.Contains("Item/Limit/Count: 1", offer);
                // The free offer activates the supply crate grant. Its items land in records with
                // HandlerId 2, and the history row counts one transaction.
                Assert.Contains("[ShopManager] -> Activate: | ADD_ITEM | SupplyCrate", host.Play("tap " + Shop + "Confirmation/Buy"));
                var inbox = DataBaseManager.GameDataBase.Table<ItemRecord>().Where(x => x.HandlerId == 2).ToList();
                Assert.Contains(inbox, x => x.Name == "CannedFish" && x.Count == 3);
                Assert.Contains(inbox, x => x.Name == "SupplyCrate" && x.Count == 1);
                Assert.Equal(1, History(1601).TransactionsCount);

                // The second open shows the limit used up and the buy button disabled.
                var again = Open(host, "Group/Slot") + host.Play("tap " + Shop + "Confirmation/Buy");
                Assert.Contains("Item/Limit/Count: 0", again);
                Assert.Contains("Confirmation/Buy is not interactable", again);

                // Offer 1602 costs 200 gold, more than the empty wallet holds. The tip asks to
                // recharge and the coins tab opens with its $0.99 product, and no history row or
                // ads change follows.
                var noGold = Open(host, "Group/Slot#2") + host.Play("tap " + Shop + "Confirmation/Buy", "show " + Shop + "Slots", "show Canvas/Tips");
                Assert.Contains("Item/Price: 200", noGold);
                Assert.Contains("Tips/Panel/Text: Recharge the balance to continue shopping.", noGold);
                Assert.Contains("Slot/Price: $0.99", noGold);
                Assert.Null(History(1602));
                Assert.False(AdvertisementManager.IsAdsDisabled);
            }
        }

        [Fact]
        public void ActivateGrantsEachKindOfShopKey()
        {
            using (var host = StartShop())
            {
                // The grants from 2601, 3004, 3005 and 1603 add 100 GOLD, 130 SOFT in total from
                // the two 300x rows, and one SLOT.
                ShopManager.Activate(Rows(2601));
                ShopManager.Activate(Rows(3004));
                ShopManager.Activate(Rows(3005));
                ShopManager.Activate(Rows(1603));
                Assert.Equal(100, Wallet.GetCurrency("GOLD"));
                Assert.Equal(130, Wallet.GetCurrency("SOFT"));
                Assert.Equal(1, Wallet.GetCurrency("SLOT"));

                // Offer 1001 grants the premium effect and turns ads off. Activating 3005 again
                // leaves SOFT at 130, so that grant is not repeated.
                ShopManager.Activate(Rows(1001));
                Assert.NotNull(GameEffectsManager.Instance.GetEffect(x => x is PremiumAccountEffect));
                Assert.True(AdvertisementManager.IsAdsDisabled);
                ShopManager.Activate(Rows(3005));
                Assert.Equal(130, Wallet.GetCurrency("SOFT"));
                // The ads flag is static, so it is set back for later facts.
                AdvertisementManager.IsAdsDisabled = false;
            }
        }

        [Fact]
        public void StorePurchaseAnswersUnpaidAndOnlyAVerifiedPaymentIsGranted()
        {
            using (var host = StartShop())
            {
                // The store's slots, taken from the popular tab's pool, show no purchase limit.
                Assert.DoesNotContain("Limit/Count", host.Play("tap " + Shop + "Coins", "show " + Shop + "Slots"));
                // By default the store answers not paid, so the listener reports a failed result
                // and nothing is processed or granted.
                var unpaid = BuyProduct(host);
                Assert.Contains("[UM_InAppPurchaseManager] Purchase coins100 not paid", unpaid);
                Assert.Contains("[InAppListener] -> OnPurchaseFinished Id: coins100 | Result: False", unpaid);
                Assert.DoesNotContain("ProcessPurcachedProduct", unpaid);
                Assert.Equal(0, Wallet.GetCurrency("GOLD"));
                try
                {
                    // With purchases forced to succeed, verification still fails. A Payment
                    // Verification dialog shows, and gold and history stay empty.
                    UM_InAppPurchaseManager.TestPurchasesSucceed = true;
                    var refused = host.Play("tap " + Shop + "Slots/Group/Slot", "wait 0.2", "show Dialogs/Small");
                    Assert.Contains("[BillingManager] Verification Result: Fail", refused);
                    Assert.Contains("Small/Panel/Title: Payment Verification", refused);
                    Assert.Equal(0, Wallet.GetCurrency("GOLD"));
                    Assert.Null(History(2601));

                    // With both switches on, coins100 is granted: 100 gold, one history row for
                    // 2601 and a RealPayment analytics event.
                    BillingVerificator.TestVerificationSucceeds = true;
                    var granted = host.Play("tap " + Shop + "Slots/Group/Slot");
                    Assert.Contains("[ShopManager] -> Activate: | BUY_GOLD | GOLD", granted);
                    Assert.Equal(100, Wallet.GetCurrency("GOLD"));
                    Assert.Equal(1, History(2601).TransactionsCount);
                    Assert.Contains(DevToDev.Analytics.Recorded, e => e.Name == "RealPayment" && "Coins100 (Survival)".Equals(e.Params["name"]));
                }
                finally
                {
                    // The switches and the connection are reset even when an assert fails, so
                    // later facts see the default store.
                    UM_InAppPurchaseManager.TestPurchasesSucceed = false;
                    BillingVerificator.TestVerificationSucceeds = false;
                    GooglePlayConnection.Instance.Disconnect();
                }
            }
        }

        [Fact]
        public void ShopShowsTheSaleAndTheSaleConfigLoads()
        {
            using (var host = StartShop())
            {
                var sale = host.Play("show " + Shop + "Sale");

                // The sale shows -30% and a day-long timer. Its first config is for coins500,
                // active and available, and is cached under SALE_CFG.
                Assert.Contains("Sale/Percents: -30%", sale);
                Assert.Contains("Sale/Timer: 23:59:", sale);
                var config = StoreSaleController.Instance.GetFistConfig();
                Assert.Equal("coins500", config.SKU);
                Assert.True(config.Active);
                Assert.True(config.IsAvailable());
                Assert.Contains("coins500", PlayerPrefs.GetString("SALE_CFG"));
            }
        }

        [Fact]
        public void RewardedVideoPaysSoftUntilAdsAreBoughtOff()
        {
            using (var host = StartShop())
            {
                // A rewarded video pays 30 SOFT. After the ads-off offer 1602, the same button
                // shows no ad and pays nothing.
                Assert.Contains("[Advertisement] Show rewardedVideo", host.Play("tap " + Shop + "FreeCrystals"));
                Assert.Equal(30, Wallet.GetCurrency("SOFT"));

                ShopManager.Activate(Rows(1602));
                Assert.DoesNotContain("[Advertisement] Show", host.Play("tap " + Shop + "FreeCrystals"));
                Assert.Equal(30, Wallet.GetCurrency("SOFT"));

                // A pause within five minutes of the start shows no ad.
                Assert.Contains("Pause Ads NEXT_TIME Block.", host.Play("pause true", "pause false"));
                // The ads flag is static, so it is set back for later facts.
                AdvertisementManager.IsAdsDisabled = false;
            }
        }

        [Fact]
        public void QueuedPushReachesTheGoldHandlerAndNotificationsScheduleAndAnalyticsRecordTheSession()
        {
            // The analytics record is shared across facts, so only events after this count are
            // checked.
            var before = DevToDev.Analytics.Recorded.Count;
            using (var host = InGame())
            {
                var events = DevToDev.Analytics.Recorded.Skip(before).ToList();
                Assert.Contains(events, e => e.Name == "StartSession");
                Assert.Contains("[DevToDev] Server Balance=5", host.Output);
                Assert.Contains("[DevToDev] Server Bundles=15", host.Output);
                Assert.Contains("[DevToDev] Scene Load=MenuScene", host.Output);
                Assert.Contains("[DevToDev] Scene Load=GameScene", host.Output);

                // A push with clr=1 reaches the gold handler within ten seconds, which clears the
                // gold through the notification and finds its key.
                var printed = host.Play("push gcm.notification.title=Gift, clr=1, day=1", "wait 10");
                Assert.Contains("GOLD_HANDLER::Gold clear via notification", printed);
                Assert.DoesNotContain("GOLD_HANDLER::Not found gold key", printed);
                // A body holding a comma is read whole.
                printed = host.Play("push gcm.notification.title=Gift, gcm.notification.body=Hi, friend, clr=1, day=1", "wait 10");
                Assert.Contains("GOLD_HANDLER::Gold clear via notification", printed);

                // Notify schedules a notification whose message is "10 second", and
                // ClearNotifications empties the schedule.
                Assert.Contains("Scheduled", host.Play("tap " + Social + "/Notify"));
                Assert.Contains(AndroidNotificationManager.Instance.ScheduledNotifications, x => x.Message == "10 second");
                host.Play("tap " + Social + "/ClearNotifications");
                Assert.Empty(AndroidNotificationManager.Instance.ScheduledNotifications);
            }
            // EndSession is checked after the using block, once disposing the host has ended the
            // session.
            Assert.Contains(DevToDev.Analytics.Recorded.Skip(before), e => e.Name == "EndSession");
        }

        [Fact]
        public void BannerShowsTheServersBannerAndOpensItsStorePage()
        {
            // Starts at the menu with no game, where the server's banner appears.
            using (var host = new TestHost())
            {
                host.StartToMenu();
                // Opening the banner calls OpenURL with its store page and then hides the banner.
                var printed = host.Play("wait 1", "show BannerCanvas", "tap BannerCanvas/Banner/Open");

                Assert.Contains("Banner/CloseButton/Text: Close", printed);
                Assert.Contains("[Application] OpenURL https://play.google.com/store/apps/details?id=com.samplegames.raft.survival", printed);
                Assert.Contains("no active object", host.Play("show BannerCanvas/Banner"));
            }
        }

        [Fact]
        public void SignInShowsThePlayerPanelAndPlaysTheTip()
        {
            using (var host = InGame())
            {
                try
                {
                    // When signed out, the social panel carries no Google Play label.
                    GooglePlayConnection.Instance.Disconnect();
                    Assert.DoesNotContain("Google Play", host.Play("wait 0.1", "show " + Social));

                    // Signing in connects, labels the player panel and sets the tip animator's
                    // Play flag.
                    var printed = host.Play("tap " + Social + "/SignIn", "show " + Social, "wait 0.5");
                    Assert.Contains("[GoogleServicesManager] Connection result: True", printed);
                    Assert.Contains("Social/Player/Text: Google Play", printed);
                    Assert.True(Object.FindObjectOfType<SocialPanelUIController>()._tipAnimator.GetBool("Play"));
                }
                finally
                {
                    // Signing out again keeps later facts starting disconnected.
                    GooglePlayConnection.Instance.Disconnect();
                }
            }
        }
    }
}
