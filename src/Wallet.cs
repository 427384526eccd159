using System.Collections.Generic;
using GALMEZA.SaveSystem.Database;
using GALMEZA.Survival.SaveLoadModule;
using UnityEngine;

/// <summary>
/// The player's currencies (GOLD, SOFT and SLOT) in the slot's key-value save. Balances are cached
/// per save slot and written back on every change.
/// </summary>
public static class Wallet
{
    private const string WALLET_KEY = "WALLET_";
    private static readonly string[] _currencyNames = { "GOLD", "SOFT", "SLOT" };

    private static Dictionary<string, int> _currencies;
    private static int _loadedSaveId = -1;

    /// <summary>
    /// Reloaded when the save slot changes, so one slot never sees another's balance.
    /// </summary>
    private static Dictionary<string, int> Currencies
    {
        get
        {
            if (_currencies == null || _loadedSaveId != SaveController.GlobalSaveId)
            {
                Load();
            }
            return _currencies;
        }
    }

    public static int GetCurrency(string currency)
    {
        int value;
        return Currencies.TryGetValue(currency, out value) ? value : 0;
    }

    public static void AddCurrency(string currency, int value)
    {
        Currencies[currency] = GetCurrency(currency) + value;
        Debug.Log("[Wallet] +" + value + " " + currency + " = " + Currencies[currency]);
        Save();
    }

    /// <summary>
    /// Callers check the balance first; a spend larger than the balance is refused.
    /// </summary>
    public static void Spend(string currency, int value)
    {
        var balance = GetCurrency(currency);
        if (balance < value)
        {
            Debug.LogError("[Wallet] Not enough " + currency + ": " + balance + " < " + value);
            return;
        }
        Currencies[currency] = balance - value;
        Debug.Log("[Wallet] -" + value + " " + currency + " = " + Currencies[currency]);
        Save();
    }

    public static void Save()
    {
        foreach (var pair in Currencies)
        {
            DataBasePrefs.WriteKey(WALLET_KEY + pair.Key, pair.Value);
        }
    }

    /// <summary>
    /// Rereads every balance from the current slot, e.g. after cloud files replaced it.
    /// </summary>
    public static void Load()
    {
        _loadedSaveId = SaveController.GlobalSaveId;
        _currencies = new Dictionary<string, int>();
        foreach (var currency in _currencyNames)
        {
            var key = WALLET_KEY + currency;
            _currencies[currency] = DataBasePrefs.HasKey(key) ? DataBasePrefs.GetKey<int>(key) : 0;
        }
    }
}
