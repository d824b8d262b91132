/*
 * Serializable master row for a help category: a title and an order, keyed by id.
 */
using System;

namespace Minerel.Model.Master
{
	[Serializable]
	public class HelpCategory : IMasterRecordKey
	{
		public int id;
		public string title;
		public int order;

		public int RecordKey { get { return this.id; } }
	}
}
