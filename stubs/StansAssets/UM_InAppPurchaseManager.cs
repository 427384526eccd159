// Stand-in for Ultimate Mobile billing: it connects, and a purchase answers unpaid unless a test sets TestPurchasesSucceed.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Billing never reaches a store: Connect always succeeds, and a purchase that isn't made to
/// succeed reports the user-cancel code, whatever the reason.
/// </summary>
public class UM_InAppProduct
{
    public string id { get; set; }
    public string DisplayName { get; set; } = string.Empty;
    public string LocalizedPrice { get; set; } = string.Empty;
    public float ActualPriceValue { get; set; }
    /// <summary>
    /// Fixed at USD whatever the store's currency, and Texture stays null, unlike the real product
    /// data.
    /// </summary>
    public string CurrencyCode { get; } = "USD";
    public Texture2D Texture { get; }
}

public class GooglePurchaseTemplate
{
    public string Token { get; internal set; }
    public string Signature { get; internal set; }
}

public class UM_BillingConnectionResult
{
    public bool isSuccess { get; internal set; }
}

public class UM_PurchaseResult
{
    public bool isSuccess { get; internal set; }
    public int ResponceCode { get; internal set; }
    public UM_InAppProduct product { get; internal set; }
    public string TransactionId { get; internal set; } = string.Empty;
    public GooglePurchaseTemplate Google_PurchaseInfo { get; internal set; }
}

public class UM_InAppClient
{
    private const int RESULT_OK = 0;
    private const int RESULT_USER_CANCELED = 1;

    public event Action<UM_BillingConnectionResult> OnServiceConnected;
    public event Action<UM_PurchaseResult> OnPurchaseFinished;

    private readonly HashSet<string> _purchased = new HashSet<string>();
    private int _transactions;

    public bool IsConnected { get; private set; }

    public void Connect()
    {
        IsConnected = true;
        Debug.Log("[UM_InAppPurchaseManager] Billing connected");
        OnServiceConnected?.Invoke(new UM_BillingConnectionResult { isSuccess = true });
    }

    public void Purchase(string productId)
    {
        var product = UM_InAppPurchaseManager.InAppProducts.Find(p => p.id == productId) ?? new UM_InAppProduct { id = productId };
        var result = new UM_PurchaseResult { product = product };
        if (IsConnected && UM_InAppPurchaseManager.TestPurchasesSucceed)
        {
            _transactions++;
            result.isSuccess = true;
            result.ResponceCode = RESULT_OK;
            result.TransactionId = "TEST." + _transactions;
            result.Google_PurchaseInfo = new GooglePurchaseTemplate { Token = "test-token-" + _transactions, Signature = "test-signature-" + _transactions };
            _purchased.Add(productId);
        }
        else
        {
            result.ResponceCode = RESULT_USER_CANCELED;
        }
        Debug.Log("[UM_InAppPurchaseManager] Purchase " + productId + (result.isSuccess ? " paid" : " not paid"));
        OnPurchaseFinished?.Invoke(result);
    }

    public bool IsProductPurchased(UM_InAppProduct product)
    {
        return product != null && _purchased.Contains(product.id);
    }

    /// <summary>
    /// Only logs the owned count; unlike the store client, nothing is asked of the store and no
    /// event follows.
    /// </summary>
    public void RestorePurchases()
    {
        Debug.Log("[UM_InAppPurchaseManager] RestorePurchases: " + _purchased.Count + " owned");
    }
}

public static class UM_InAppPurchaseManager
{
    // Test side only: nothing in src, host or settings sets it.
    public static bool TestPurchasesSucceed;

    public static UM_InAppClient Client { get; } = new UM_InAppClient();

    public static List<UM_InAppProduct> InAppProducts { get; } = new List<UM_InAppProduct>();
}

public enum UM_ConnectionState
{
    CONNECTED,
    DISCONNECTED
}

public class UM_GameServiceManager : SA.Common.Pattern.Singleton<UM_GameServiceManager>
{
    public UM_ConnectionState ConnectionSate =>
        GooglePlayConnection.State == GPConnectionState.STATE_CONNECTED ? UM_ConnectionState.CONNECTED : UM_ConnectionState.DISCONNECTED;
}
