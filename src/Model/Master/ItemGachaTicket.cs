/*
 * Serializable master row for a gacha ticket item: title, description and capacity, keyed by id.
 */
using System;

namespace Minerel.Model.Master
{
	[Serializable]
	public class ItemGachaTicket : IMasterRecordKey
	{
		public int id;
		public string title;
		public string description;
		public int capacity;

		public int RecordKey { get { return this.id; } }
	}
}
