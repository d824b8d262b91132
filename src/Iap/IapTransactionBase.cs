/*
 * Transaction fields used by the store connector, all virtual so a platform subclass can read them
 * from its own purchase object.
 */
namespace Minerel.Iap
{
    public abstract class IapTransactionBase
    {
        public virtual string productId { get; set; }

        public virtual string transactionId { get; set; }

        public virtual string receipt { get; set; }

        public virtual string signature { get; set; }

        public virtual string currency { get; set; }

        public virtual string price { get; set; }

        public virtual int quantity { get; set; }
    }
}
