using Minerel.Manager;
using Minerel.Model;
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.GUI
{
	/// <summary>
	/// ガチャメニューのの共通部分の処理
	/// </summary>
	public abstract class GachaMenuAbstract : MonoBehaviour,IGachaMenu
	{
		[SerializeField] private Text endDate;
		[SerializeField] private Text description;
		[SerializeField] private Button detailButton;

		protected Gacha model;

		/// <summary>
		/// Subclasses overriding Awake must call base to keep the detail button hidden.
		/// </summary>
		public virtual void Awake()
		{
			// 詳細ボタンの非表示
			detailButton.gameObject.SetActive(false);
		}

		/// <summary>
		/// ガチャの情報を受け取ってセットする
		/// </summary>
		/// <param name="gacha"></param>
		public virtual void SetGacha(Model.Gacha gacha)
		{
			model = gacha;

			// End date is shown as month/day hour:minute, e.g. "03/15 18:00", inside the localized
			// format.
			endDate.text = string.Format(Localize.I.Get("GachaEndDateFormat"), gacha.GetEndDate().ToString("MM/dd HH:mm"));
			description.text = gacha.description;
		}

		// フリースター
		public static string GetFreeStarNumText(User user)
		{
			// Red marks a free star count of zero or less, black any positive count.
			var setting = TextSetting.I.GetFontColorSetting((user.freeStar > 0) ? TextSetting.FontColor.Black : TextSetting.FontColor.Red);
			var hexColor = CommonUtil.ConvertToColorCode(setting.color);

			return string.Format("<color={0}>{1}</color>", hexColor, user.FreeStarText);
		}

		// 有償スター
		public static string GetPurchasedStarNumText(User user)
		{
			var setting = TextSetting.I.GetFontColorSetting((user.purchasedStar > 0) ? TextSetting.FontColor.Black : TextSetting.FontColor.Red);
			var hexColor = CommonUtil.ConvertToColorCode(setting.color);

			return string.Format("<color={0}>{1}</color>", hexColor, user.PurchasedStarText);
		}

		// チケット
		public static string GetTicketNumText(int num)
		{
			// Ticket counts use yellow when positive and red at zero, e.g. 3 becomes "3" plus the
			// ticket unit in yellow.
			var setting = TextSetting.I.GetFontColorSetting((num > 0) ? TextSetting.FontColor.Yellow : TextSetting.FontColor.Red);
			var hexColor = CommonUtil.ConvertToColorCode(setting.color);

			return string.Format("<color={0}>{1}{2}</color>", hexColor, num.ToString(), Localize.I.Get("TicketUnit"));
		}

		/// <summary>
		/// チケット残り枚数を表示するメソッド
		/// </summary>
		/// <param name="gacha"></param>
		/// <param name="variation"></param>
		public static void SetTicketNum(Gacha gacha, GachaVariation variation, Text numText)
		{
			// Without a resource id the parent of the text is hidden, so the whole count group
			// disappears.
			if(variation != null && variation.resourceId.HasValue)
			{
				Item item = Manager.Player.Item.Get.GetByItemId(ItemType.ItemGachaTicket, variation.resourceId.Value);
				numText.text = GetTicketNumText((item != null) ? item.amount : 0);
			}
			else
			{
				numText.transform.parent.gameObject.SetActive(false);
			}
		}
	}
}
