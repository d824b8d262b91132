/*
 * Master row of a ranking ticket item, keyed by id, with a capacity.
 */
using System;

namespace Minerel.Model.Master
{
	[Serializable]
	public class ItemRankingTicket : IMasterRecordKey
	{
		public int id;
		public string title;
		public string description;
		public int capacity;

		public int RecordKey { get { return this.id; } }
	}
}
