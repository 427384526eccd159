/*
 * Verifies and grants in-app purchases. AskVerify packs a product id, a purchase token and the
 * current Google Play account into VerificationData for the serialized BillingVerificator, and its
 * results come back through ListenVerificationResult. A successful verification grants the product
 * through ProcessPurcachedProduct, which maps the store id to a ShopPivot, hands that pivot's
 * ShopBalance rows to ShopManager.Activate and records the purchase in ShopHistoryData; a failed
 * one shows an error dialog. Connect and OnBillingConnected share a queued callback so callers can
 * wait for the billing client. The verificator has to be set up in OnAwake before AskVerify is
 * used.
 */
using GALMEZA.Billing.Verification;
using GALMEZA.Portable.Singletons;
using GALMEZA.Services.PlayServices;
using GALMEZA.Survival.DataBase;
using GALMEZA.Survival.Shop;
using SA.Common.Pattern;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

namespace GALMEZA.Services.Billings
{
    /// <summary>
    /// Объект взаимодействия с магазином
    /// </summary>
    public class BillingManager : SingletonMonoBehaviour<BillingManager>
    {
        /// <summary>
        /// Set in the inspector; OnAwake configures it and subscribes to its results, so it must be
        /// assigned before the object wakes.
        /// </summary>
        [SerializeField]
        private BillingVerificator _verificator;

        protected override void OnAwake()
        {
            SetupVerificator();
        }

        /// <summary>
        /// Passes the timers, server connection and certificate storage to the verificator; the
        /// result handler is attached after Setup, so results are heard only once this has run.
        /// </summary>
        private void SetupVerificator()
        {
            VerificationTimers timers =
                new VerificationTimers(1f, 60f * 10, 60f);

            ConnectionInfo connInfo =
                new ConnectionInfo("203.0.113.10", 8095);

            ICertificateStorage cert =
                new ResourcesCertificateStorage("Certificates/cert.pfx", "CERTIFICATE_PASSWORD");

            _verificator.Setup(12, timers, connInfo, cert);
            _verificator.OnVerificationResult += ListenVerificationResult;
        }

        /// <summary>
        /// Called by InAppListener for each successful Google purchase, and again by
        /// ListenVerificationResult on Queued with the same id and token.
        /// </summary>
        public void AskVerify(string productId, string purchaseToken)
        {
            VerificationData data
        = new VerificationData(productId, purchaseToken, GooglePlayManager.Instance.currentAccount, PurchaseType.Cheat, StoreType.GooglePlay);

            _verificator.WritePurchaseData(data);
        }

        /// <summary>
        /// Raised only after ProcessPurcachedProduct has granted the product, so subscribers see
        /// the rewards already applied.
        /// </summary>
        public static event Action<IPurchaseData> OnProductVerified;

        private void ListenVerificationResult(VerificationResult result, IPurchaseData data)
        {
            Debug.Log("[BillingManager] Verification Result: " + result);

            switch (result)
            {
                case VerificationResult.Fail:
                    ShowVerificationDialog();
                    break;

                // Queued resubmits the same product id and token, and does so each time the
                // verificator reports Queued again.
                case VerificationResult.Queued:
                    AskVerify(data.ProductID, data.Token);
                    break;

                case VerificationResult.Succeed:
                    ProcessPurcachedProduct(data.ProductID);
                    OnProductVerified?.Invoke(data);
                    break;
                // Any other enum value throws, so a new VerificationResult member needs its own
                // case here.
                default:
                    throw new ArgumentOutOfRangeException(nameof(result), result, null);
            }
        }

        /// <summary>
        /// When no GameDialog exists, one is created and Show(true) is passed as its creation
        /// callback.
        /// </summary>
        public void ShowVerificationDialog()
        {
            if (GameDialog.HasInstance)
            {
                Show(true);
            }
            else
            {
                GameDialog.CreateInstance(
                    this, () =>
                    {
                        Show(true);
                    });
            }
        }

        public void Show(bool state)
        {
            GameDialogUIConroller uiController = GameDialog.Instance.GetDialog(GameDialog.Size.Small);

            uiController.SetActive(state);
            uiController.SetError("Payment Verification", "The payment attempt was unsuccessful. Please retry or contact support.");
            uiController.SetCancelText("Close");
        }

        /// <summary>
        /// Logs both the purchase client and game service states but returns only the purchase
        /// client's connection.
        /// </summary>
        public static bool IsConected
        {
            get
            {
                Debug.Log("[ShopManager] PurcaseClient: " + UM_InAppPurchaseManager.Client.IsConnected);
                Debug.Log("[ShopManager]  UM_GameServiceManager IsConnected: " + UM_GameServiceManager.Instance.ConnectionSate);
                return UM_InAppPurchaseManager.Client.IsConnected;
            }
        }

        private event Action OnConnectCallback;

        /// <summary>
        /// When already connected the callback runs at once; otherwise it is queued and runs from
        /// OnBillingConnected, whether the connection succeeds or fails.
        /// </summary>
        public void Connect(Action callback = null)
        {
            if (IsConected)
            {
                Debug.Log("[BillingManager] Already Conected");
                callback?.Invoke();
                return;
            }

            OnConnectCallback += callback;
            UM_InAppPurchaseManager.Client.Connect();
        }

        private void OnEnable()
        {
            UM_InAppPurchaseManager.Client.OnServiceConnected += OnBillingConnected;
        }

        private void OnDisable()
        {
            UM_InAppPurchaseManager.Client.OnServiceConnected -= OnBillingConnected;
        }

        private void OnBillingConnected(UM_BillingConnectionResult result)
        {
            Debug.Log("[BillingManager] " + (result.isSuccess ? "Connected" : "Failed to connect"));
            // Invokes every queued callback once, then clears them so a later connection does not
            // repeat them.
            if (OnConnectCallback != null)
            {
                OnConnectCallback();
                OnConnectCallback = null;
            }
        }

        /// <summary>
        /// Grants locally each product the client already reports as purchased, before asking the
        /// client to restore purchases.
        /// </summary>
        private void RestorePurchases()
        {
            foreach (UM_InAppProduct product in UM_InAppPurchaseManager.InAppProducts)
            {
                if (UM_InAppPurchaseManager.Client.IsProductPurchased(product))
                {
                    Debug.Log("[BillingManager] -> RestorePurchases: " + product.id);
                    ProcessPurcachedProduct(product.id);
                }
            }

            UM_InAppPurchaseManager.Client.RestorePurchases();
        }

        /// <summary>
        /// ShopId links the tables: the pivot found by ShopName gives ShopId, which selects
        /// ShopBalance rows in the balance database and the history row in the game database. A
        /// missing pivot or a null balance result stops before anything is granted.
        /// </summary>
        public void ProcessPurcachedProduct(string productId)
        {
            Debug.Log("[BillingManager] -> ProcessPurcachedProduct " + productId);

            ShopPivot pivot = DataBaseManager.BalanceDataBase
                                             .Table<ShopPivot>()
                                             .FirstOrDefault(x => x.ShopName == productId);

            if (pivot == null)
            {
                Debug.Log("[BillingManager] ->  Damaged ShopPivot. Not found: " + productId);
                return;
            }

            ShopBalance[] balances = DataBaseManager.BalanceDataBase
                                                    .GetRecords<ShopBalance, ShopBalance>(x => x.ShopId == pivot.ShopId);

            if (balances == null)
            {
                Debug.Log("[BillingManager] -> Damaged ShopBalance. Not found. " + pivot.ShopId);
                return;
            }

            ShopManager.Activate(balances);

            ShopHistoryData shopHistoryData =
                DataBaseManager.GameDataBase
                               .Table<ShopHistoryData>()
                               .FirstOrDefault(x => x.ShopId == pivot.ShopId);

            // Repeat purchases only increment the count, e.g. a second purchase takes
            // TransactionsCount from 1 to 2; TransactionTime is set only when the row is created.
            if (shopHistoryData != null)
            {
                shopHistoryData.TransactionsCount++;
            }
            else
            {
                shopHistoryData =
                    new ShopHistoryData
                    {
                        ShopId            = pivot.ShopId,
                        TransactionsCount = 1,
                        TransactionTime   = TimeManager.CurrentDateTime
                    };
            }

            DataBaseManager.GameDataBase.WriteSingle(shopHistoryData);
        }
    }
}
