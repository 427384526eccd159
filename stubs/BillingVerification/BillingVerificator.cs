// Stand-in for GALMEZA's purchase-verification client: it contacts no server and answers Fail unless a test sets TestVerificationSucceeds.
using System;
using UnityEngine;

namespace GALMEZA.Billing.Verification
{
    public enum VerificationResult
    {
        Succeed,
        Fail,
        Queued
    }

    public enum PurchaseType
    {
        Cheat
    }

    public enum StoreType
    {
        GooglePlay
    }

    public interface IPurchaseData
    {
        string ProductID { get; }
        string Token { get; }
    }

    public interface ICertificateStorage
    {
    }

    public class VerificationData : IPurchaseData
    {
        public VerificationData(string productId, string token, string account, PurchaseType purchaseType, StoreType storeType)
        {
            ProductID = productId;
            Token = token;
        }

        public string ProductID { get; }
        public string Token { get; }
    }

    public class VerificationTimers
    {
        public VerificationTimers(float retryDelay, float queueLifetime, float requestTimeout)
        {
        }
    }

    public class ConnectionInfo
    {
        public ConnectionInfo(string host, int port)
        {
        }
    }

    public class ResourcesCertificateStorage : ICertificateStorage
    {
        public ResourcesCertificateStorage(string path, string password)
        {
        }
    }

    public class BillingVerificator : MonoBehaviour
    {
        // Test side only: nothing in src, host or settings sets it.
        public static bool TestVerificationSucceeds;

        public event Action<VerificationResult, IPurchaseData> OnVerificationResult;

        public void Setup(int queueSize, VerificationTimers timers, ConnectionInfo connection, ICertificateStorage certificate)
        {
        }

        public void WritePurchaseData(VerificationData data)
        {
            var result = TestVerificationSucceeds ? VerificationResult.Succeed : VerificationResult.Fail;
            Debug.Log("[BillingVerificator] " + data.ProductID + " not sent (no verification server): " + result);
            OnVerificationResult?.Invoke(result, data);
        }
    }
}
