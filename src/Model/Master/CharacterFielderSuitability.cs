/*
 * Master record of per-position fielding suitability values, keyed by id, that
 * CharacterFielderStatus.ToModel copies into a FielderSuitability.
 */
using System;
using Minerel.Model;

namespace Minerel.Model.Master
{
	[Serializable]
	public class CharacterFielderSuitability : IMasterRecordKey
	{
		public int id;
		public int catcher;
		public int first;
		public int second;
		public int shortstop;
		public int third;
		public int left;
		public int center;
		public int right;
		
		#region IMasterRecordKey
		public int RecordKey { get { return id; } }
		#endregion
	}
}
