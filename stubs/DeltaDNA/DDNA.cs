// Stand-in for the deltaDNA analytics service: no network, keeps the events recorded while the SDK is started.
using System.Collections.Generic;

namespace DeltaDNA
{
    public static class Logger
    {
        public enum Level { DEBUG, WARNING }
    }

    public class DDNA
    {
        static DDNA instance;
        Logger.Level loggingLevel = Logger.Level.WARNING;

        public static DDNA Instance
        {
            get
            {
                if (instance == null)
                    instance = new DDNA();
                return instance;
            }
        }

        public readonly List<GameEvent> RecordedEvents = new List<GameEvent>();
        public string ClientVersion { get; set; }
        public bool IsStarted { get; private set; }

        public void StartSDK(string envKey, string collectURL, string engageURL)
        {
            // The environment key and both URLs are ignored and only IsStarted is set, whereas the
            // deltaDNA SDK uses them to reach its collect and engage services.
            IsStarted = true;
        }

        public void StopSDK()
        {
            IsStarted = false;
        }

        public void SetLoggingLevel(Logger.Level level)
        {
            loggingLevel = level;
        }

        public void RecordEvent(GameEvent gameEvent)
        {
            if (!IsStarted)
            {
                if (loggingLevel <= Logger.Level.WARNING)
                    UnityEngine.Debug.LogWarning("[DDNA] SDK not started, event " + gameEvent.Name + " not recorded");
                return;
            }
            RecordedEvents.Add(gameEvent);
            if (loggingLevel <= Logger.Level.DEBUG)
                UnityEngine.Debug.Log("[DDNA] Recorded event " + gameEvent.Name);
        }

        internal static void Reset()
        {
            instance = null;
        }
    }

    public class GameEvent
    {
        public GameEvent(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
        public Dictionary<string, object> Parameters { get; } = new Dictionary<string, object>();

        public GameEvent AddParam(string key, object value)
        {
            Parameters[key] = value;
            return this;
        }
    }

    public class Transaction : GameEvent
    {
        public Transaction(string name, string transactionType, Product productsSpent, Product productsReceived) : base("transaction")
        {
            AddParam("transactionName", name);
            AddParam("transactionType", transactionType);
            AddParam("productsSpent", productsSpent.AsDictionary());
            AddParam("productsReceived", productsReceived.AsDictionary());
        }

        public Transaction SetProductId(string productId)
        {
            AddParam("productID", productId);
            return this;
        }

        public Transaction SetTransactionId(string transactionId)
        {
            AddParam("transactionID", transactionId);
            return this;
        }
    }

    public class Product
    {
        readonly Dictionary<string, object> realCurrency = new Dictionary<string, object>();
        readonly List<object> virtualCurrencies = new List<object>();
        readonly List<object> items = new List<object>();

        public Product AddItem(string name, string type, int amount)
        {
            items.Add(new Dictionary<string, object> { { "item", new Dictionary<string, object> { { "itemName", name }, { "itemType", type }, { "itemAmount", amount } } } });
            return this;
        }

        public Product SetRealCurrency(string type, int amount)
        {
            realCurrency["realCurrencyType"] = type;
            realCurrency["realCurrencyAmount"] = amount;
            return this;
        }

        public Product AddVirtualCurrency(string name, string type, int amount)
        {
            virtualCurrencies.Add(new Dictionary<string, object> { { "virtualCurrency", new Dictionary<string, object> { { "virtualCurrencyName", name }, { "virtualCurrencyType", type }, { "virtualCurrencyAmount", amount } } } });
            return this;
        }

        public Dictionary<string, object> AsDictionary()
        {
            Dictionary<string, object> result = new Dictionary<string, object>();
            if (realCurrency.Count > 0)
                result["realCurrency"] = new Dictionary<string, object>(realCurrency);
            if (virtualCurrencies.Count > 0)
                result["virtualCurrencies"] = new List<object>(virtualCurrencies);
            if (items.Count > 0)
                result["items"] = new List<object>(items);
            return result;
        }
    }
}
