/*
 * Formats purchase history rows: CurrencyTools turns an ISO currency code into a display symbol,
 * PurchaseInfo holds one purchase, and PurchaseHistoryItem writes its date, quantity and price
 * into labels.
 */
using Minerel.GUI;
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.Scene
{
	public static class CurrencyTools
	{
		private static System.Collections.Generic.IDictionary<string, string> map = new System.Collections.Generic.Dictionary<string, string>()
		{
			{"JPY","¥" },
			{"USD","$" }
		};
		public static string GetCurrencySymbol(string isoCurrencySymbol)
		{
			string symbol;

			var key = isoCurrencySymbol.ToUpper();

			// The lookup uses the upper-cased code; a code with no mapped symbol falls back to
			// that code, e.g. eur gives EUR.
			if (!map.TryGetValue(key, out symbol))
				return key;

			return symbol;
		}
	}

	public class PurchaseInfo
	{
		public long Date { get; set; }
		public string ItemName { get; set; }
		public int Quantity { get; set; }
		public int Price { get; set; }
		public string Currency { get; set; }

		public string CurrencySymbol => CurrencyTools.GetCurrencySymbol(this.Currency);
	}

	public class PurchaseHistoryItem : MonoBehaviour
	{
		[SerializeField]
		private Text date;
		[SerializeField]
		private Text quantity;
		[SerializeField]
		private Text price;

		public void Set(PurchaseInfo info)
		{
			// Date holds a Unix time, which TimeUtil turns into a date that is then formatted with
			// the localized pattern.
			var localDate = TimeUtil.FromUnixTime(info.Date);

			date.text = localDate.ToString(Localize.I.Get("PurchaseHistoryDateFormat"));
			quantity.text = $"{Localize.I.Get("NineStar")}×{info.Quantity}";
			// The symbol goes before the amount, e.g. USD and 3 give $3.
			price.text = $"{info.CurrencySymbol}{info.Price}";
		}
	}
}
