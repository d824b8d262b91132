/*
 * Carries a gift-receive result: gifts received and not received, plus the returned user,
 * characters and items.
 */
using System.Collections.Generic;

namespace Minerel.Model
{
	public class PlayerGiftReceiveNotifyResponse : PlayerModel
	{
		public List<GiftResponse> receivedGifts { get; set; }
		public List<GiftResponse> unreceivedGifts { get; set; }
		public User user { get; set; }
		public List<Character> characters { get; set; }
		public List<Item> items { get; set; }
	}
}
