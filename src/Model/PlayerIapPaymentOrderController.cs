/*
 * Singleton store for payment-order data. Its IsNull also reports true when the loaded object has
 * no paymentOrders list.
 */
using Minerel.Iap;

namespace Minerel.Model
{
	public class PlayerIapPaymentOrderController : PlayerModelController<IapPaymentOrder>
	{
		private PlayerIapPaymentOrderController() { }
		private static PlayerIapPaymentOrderController _instance = new PlayerIapPaymentOrderController();
		public static PlayerIapPaymentOrderController GetInstance() { return _instance; }

		public override bool IsNull()
		{
			var data = Get;
			if (data == null)
				return true;
			return data.paymentOrders == null;
		}
	}
}
