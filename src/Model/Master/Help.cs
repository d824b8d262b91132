/*
 * Serializable master row for a help entry, with a title, content, category id and order.
 */
using System;

namespace Minerel.Model.Master
{
	[Serializable]
	public class Help : IMasterRecordKey
	{
		public int id;
		public int categoryId;
		public int order;
		public string title;
		public string content;

		public int RecordKey { get { return this.id; } }
	}
}
