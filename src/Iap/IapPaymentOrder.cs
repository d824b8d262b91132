/*
 * Maps the JSON field googleplayPaymentOrders onto a list of payment orders, each holding product
 * id, purchase time, currency, price and quantity.
 */
using System.Collections.Generic;
using UnityEngine;
using Minerel.Model;
using Pathfinding.Serialization.JsonFx;

namespace Minerel.Iap
{
    public class IapPaymentOrder : PlayerModel
    {
        [JsonName("googleplayPaymentOrders")]
        public List<PaymentOrder> paymentOrders;
    }

    public class PaymentOrder
    {
        public string productId { get; set; }

        public int purchasedAt { get; set; }

        public string currency { get; set; }

        public double price { get; set; }

        public int quantity { get; set; }
    }
}
