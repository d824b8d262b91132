/*
 * Fills the ticket tab's name and count labels for one gacha variation, using the ticket master
 * for the name and the player's items for the count.
 */
using Minerel.Manager;
using Minerel.Model;
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.GUI
{
	public class GachaCommonTicket : MonoBehaviour
	{
		[SerializeField] private Text ticketName;
		[SerializeField] private Text ticketNum;

		/// <summary>
		/// チケットタブのガチャチケット情報を表示するメソッド
		/// </summary>
		/// <param name="variation"></param>
		public void SetTicketDetail(GachaVariation variation)
		{
			if(variation == null) return;
			// A variation paid with anything but a gacha ticket blanks both labels, so values from
			// an earlier variation do not stay on screen.
			if(variation.resourceType != GachaVariation.ResourceType.GachaTicket)
			{
				ticketName.text = string.Empty;
				ticketNum.text = string.Empty;
				return;
			}

			//ガチャチケット名表示
			Model.Master.ItemGachaTicket ticketMaster = Manager.Master.ItemGachaTicket.Get(variation.resourceId.Value);
			ticketName.text = ticketMaster.title;

			// プレイヤーのチケット量表示
			Item item = Manager.Player.Item.Get.GetByItemId(ItemType.GachaTicket, variation.resourceId.Value);
			// A player with no item record for this ticket is shown "0" followed by the localized
			// ticket unit.
			if(item == null)
			{
				ticketNum.text = "0" + Localize.I.Get("TicketUnit");
				return;
			}

			ticketNum.text = item.amount.ToString() + Localize.I.Get("TicketUnit");
		}
	}
}
