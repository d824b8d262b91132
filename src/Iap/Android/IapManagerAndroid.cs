/*
 * Connects Google Play billing, through the Prime31 GoogleIAB plugin, to the game server's shop.
 * OnEnable attaches handlers to the plugin's static events, and OnDisable must detach them.
 * FetchProducts loads the product list from the game server into Products. RequestProducts then
 * asks Play for the inventory, which overwrites price and currency on matching products and
 * refills RemainTransactions with owned purchases. A purchase flows from PurchaseProduct to
 * OnPlatformPurchaseSucceeded, then VerifyReceipt on the server, then ConsumeProduct, and finally
 * OnConsumePurchaseSucceeded, which raises PurchaseProductSucceededEvent.
 */
using System.Collections.Generic;
using UnityEngine;
using Minerel.Network;
using Minerel.Manager;
using Prime31;
using Minerel.GUI;
using Minerel.Scene;

namespace Minerel.Iap.Android
{
    /// <summary>
    /// Each public event is raised by the matching On* method, which logs first and then invokes
    /// the event only when it has subscribers.
    /// </summary>
    public class IapManagerAndroid : IStoreConnector
    {
        /// <summary>
        /// OnPlatformPurchaseFailed compares the plugin's response code with this value to report a
        /// cancellation instead of a failure.
        /// </summary>
        private static readonly int ANDROID_BILLING_RESPONSE_RESULT_USER_CANCELED = -1005;

        /// <summary>
        /// Initializes a new instance of the <see cref="IapManagerAndroid"/> class.
        /// </summary>
        public IapManagerAndroid()
        {
            // Both lists start empty rather than null, so inventory results can be merged and
            // stored before any fetch has run.
            Products = new List<IapProduct>();
            RemainTransactions = new List<GooglePurchase>();
        }

        #region IStoreConnector implements
        public event System.Action InitStoreSucceededEvent;

        public event System.Action<string> InitStoreFailedEvent;

        public event System.Action ProductListRequestStartedEvent;

        public event System.Action<List<IapProduct>> ProductListRequestSucceededEvent;

        public event System.Action<string> ProductListRequestFailedEvent;

        public event System.Action PurchaseProductStartedEvent;

        public event System.Action<IapTransactionBase> PurchaseProductSucceededEvent;

        public event System.Action<string> PurchaseProductFailedEvent;

        public event System.Action<string> PurchaseProductCancelledEvent;

        public event System.Action FetchProductsStartedEvent;

        public event System.Action<List<IapProduct>> FetchProductsSucceededEvent;

        public event System.Action<string> FetchProductsFailedEvent;

        /// <summary>
        /// Replaced as a whole by FetchProducts. Prices and currencies are then updated in place by
        /// OnProductListRequestSucceeded, and entries are looked up by productId whenever a
        /// transaction is built.
        /// </summary>
        public List<IapProduct> Products { get; set; }

        /// <summary>
        /// Purchases that Play reported in the last inventory query; an entry leaves the list only
        /// when consuming its product succeeds.
        /// </summary>
        public List<GooglePurchase> RemainTransactions { get; set; }

        /// <summary>
        /// Raises the enable event.
        /// </summary>
        public void OnEnable()
        {
            // Google Play
            GoogleIABManager.billingSupportedEvent += OnInitStoreSucceeded;
            // Play billing being unavailable is reported through the same InitStoreFailedEvent
            // path as any other init error.
            GoogleIABManager.billingNotSupportedEvent += OnInitStoreFailed;
            GoogleIABManager.queryInventorySucceededEvent += OnProductListRequestSucceeded;
            GoogleIABManager.queryInventoryFailedEvent += OnProductListRequestFailed;
            GoogleIABManager.purchaseSucceededEvent += OnPlatformPurchaseSucceeded;
            GoogleIABManager.purchaseFailedEvent += OnPlatformPurchaseFailed;
            GoogleIABManager.consumePurchaseSucceededEvent += OnConsumePurchaseSucceeded;
            // A failed consume is reported as a failed purchase, and any matching
            // RemainTransactions entry stays in the list.
            GoogleIABManager.consumePurchaseFailedEvent += OnPurchaseProductFailed;
        }

        /// <summary>
        /// Raises the disable event.
        /// </summary>
        public void OnDisable()
        {
            // Google Play
            GoogleIABManager.billingSupportedEvent -= OnInitStoreSucceeded;
            // These events are static, so every += in OnEnable needs this -=. Calling OnEnable
            // twice without OnDisable would add each handler twice, so each plugin callback would
            // be processed twice.
            GoogleIABManager.billingNotSupportedEvent -= OnInitStoreFailed;
            GoogleIABManager.queryInventorySucceededEvent -= OnProductListRequestSucceeded;
            GoogleIABManager.queryInventoryFailedEvent -= OnProductListRequestFailed;
            GoogleIABManager.purchaseSucceededEvent -= OnPlatformPurchaseSucceeded;
            GoogleIABManager.purchaseFailedEvent -= OnPlatformPurchaseFailed;
            GoogleIABManager.consumePurchaseSucceededEvent -= OnConsumePurchaseSucceeded;
            GoogleIABManager.consumePurchaseFailedEvent -= OnPurchaseProductFailed;
        }

        /// <summary>
        /// Initialize the store.
        /// </summary>
        /// <param name="publicKey">Public key.</param>
        public void InitStore(string publicKey)
        {
            // set up the public key
            GoogleIAB.init(publicKey);
        }

        /// <summary>
        /// Fetchs the products.
        /// </summary>
        public void FetchProducts()
        {
            // The product catalogue comes from the game server, not from Play; RequestProducts
            // later fills in store prices.
            var fetchTask = new FetchAndroidProductsTask();
            var taskListInfo = new NetworkManager.TaskListInfo(new List<ApiTask> { fetchTask });
            taskListInfo.EnableLoadingScreen = false;
            taskListInfo.OnSuccess += () =>
            {
                // Replaces Products entirely, discarding any prices already merged from an earlier
                // inventory query.
                this.Products = fetchTask.GetDeserialized<IapProductList>().shopStarProducts;
                this.OnFetchProductsSucceeded(this.Products);
            };
            taskListInfo.OnError += (NetworkManager.ErrorResponse response) =>
            {
                // For error code 50002, open dialogs are cleared and BirthdayInputDialog is
                // opened, and no fetch-failed event is raised.
                if (response.error.code == 50002) 
                {
                    // 再ロードダイアログ(生年月日入力)
                    DialogManager.Clear();
                    DialogBase<BirthdayInputDialog>.Open();
                } else
                {
                    this.OnFetchProductsFailed(response.errorMessage);
                }
            };

            // The started event fires before Connect, so listeners see it before either completion
            // callback.
            this.OnFetchProductsStarted();
            PersistentSingleton<NetworkManager>.I.Connect(taskListInfo);
        }

        /// <summary>
        /// Requests the products.
        /// </summary>
        /// <param name="productIds">Product identifiers.</param>
        public void RequestProducts(List<string> productIds)
        {
            // Results arrive asynchronously in OnProductListRequestSucceeded or
            // OnProductListRequestFailed through the plugin events.
            GoogleIAB.queryInventory(productIds.ToArray());
        }

        /// <summary>
        /// Purchases the product.
        /// </summary>
        /// <param name="productId">Product identifier.</param>
        public void PurchaseProduct(string productId)
        {
            // The outcome arrives through OnPlatformPurchaseSucceeded or OnPlatformPurchaseFailed;
            // nothing is granted until the server verifies the receipt.
            GoogleIAB.purchaseProduct(productId);
        }

        /// <summary>
        /// Verifies the receipt.
        /// </summary>
        /// <param name="transaction">Transaction.</param>
        public void VerifyReceipt(IapTransactionBase transaction)
        {
            // The product is consumed only after the server accepts the receipt. A purchase that
            // fails verification stays unconsumed in Play and can show up again in
            // RemainTransactions after the next inventory query.
            var task = new VerifyReceiptAndroidTask();
            task.AddRequestBody(this.GetPayload (transaction));
            var taskListInfo = new NetworkManager.TaskListInfo (new List<ApiTask> { task });
            taskListInfo.OnSuccess += () => {
                Debug.Log("VerifyReceipt success ");
                // Consumption is asynchronous; subscribers get PurchaseProductSucceededEvent only
                // later, from OnConsumePurchaseSucceeded.
                ConsumeProduct(transaction);

                // 購入トラッキング
                var itemName = transaction.productId;
                // price must be a plain number here. It comes from IapProduct.NumberPrice, which
                // strips everything but digits and dots; for example, "$1,200.00" becomes
                // "1200.00".
                Fabric.Answers.Answers.LogPurchase(decimal.Parse(transaction.price), transaction.currency, true, null, null, itemName);
                GrowthPush.GetInstance().TrackEvent("Purchase(" + transaction.currency + ")", transaction.price);
                Partytrack.sendPayment(transaction.productId, 1, transaction.currency, double.Parse(transaction.price));
            };
            taskListInfo.OnError += (NetworkManager.ErrorResponse response) => {
                // For code 50003 an OK dialog is shown, but execution still continues to log and
                // raise the purchase-failed event.
                if (response.error.code == 50003)
                {
                    DialogUtil.showOkDialog(Localize.I.Get("ShopUnConsumedItemFoundHeader"), Localize.I.Get("ShopProductHasExpired"), () =>
                    {
                        DialogManager.CloseAll();
                    }, null, true);
                }
                Debug.Log("VerifyReceipt failed status:" + response.errorMessage);
                this.OnPurchaseProductFailed(response.errorMessage);
            };
            PersistentSingleton<NetworkManager>.I.Connect(taskListInfo);
        }

        /// <summary>
        /// receipt and signature carry the raw Play purchase JSON and its signature. currency,
        /// price and quantity are null or 0 when no matching product was found.
        /// </summary>
        public Dictionary<string, object> GetPayload(IapTransactionBase transaction)
        {
            var payload = new Dictionary<string, object>();
            payload.Add("receipt", transaction.receipt);
            payload.Add("signature", transaction.signature);

            payload.Add("currency", transaction.currency);
            payload.Add("price", transaction.price);
            payload.Add("quantity", transaction.quantity);

            return payload;
        }

        /// <summary>
        /// Consumes the product.
        /// </summary>
        /// <param name="transaction">Transaction.</param>
        public void ConsumeProduct(IapTransactionBase transaction)
        {
            // Consumes by product id. The result comes back through consumePurchaseSucceededEvent
            // or consumePurchaseFailedEvent.
            GoogleIAB.consumeProduct(transaction.productId);
        }

        /// <summary>
        /// Hases the un consumed transactions.
        /// </summary>
        /// <returns><c>true</c>, if un consumed transactions was hased, <c>false</c> otherwise.</returns>
        public bool HasUnConsumedTransactions()
        {
            return RemainTransactions != null && RemainTransactions.Count > 0;
        }

        /// <summary>
        /// Restores the un consumed transactions.
        /// </summary>
        public void RestoreUnConsumedTransactions()
        {
            // Only the first remaining purchase is handled per call. It is removed only when its
            // consume succeeds, so calling again before then verifies the same purchase a second
            // time.
            if (HasUnConsumedTransactions())
            {
                var purchase = RemainTransactions[0];

                // If Products has no entry with this id, the transaction is built without
                // currency, price or quantity.
                IapProduct prodct = Products == null ? null : Products.Find (a => a.productId == purchase.productId);
                IapTransactionAndroid transaction = new IapTransactionAndroid(purchase, prodct);
                this.VerifyReceipt(transaction);
            }
        }

        /// <summary>
        /// Raises the init store succeeded event.
        /// </summary>
        public void OnInitStoreSucceeded()
        {
            Debug.Log("InitStoreSucceeded");

            if (this.InitStoreSucceededEvent != null)
            {
                this.InitStoreSucceededEvent();
            }
        }

        /// <summary>
        /// Raises the init store failed event.
        /// </summary>
        /// <param name="error">Error.</param>
        public void OnInitStoreFailed(string error)
        {
            Debug.Log("InitStoreFailed: " + error);

            if (this.InitStoreFailedEvent != null)
            {
                this.InitStoreFailedEvent(error);
            }
        }

        /// <summary>
        /// Raises the fetch products started event.
        /// </summary>
        public void OnFetchProductsStarted()
        {
            Debug.Log("OnFetchProductsStarted");

            if (this.FetchProductsStartedEvent != null)
            {
                this.FetchProductsStartedEvent();
            }
        }

        /// <summary>
        /// Raises the fetch products succeeded event.
        /// </summary>
        /// <param name="products">Products.</param>
        public void OnFetchProductsSucceeded(List<IapProduct> products)
        {
            Debug.Log("OnFetchProductsSucceeded");

            if (this.FetchProductsSucceededEvent != null)
            {
                this.FetchProductsSucceededEvent(products);
            }
        }

        /// <summary>
        /// Raises the fetch products failed event.
        /// </summary>
        /// <param name="error">Error.</param>
        public void OnFetchProductsFailed(string error)
        {
            Debug.Log("OnFetchProductsFailed: " + error);

            if (this.FetchProductsFailedEvent != null)
            {
                this.FetchProductsFailedEvent(error);
            }
        }

        /// <summary>
        /// Raises the product list request started event.
        /// </summary>
        public void OnProductListRequestStarted()
        {
            Debug.Log("ProductListRequestStarted");

            if (this.ProductListRequestStartedEvent != null)
            {
                this.ProductListRequestStartedEvent();
            }
        }

        /// <summary>
        /// Raises the product list request succeeded event.
        /// </summary>
        public void OnProductListRequestSucceeded(List<GooglePurchase> transactions, List<GoogleSkuInfo> products)
        {
            Debug.Log("ProductListRequestSucceeded");
            // Each Play SKU overwrites currency and price on the server product with the same id;
            // SKUs with no match are ignored. For example, SKU "gem_100" priced "¥120" sets the
            // "gem_100" product's price to "¥120".
            foreach (var p in products)
            {
                foreach (var g in Products)
                {
                    if (p.productId.Equals(g.productId))
                    {
                        // 価格情報の更新
                        g.currency = p.priceCurrencyCode;
                        Debug.Log("Set " + g.productId + ": currency: " + g.currency);
                        g.price = p.price;
                        Debug.Log("Set " + g.productId + ": price: " + g.price);
                        // Stops at the first match, so later duplicates of the same productId keep
                        // their server values.
                        break;
                    }
                }
            }

            // 未処理トランザクション一覧を取得する
            RemainTransactions.Clear();
            // The list is rebuilt from this query alone, so entries from earlier queries that Play
            // no longer reports are dropped.
            foreach (var t in transactions)
            {
                RemainTransactions.Add(t);
            }

            if (this.ProductListRequestSucceededEvent != null)
            {
                // Subscribers receive the server product list with merged prices, not the raw Play
                // SKU list.
                this.ProductListRequestSucceededEvent(this.Products);
            }
        }

        /// <summary>
        /// Raises the product list request failed event.
        /// </summary>
        /// <param name="error">Error.</param>
        public void OnProductListRequestFailed(string error)
        {
            Debug.Log("ProductListRequestFailed: " + error);

            if (this.ProductListRequestFailedEvent != null)
            {
                this.ProductListRequestFailedEvent(error);
            }
        }

        /// <summary>
        /// Raises the purchase product started event.
        /// </summary>
        public void OnPurchaseProductStarted()
        {
            Debug.Log("PurchaseProductStarted");

            if (this.PurchaseProductStartedEvent != null)
            {
                this.PurchaseProductStartedEvent();
            }
        }

        /// <summary>
        /// Raises the purchase product succeeded event.
        /// </summary>
        /// <param name="transaction">Transaction.</param>
        public void OnPurchaseProductSucceeded(IapTransactionBase transaction)
        {
            Debug.Log("PurchaseProductSucceeded");

            if (this.PurchaseProductSucceededEvent != null)
            {
                this.PurchaseProductSucceededEvent(transaction);
            }
        }

        /// <summary>
        /// Raises the purchase product failed event.
        /// </summary>
        /// <param name="error">Error.</param>
        public void OnPurchaseProductFailed(string error)
        {
            Debug.Log("PurchaseProductFailed: " + error);

            if (this.PurchaseProductFailedEvent != null)
            {
                this.PurchaseProductFailedEvent(error);
            }
        }

        /// <summary>
        /// Raises the purchase product cancelled event.
        /// </summary>
        /// <param name="error">Error.</param>
        public void OnPurchaseProductCancelled(string error)
        {
            Debug.Log("PurchaseProductCancelled: " + error);

            if (this.PurchaseProductCancelledEvent != null)
            {
                this.PurchaseProductCancelledEvent(error);
            }
        }

        /// <summary>
        /// Raises the platform purchase succeeded event.
        /// </summary>
        /// <param name="transaction">Transaction.</param>
        public void OnPlatformPurchaseSucceeded(GooglePurchase transaction)
        {
            Debug.Log("PlatformPurchaseSucceeded");

            // Attaches the product's currency and price so that the verification payload and the
            // purchase tracking have them.
            IapProduct prodct = Products == null ? null : Products.Find (a => a.productId == transaction.productId);
            IapTransactionAndroid platformTransaction = new IapTransactionAndroid(transaction, prodct);
            this.VerifyReceipt(platformTransaction);
        }

        /// <summary>
        /// Raises the platform purchase failed event.
        /// </summary>
        /// <param name="error">Error.</param>
        public void OnPlatformPurchaseFailed(string error, int response)
        {
            Debug.Log("PlatformPurchaseFailed: " + error + ", response: " + response);

            // Only the cancel code is reported as a cancellation; every other response code counts
            // as a failure.
            if (response == (int)ANDROID_BILLING_RESPONSE_RESULT_USER_CANCELED)
            {
                this.OnPurchaseProductCancelled(error);
            } else
            {
                this.OnPurchaseProductFailed(error);
            }
        }

        /// <summary>
        /// Raises the consume purchase succeeded event.
        /// </summary>
        /// <param name="transaction">Transaction.</param>
        public void OnConsumePurchaseSucceeded(GooglePurchase transaction)
        {
            Debug.Log("ConsumePurchaseSucceeded");

            IapProduct prodct = Products == null ? null : Products.Find (a => a.productId == transaction.productId);
            IapTransactionAndroid platformTransaction = new IapTransactionAndroid(transaction, prodct);

            // Matches by productId rather than order id, so if two purchases of the same product
            // are pending, only the first one found is removed.
            GooglePurchase googlePurchase = RemainTransactions.Find (a => a.productId == transaction.productId);
            if (googlePurchase != null) {
                RemainTransactions.Remove (googlePurchase);
            }
            // Success is reported only after both server verification and Play consumption have
            // completed.
            this.OnPurchaseProductSucceeded(platformTransaction);
        }
        #endregion

    }
}
