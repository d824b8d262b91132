/*
 * Serializable master row that pairs a growth type and a level with an exp value.
 */
using System;

namespace Minerel.Model.Master
{
	[Serializable]
	public class GrowthType: IMasterRecordKey
	{
		public int id;
		public int growthType;
		public int level;
		public int exp;

		public int RecordKey { get { return this.id; } }
	}
}
