// Stand-in for Prime31's Google billing plugin (GoogleIAB, GoogleIABManager, GooglePurchase, GoogleSkuInfo):
// a store that knows no product prices and through which no purchase goes: a purchase answers failed.
// Only a test may make it answer paid, by setting GoogleIAB.TestPurchasesPaid itself; nothing here sets it.
using System;
using System.Collections.Generic;

namespace Prime31
{
    public class GooglePurchase
    {
        public string packageName;
        public string orderId;
        public string productId;
        public string developerPayload;
        public string type;
        public long purchaseTime;
        public int purchaseState;
        public string purchaseToken;
        public string signature;
        public string originalJson;
    }

    public class GoogleSkuInfo
    {
        public string title;
        public string price;
        public string type;
        public string description;
        public string productId;
        public string priceCurrencyCode;
    }

    /// <summary>The plugin's events, raised as the store answers.</summary>
    public static class GoogleIABManager
    {
        public static event Action billingSupportedEvent;
        public static event Action<string> billingNotSupportedEvent;
        public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
        public static event Action<string> queryInventoryFailedEvent;
        public static event Action<GooglePurchase> purchaseSucceededEvent;
        public static event Action<string, int> purchaseFailedEvent;
        public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
        public static event Action<string> consumePurchaseFailedEvent;

        internal static void BillingSupported() { if (billingSupportedEvent != null) billingSupportedEvent(); }
        internal static void BillingNotSupported(string error) { if (billingNotSupportedEvent != null) billingNotSupportedEvent(error); }
        internal static void QueryInventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
        {
            if (queryInventorySucceededEvent != null) queryInventorySucceededEvent(purchases, skus);
        }
        internal static void QueryInventoryFailed(string error) { if (queryInventoryFailedEvent != null) queryInventoryFailedEvent(error); }
        internal static void PurchaseSucceeded(GooglePurchase purchase) { if (purchaseSucceededEvent != null) purchaseSucceededEvent(purchase); }
        internal static void PurchaseFailed(string error, int response) { if (purchaseFailedEvent != null) purchaseFailedEvent(error, response); }
        internal static void ConsumeSucceeded(GooglePurchase purchase) { if (consumePurchaseSucceededEvent != null) consumePurchaseSucceededEvent(purchase); }
        internal static void ConsumeFailed(string error) { if (consumePurchaseFailedEvent != null) consumePurchaseFailedEvent(error); }
    }

    /// <summary>The plugin's calls into the store.</summary>
    public static class GoogleIAB
    {
        /// <summary>The store's answer to a purchase of an unavailable item.</summary>
        public const int BILLING_RESPONSE_RESULT_ITEM_UNAVAILABLE = 4;

        /// <summary>For tests only: when a test sets this, purchases are answered paid.</summary>
        public static bool TestPurchasesPaid;

        static readonly List<GooglePurchase> owned = new List<GooglePurchase>();
        static string publicKey;

        /// <summary>
        /// Each event here is raised inside the call before it returns, whereas the real plugin
        /// raises its events later, as the native store answers.
        /// </summary>
        public static void init(string publicKey)
        {
            GoogleIAB.publicKey = publicKey;
            if (string.IsNullOrEmpty(publicKey))
                GoogleIABManager.BillingNotSupported("no public key");
            else
                GoogleIABManager.BillingSupported();
        }

        public static void queryInventory(string[] skus)
        {
            if (publicKey == null) {
                GoogleIABManager.QueryInventoryFailed("billing is not set up");
                return;
            }
            // The requested SKUs are ignored and no product details are reported, whereas the real
            // plugin answers with the store's details for those SKUs.
            GoogleIABManager.QueryInventorySucceeded(new List<GooglePurchase>(owned), new List<GoogleSkuInfo>());
        }

        public static void purchaseProduct(string sku)
        {
            purchaseProduct(sku, string.Empty);
        }

        public static void purchaseProduct(string sku, string developerPayload)
        {
            // Without TestPurchasesPaid, each purchase fails at once, whereas the real plugin
            // opens the Google Play purchase flow.
            if (!TestPurchasesPaid) {
                GoogleIABManager.PurchaseFailed("Item unavailable: " + sku, BILLING_RESPONSE_RESULT_ITEM_UNAVAILABLE);
                return;
            }
            var purchase = new GooglePurchase {
                productId = sku,
                orderId = "TEST." + Guid.NewGuid().ToString("N"),
                purchaseToken = Guid.NewGuid().ToString("N"),
                developerPayload = developerPayload,
                type = "inapp",
                purchaseTime = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(),
            };
            purchase.originalJson = string.Format("{{\"orderId\":\"{0}\",\"productId\":\"{1}\",\"purchaseTime\":{2},\"purchaseState\":0,\"purchaseToken\":\"{3}\"}}",
                purchase.orderId, purchase.productId, purchase.purchaseTime, purchase.purchaseToken);
            // This is a SHA-256 hash of originalJson, not the RSA signature that Google Play
            // returns.
            purchase.signature = Convert.ToBase64String(System.Security.Cryptography.SHA256.HashData(System.Text.Encoding.UTF8.GetBytes(purchase.originalJson)));
            owned.Add(purchase);
            GoogleIABManager.PurchaseSucceeded(purchase);
        }

        public static void consumeProduct(string sku)
        {
            var purchase = owned.Find(p => p.productId == sku);
            if (purchase == null) {
                GoogleIABManager.ConsumeFailed("Item not owned: " + sku);
                return;
            }
            owned.Remove(purchase);
            GoogleIABManager.ConsumeSucceeded(purchase);
        }
    }
}
