/*
 * Lists the player's gifts. Each gift's creation time arrives as a Unix-time string, and its
 * expiry is derived by adding 90 days to it.
 */
using System;
using System.Collections.Generic;

namespace Minerel.Model
{
	public class PlayerGift : PlayerModel
	{
		public List<Gift> gifts { get; set; }
	}

	public class Gift
	{
		public ulong id { get; set; }
		public string giftableType { get; set; }
		public int giftableId { get; set; }
		public int quantity { get; set; }
		public string description { get; set; }
		public string receivedAt { get; set; }
		public string createdAt { get; set; }

		public DateTime CreatedAt
		{
			// long.Parse throws if createdAt is null or not numeric.
			get { return TimeUtil.FromUnixTime(long.Parse(createdAt)); }
		}

		/// <summary>
		/// プレゼントボックスのプレゼントの上限期間(日)
		/// </summary>
		public static readonly int GiftMaxLimitDate = 90;

		public DateTime ExpireAt
		{
			get { return CreatedAt.AddDays(GiftMaxLimitDate); }
		}
	}
}
