/*
 * Serializable master row that places a section in a chapter, with its episode, a giftable, and an
 * unlock condition type plus two values.
 */
using System;

namespace Minerel.Model.Master
{
	[Serializable]
	public class EventStorySection : IMasterRecordKey
	{
		public int id;
		public int chapterId;
		public int episodeId;
		public string title;
		public int sectionNumber;
		public int giftableId;
		public string giftableType;
		public int quantity;
		public int unlockConditionType;
		public int unlockConditionValue1;
		public int unlockConditionValue2;

		public int RecordKey { get { return this.id; } }
	}
}
