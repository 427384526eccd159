/*
 * Receives finished purchases from the in-app purchase client while enabled and forwards
 * successful Google Play purchases to BillingManager.AskVerify for server verification. A purchase
 * whose Google signature equals the previous one is dropped. OnProductProcessed is raised as soon
 * as the verification request is made, before any result arrives.
 */
using GALMEZA.Portable.Singletons;
using System;
using UnityEngine;

namespace GALMEZA.Services.Billings
{
    public class InAppListener : SingletonMonoBehaviour<InAppListener>
    {
        private void OnEnable()
        {
            UM_InAppPurchaseManager.Client.OnPurchaseFinished += OnPurchaseFinishedHandler;
        }

        private void OnDisable()
        {
            UM_InAppPurchaseManager.Client.OnPurchaseFinished -= OnPurchaseFinishedHandler;
        }

        /// <summary>
        /// Holds only the last signature seen, so only a repeat of the immediately preceding
        /// purchase is blocked; results without Google info neither check nor change it.
        /// </summary>
        private string LastSignature;


        private void OnPurchaseFinishedHandler(UM_PurchaseResult result)
        {
            string transactionId = result.TransactionId;
            Debug.Log("[InAppListener] transactionId ." + transactionId);

            var info = result.Google_PurchaseInfo;

            if (info != null)
            {
                if (LastSignature == info.Signature)
                {
                    Debug.Log("[InAppListener] Block by Signature. " + info.Signature);
                    return;
                }

                LastSignature = result.Google_PurchaseInfo.Signature;
            }

            if (GlobalGameManager.IS_TEST)
            {
                UM_ExampleStatusBar.text
          = "Product " + result.product.id + (result.isSuccess ? " purchase Success" : " purchase Failed" + result.ResponceCode);
            }

            Debug.Log($"[InAppListener] -> OnPurchaseFinished Id: {result.product.id} | Result: {result.isSuccess} | IsProductPurchased {UM_InAppPurchaseManager.Client.IsProductPurchased(result.product)} ");

            //Check if is success
            if (result.isSuccess)
                ProcessPurchasedProduct(result);
        }

        public static event Action<UM_PurchaseResult> OnProductProcessed;

        public void ProcessPurchasedProduct(UM_PurchaseResult result)
        {
            var info = result.Google_PurchaseInfo;

            // Without Google purchase info there is no token to verify, so nothing is sent and the
            // event is not raised.
            if (info == null)
            {
                Debug.Log("[InAppListener] No purchase info for " + result.product.id);
                return;
            }

            BillingManager.Instance.AskVerify(result.product.id, info.Token);
            OnProductProcessed?.Invoke(result);
        }
    }
}
