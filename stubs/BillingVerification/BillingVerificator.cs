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
            _account = account;
            _purchaseType = purchaseType;
            _storeType = storeType;
        }

        private readonly string _account;
        private readonly PurchaseType _purchaseType;
        private readonly StoreType _storeType;

        public string ProductID { get; }
        public string Token { get; }
    }

    public class VerificationTimers
    {
        public VerificationTimers(float retryDelay, float queueLifetime, float requestTimeout)
        {
            _retryDelay = retryDelay;
            _queueLifetime = queueLifetime;
            _requestTimeout = requestTimeout;
        }

        private readonly float _retryDelay;
        private readonly float _queueLifetime;
        private readonly float _requestTimeout;
    }

    public class ConnectionInfo
    {
        public ConnectionInfo(string host, int port)
        {
            _host = host;
            _port = port;
        }

        private readonly string _host;
        private readonly int _port;
    }

    public class ResourcesCertificateStorage : ICertificateStorage
    {
        public ResourcesCertificateStorage(string path, string password)
        {
            _path = path;
            _password = password;
        }

        private readonly string _path;
        private readonly string _password;
    }

    public class BillingVerificator : MonoBehaviour
    {
        // Test side only: nothing in src, host or settings sets it.
        public static bool TestVerificationSucceeds;

        public event Action<VerificationResult, IPurchaseData> OnVerificationResult;

        private int _queueSize;
        private VerificationTimers _timers;
        private ConnectionInfo _connection;
        private ICertificateStorage _certificate;

        public void Setup(int queueSize, VerificationTimers timers, ConnectionInfo connection, ICertificateStorage certificate)
        {
            _queueSize = queueSize;
            _timers = timers;
            _connection = connection;
            _certificate = certificate;
        }

        public void WritePurchaseData(VerificationData data)
        {
            var result = TestVerificationSucceeds ? VerificationResult.Succeed : VerificationResult.Fail;
            Debug.Log("[BillingVerificator] " + data.ProductID + " not sent (no verification server): " + result);
            OnVerificationResult?.Invoke(result, data);
        }
    }
}
