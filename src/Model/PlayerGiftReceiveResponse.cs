/*
 * Holds gift entries shaped like Gift, with an added category field and an untyped receivedAt that
 * can hold any deserialised value.
 */
using System.Collections.Generic;

namespace Minerel.Model
{
	public class PlayerGiftReceiveResponse : PlayerModel
	{
		public List<GiftResponse> gifts { get; set; }
	}

	public class GiftResponse
	{
		public ulong id { get; set; }
		public string giftableType { get; set; }
		public int giftableId { get; set; }
		public int quantity { get; set; }
		public string category { get; set; }
		public string description { get; set; }
		public object receivedAt { get; set; }
		public string createdAt { get; set; }
	}
}
