/*
 * Fetches Google Play payment orders via GET /iap_rails/googleplay_payment_orders and stores the
 * parsed IapPaymentOrder in the player manager. PaymentOrdersIosTask fills the same slot.
 */
using Minerel.Iap;
using UnityEngine;

namespace Minerel.Network
{
    // Get Payment Order For Android 
    public class PaymentOrdersAndroidTask : ApiTask
    {
        public PaymentOrdersAndroidTask() : base() { }
        public override string Path { get { return "/iap_rails/googleplay_payment_orders"; } }
        public override RequestMethod Method { get { return RequestMethod.Get; } }

        public override bool Parse() { return base.Parse<IapPaymentOrder>(); }
        public override void UpdateModel() { Manager.Player.PaymentOrder.Set(GetDeserialized<IapPaymentOrder>()); }
    }
}
