using System;
using System.Collections.Generic;

namespace Minerel.Iap
{
    /// <summary>
    /// A platform store as ShopManager drives it: set up, list products, purchase, and restore
    /// purchases that were paid for but not yet granted.
    /// </summary>
    public interface IStoreConnector
    {
        event Action InitStoreSucceededEvent;
        event Action<string> InitStoreFailedEvent;
        event Action ProductListRequestStartedEvent;
        event Action<List<IapProduct>> ProductListRequestSucceededEvent;
        event Action<string> ProductListRequestFailedEvent;
        event Action PurchaseProductStartedEvent;
        event Action<IapTransactionBase> PurchaseProductSucceededEvent;
        event Action<string> PurchaseProductFailedEvent;
        event Action<string> PurchaseProductCancelledEvent;
        event Action<List<IapProduct>> FetchProductsSucceededEvent;

        List<IapProduct> Products { get; set; }

        void OnEnable();
        void OnDisable();
        void InitStore(string publicKey);
        void FetchProducts();
        void RequestProducts(List<string> productIds);
        void PurchaseProduct(string productId);
        bool HasUnConsumedTransactions();
        void RestoreUnConsumedTransactions();
    }
}
