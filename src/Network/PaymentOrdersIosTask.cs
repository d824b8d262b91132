/*
 * Fetches iTunes payment orders via GET /iap_rails/itunes_payment_orders and stores the parsed
 * IapPaymentOrder in the same player slot the Android task uses.
 */
using Minerel.Iap;
using UnityEngine;

namespace Minerel.Network
{
    // Get Payment Order For IOS
    public class PaymentOrdersIosTask : ApiTask
    {
        public PaymentOrdersIosTask() : base() { }
        public override string Path { get { return "/iap_rails/itunes_payment_orders"; } }
        public override RequestMethod Method { get { return RequestMethod.Get; } }

        public override bool Parse() { return base.Parse<IapPaymentOrder>(); }
        public override void UpdateModel() { Manager.Player.PaymentOrder.Set(GetDeserialized<IapPaymentOrder>()); }
    }
}
