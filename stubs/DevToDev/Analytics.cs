// Stand-in for the DevToDev analytics SDK: it records each event for tests and logs it.
using System.Collections.Generic;
using System.Linq;

namespace DevToDev
{
    public sealed class RecordedEvent
    {
        public RecordedEvent(string name, IReadOnlyDictionary<string, object> parameters)
        {
            Name = name;
            Params = parameters;
        }

        public string Name { get; }
        public IReadOnlyDictionary<string, object> Params { get; }
    }

    public class CustomEventParams
    {
        internal readonly Dictionary<string, object> Values = new Dictionary<string, object>();

        public void AddParam(string key, string value)
        {
            Values[key] = value;
        }

        public void AddParam(string key, int value)
        {
            Values[key] = value;
        }

        public void AddParam(string key, double value)
        {
            Values[key] = value;
        }
    }

    public static class Analytics
    {
        private static readonly List<RecordedEvent> _recorded = new List<RecordedEvent>();

        public static IReadOnlyList<RecordedEvent> Recorded => _recorded;

        public static void StartSession()
        {
            Record("StartSession", new Dictionary<string, object>());
        }

        public static void EndSession()
        {
            Record("EndSession", new Dictionary<string, object>());
        }

        public static void LevelUp(int level)
        {
            Record("LevelUp", new Dictionary<string, object> { { "level", level } });
        }

        public static void CustomEvent(string eventName, CustomEventParams eventParams)
        {
            Record(eventName, new Dictionary<string, object>(eventParams.Values));
        }

        public static void RealPayment(string transactionId, float inAppPrice, string inAppName, string inAppCurrencyISOCode)
        {
            Record("RealPayment", new Dictionary<string, object>
            {
                { "transactionId", transactionId },
                { "price", inAppPrice },
                { "name", inAppName },
                { "currency", inAppCurrencyISOCode }
            });
        }

        public static void InAppPurchase(string purchaseId, string purchaseType, int purchaseAmount, int purchasePrice, string purchaseCurrency)
        {
            Record("InAppPurchase", new Dictionary<string, object>
            {
                { "purchaseId", purchaseId },
                { "purchaseType", purchaseType },
                { "amount", purchaseAmount },
                { "price", purchasePrice },
                { "currency", purchaseCurrency }
            });
        }

        /// <summary>
        /// Events stay in this process: each is kept in Recorded and logged. The DevToDev SDK sends
        /// them to its analytics service instead.
        /// </summary>
        private static void Record(string name, Dictionary<string, object> parameters)
        {
            _recorded.Add(new RecordedEvent(name, parameters));
            UnityEngine.Debug.Log("[DevToDev] " + name + " " + string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value)));
        }
    }
}
