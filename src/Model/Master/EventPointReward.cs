/*
 * Serializable master row that pairs an event's required total yell with a giftable type, id and
 * quantity, keyed by id.
 */
using System;

namespace Minerel.Model.Master
{
	[Serializable]
	public class EventPointReward : IMasterRecordKey
	{
		public int id;
		public string title;
		public int eventId;
		public int requireTotalYell;
		public int giftableId;
		public string giftableType;
		public int quantity;

		public int RecordKey { get { return this.id; } }
	}
}
