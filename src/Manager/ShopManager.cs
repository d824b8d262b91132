/*
 * Wraps an Android in-app purchase connector for the rest of the game: public methods forward
 * requests to it, and its callbacks become game-level events and dialogs. Unity calls Awake, then
 * OnEnable, then Start, so the connector created in Awake exists before OnEnable attaches
 * handlers, and store initialization begins in Start. Listeners learn of product lists through
 * ProductsReceivedEvent, of errors through ReceiveErrorEvent, and of completed purchases through
 * PurchaseSuccessEvent, which is raised only after the result dialog's observable emits.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UniRx;
using Minerel.Dialog;
using Minerel.GUI;
using Minerel.Iap;
using Minerel.Iap.Android;
using Minerel.Scene;

namespace Minerel.Manager
{
    public class ShopManager : PersistentSingleton<ShopManager>
    {
        private IStoreConnector bindStore;
		/// <summary>
		/// Set to true once the connector reports successful initialization; nothing here resets
		/// it.
		/// </summary>
		public bool isStoreInitialized { get; private set; }

        /// <summary>
        /// Each event is a plain delegate field that is checked for null before it is raised, so
        /// with no subscriber the notification is dropped.
        /// </summary>
        public Action<List<IapProduct>> ProductsReceivedEvent;
        public Action<string> ReceiveErrorEvent;
        public Action<IapProduct> PurchaseSuccessEvent;

        public override void Awake()
        {
            base.Awake();
            bindStore = new IapManagerAndroid();
        }

        private void Start()
        {
            // The developer key comes from IapParameterStore, and the results of initialization
            // arrive later through the handlers attached in OnEnable.
            bindStore.InitStore(IapParameterStore.I.GetGooglePlayDeveloperKey());
        }

        private void OnEnable()
        {
            bindStore.OnEnable();
            bindStore.InitStoreSucceededEvent += OnInitStoreSucceeded;
            bindStore.InitStoreFailedEvent += OnInitStoreFailed;
            bindStore.ProductListRequestStartedEvent += OnProductListRequestStarted;
            bindStore.FetchProductsSucceededEvent += OnFetchProductsSucceededEvent;
            bindStore.ProductListRequestSucceededEvent += OnProductListRequestSucceeded;
            bindStore.ProductListRequestFailedEvent += OnProductListReqeustFailed;
            bindStore.PurchaseProductStartedEvent += OnPurchaseProductStarted;
            bindStore.PurchaseProductSucceededEvent += OnPurchaseProductSucceeded;
            bindStore.PurchaseProductFailedEvent += OnPurchaseProductFailed;
            bindStore.PurchaseProductCancelledEvent += OnPurchaseProductCancelled;
        }

        /// <summary>
        /// Detaching mirrors OnEnable, so a disabled manager receives no connector callbacks; the
        /// connector's own OnDisable runs last.
        /// </summary>
        private void OnDisable()
        {
            bindStore.InitStoreSucceededEvent -= OnInitStoreSucceeded;
            bindStore.InitStoreFailedEvent -= OnInitStoreFailed;
            bindStore.ProductListRequestStartedEvent -= OnProductListRequestStarted;
            bindStore.FetchProductsSucceededEvent -= OnFetchProductsSucceededEvent;
            bindStore.ProductListRequestSucceededEvent -= OnProductListRequestSucceeded;
            bindStore.ProductListRequestFailedEvent -= OnProductListReqeustFailed;
            bindStore.PurchaseProductStartedEvent -= OnPurchaseProductStarted;
            bindStore.PurchaseProductSucceededEvent -= OnPurchaseProductSucceeded;
            bindStore.PurchaseProductFailedEvent -= OnPurchaseProductFailed;
            bindStore.PurchaseProductCancelledEvent -= OnPurchaseProductCancelled;
            bindStore.OnDisable();
        }

        public void FetchProducts()
        {
            bindStore.FetchProducts();
        }

        public void Purchase(string productId)
        {
            bindStore.PurchaseProduct(productId);
        }

        public void RequestProducts(List<IapProduct> products)
        {
            // Only the product ids are passed on; the rest of each IapProduct is not used here.
            var productIdList = products.Select(x => x.productId).ToList();
            bindStore.RequestProducts(productIdList);
        }

        public void CheckConsumedTransactions()
        {
            Debug.Log("[ShopManager] CheckConsumedTransactions " + bindStore.HasUnConsumedTransactions());
            // The pending-transaction check is made twice, once for the log line and once for the
            // decision.
            if (bindStore.HasUnConsumedTransactions())
            {
                var argument = new OkCancelDialog.Argument
                {
                    title = Localize.I.Get("ShopUnConsumedItemFoundHeader"),
                    description = Localize.I.Get("ShopUnConsumedItemFoundBody"),
                    cancelButton = OkCancelDialog.ButtonParameter.Cancel(),
                    okButton = new OkCancelDialog.ButtonParameter
                    {
                        color = OkCancelDialog.ButtonColor.Yellow,
                        text = Localize.I.Get("Confirm"),
                    }
                };
                OkCancelDialog.OpenAsObservable(argument).Subscribe(result =>
                {
					// On a true dialog result, listeners first get ReceiveErrorEvent with an empty
					// string, and then the connector is asked to restore the pending transactions;
					// a false result does nothing.
					if (result)
                    {
                        if (ReceiveErrorEvent != null)
                        {
                            ReceiveErrorEvent(string.Empty);
                        }
                        bindStore.RestoreUnConsumedTransactions();
                    }
                });
            }
        }

        public List<IapProduct> GetProducts()
        {
            return bindStore.Products;
        }

        // ストア初期化完了時
        private void OnInitStoreSucceeded()
        {
            isStoreInitialized = true;
        }

        // ストア初期化失敗時
        private void OnInitStoreFailed(string error)
        {
            Debug.LogError(error);
            // エラー表示
            ShowPurchaseErrorDialog(
                Localize.I.Get("PurchaseShopInitErrorTitle"),
                Localize.I.Get("PurchaseShopInitErrorBody"),
                error
            );

        }

        // プロダクトリスト取得開始
        private void OnProductListRequestStarted()
        {
        }

        /// プロダクトリスト取得成功
        private void OnFetchProductsSucceededEvent(List<IapProduct> products)
        {
        }

        // プロダクトリスト取得成功
        private void OnProductListRequestSucceeded(List<IapProduct> products)
        {
            // Forwards the list unchanged to ProductsReceivedEvent; the separate
            // FetchProductsSucceeded callback raises nothing.
            if (ProductsReceivedEvent != null)
            {
                ProductsReceivedEvent(products);
            }
        }

        // プロダクトリスト取得失敗
        private void OnProductListReqeustFailed(string error)
        {
            Debug.LogError(error);
            // エラー表示
            ShowPurchaseErrorDialog(
                Localize.I.Get("PurchaseShopInitErrorTitle"),
                Localize.I.Get("PurchaseProductListErrorBody"),
                error
            );
        }

        // 購入処理開始
        private void OnPurchaseProductStarted()
        {
        }

        // 購入処理成功時
        private void OnPurchaseProductSucceeded(IapTransactionBase transaction)
        {
            // Looks up the purchased product by productId in the connector's current product list;
            // its quantity and additionalQuantity are used below.
            var product = bindStore.Products.Find(a => a.productId == transaction.productId);

            // 結果ダイアログを開く
            var argument = new PurchaseStarResultDialog.Argument()
            {
                addedStars = product.quantity + product.additionalQuantity,
                currentStars = Player.User.Get.user.Star
            };

            // The dialog shows the quantity plus the bonus, for example 100 + 20 = 120 stars,
            // beside the user's star count as read at this moment. PurchaseSuccessEvent is raised
            // only once the dialog's observable emits.
            PurchaseStarResultDialog.OpenAsObservable(argument).Subscribe(_ =>
            {
                // 完了イベントを投げる
                if (PurchaseSuccessEvent != null)
                {
                    PurchaseSuccessEvent(product);
                }
            });
        }

        // 購入処理失敗時
        private void OnPurchaseProductFailed(string error)
        {
            // Unlike a cancellation, a failure is also written to the error log.
            Debug.LogError(error);
            // エラー表示
            ShowPurchaseErrorDialog(
                Localize.I.Get("PurchaseProductFailedTitle"),
                Localize.I.Get("PurchaseCancelledBody"),
                error
            );
        }

        // 購入処理でユーザーがキャンセルした場合
        private void OnPurchaseProductCancelled(string error)
        {
            // エラー表示
            ShowPurchaseErrorDialog(
                Localize.I.Get("PurchaseCancelledTitle"),
                Localize.I.Get("PurchaseCancelledBody"),
                error
            );
        }

        // エラー表示
        private void ShowPurchaseErrorDialog(string title, string description, string error)
        {
            // Listeners hear about the error before the OK dialog is shown.
            if (ReceiveErrorEvent != null)
            {
                ReceiveErrorEvent(error);
            }
            DialogUtil.showOkDialog(title, description);
        }
    }
}
