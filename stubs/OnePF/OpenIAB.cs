// Stand-in for the OnePF/OpenIAB billing library, written for this project; not the real thing.
// It always answers unpaid: no purchase ever succeeds and no transaction is ever restored.
using System;
using System.Collections.Generic;

namespace OnePF
{
    public static class OpenIAB_Android
    {
        public const string STORE_GOOGLE = "com.google.play";
    }

    public static class OpenIAB
    {
        public const int NotPaidCode = 6;
        public const string NotPaidMessage = "not paid: billing stand-in";

        private static void Log(string text)
        {
            Console.WriteLine("[billing] " + text);
        }

        public static void mapSku(string sku, string storeName, string storeSku)
        {
            Log("mapSku(" + sku + ", " + storeName + ", " + storeSku + ")");
        }

        /// <summary>
        /// Only logs. OpenIAB's init ends by raising billingSupportedEvent or
        /// billingNotSupportedEvent; this stub raises neither.
        /// </summary>
        public static void init(Options options)
        {
            if (options == null)
            {
                Log("init(null)");
                return;
            }
            int keys = options.storeKeys == null ? 0 : options.storeKeys.Count;
            Log("init(verifyMode=" + options.verifyMode + ", storeSearchStrategy=" + options.storeSearchStrategy
                + ", checkInventory=" + options.checkInventory + ", storeKeys=" + keys + ")");
        }

        /// <summary>
        /// Raises purchaseFailedEvent at once, within the call. OpenIAB answers a purchase later,
        /// through its event manager.
        /// </summary>
        public static void purchaseProduct(string sku, string developerPayload)
        {
            Log("purchaseProduct(" + sku + ", " + developerPayload + ") -> failed, " + NotPaidMessage);
            Action<int, string> failed = OpenIABEventManager.purchaseFailedEvent;
            if (failed != null)
            {
                failed(NotPaidCode, NotPaidMessage);
            }
        }

        public static void consumeProduct(Purchase purchase)
        {
            Log("consumeProduct(" + purchase + ")");
            Action<Purchase> consumed = OpenIABEventManager.consumePurchaseSucceededEvent;
            if (consumed != null)
            {
                consumed(purchase);
            }
        }

        public static void restoreTransactions()
        {
            Log("restoreTransactions() -> nothing to restore");
            Action succeeded = OpenIABEventManager.restoreSucceededEvent;
            if (succeeded != null)
            {
                succeeded();
            }
        }

        public static void unbindService()
        {
            Log("unbindService()");
        }
    }

    // Plain public static delegate fields rather than events, so that test code can raise them
    // (e.g. purchaseSucceededEvent to play a paid store); callers use += and -= as with events.
    public static class OpenIABEventManager
    {
        public static Action billingSupportedEvent;
        public static Action<string> billingNotSupportedEvent;
        public static Action<Inventory> queryInventorySucceededEvent;
        public static Action<string> queryInventoryFailedEvent;
        public static Action<Purchase> purchaseSucceededEvent;
        public static Action<int, string> purchaseFailedEvent;
        public static Action<Purchase> consumePurchaseSucceededEvent;
        public static Action<string> consumePurchaseFailedEvent;
        public static Action<string> transactionRestoredEvent;
        public static Action restoreSucceededEvent;
        public static Action<string> restoreFailedEvent;
    }
}
