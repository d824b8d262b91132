/*
 * Wraps a Google Play purchase as an IapTransactionBase. Product id, order id, receipt JSON and
 * signature are read live from the purchase, while currency, price and quantity are copied from
 * the matching IapProduct.
 */
using Prime31;

namespace Minerel.Iap.Android
{
    public class IapTransactionAndroid : IapTransactionBase
    {
        public IapTransactionAndroid(GooglePurchase transaction, IapProduct product = null)
        {
            this.platformTransaction = transaction;
            // Without a product, currency and price stay null and quantity stays 0, so the
            // verification payload carries no price data.
            if (product != null) {
                currency = product.currency;
                price = product.NumberPrice;
                quantity = 1;
            }
        }

        public GooglePurchase platformTransaction { get; private set; }

        public override string productId {
            get {
                return platformTransaction.productId;
            }
        }

        public override string transactionId {
            get {
                return platformTransaction.orderId;
            }
        }

        public override string receipt {
            get {
                return platformTransaction.originalJson;
            }
        }

        public override string signature {
            get {
                return platformTransaction.signature;
            }
        }

        public override string currency { get; set; }

        public override string price { get; set; }

        public override int quantity { get; set; }
    }
}
