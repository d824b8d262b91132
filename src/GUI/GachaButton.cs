/*
 * Shows exactly one of two child buttons for a gacha variation: the star button when the variation
 * is paid in stars, the ticket button otherwise. It then passes the gacha and variation to
 * whichever button is visible.
 */
using System;
using Minerel.Manager;
using Minerel.Model;
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.GUI
{
	public class GachaButton : MonoBehaviour
	{
		[SerializeField] private StarGachaButton starGachaButton;
		[SerializeField] private TicketGachaButton ticketGachaButton;
		public Action<Gacha, GachaVariation> onClick;

		#region method

		public void SetGacha(Gacha gacha, GachaVariation gachaVariation)
		{
			// Any resource type other than Star, including GachaTicket, takes the ticket branch.
			if(gachaVariation.resourceType == GachaVariation.ResourceType.Star)
			{
				starGachaButton.gameObject.SetActive(true);
				ticketGachaButton.gameObject.SetActive(false);
				starGachaButton.SetGacha(gacha, gachaVariation);
			}
			else
			{
				starGachaButton.gameObject.SetActive(false);
				ticketGachaButton.gameObject.SetActive(true);
				ticketGachaButton.SetGacha(gacha, gachaVariation);
			}
		}

		#endregion method
	}
}
