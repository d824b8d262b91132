/*
 * Serializable master row for an event story chapter, with a priority and an event id.
 */
using System;

namespace Minerel.Model.Master
{
	[Serializable]
	public class EventStoryChapter : IMasterRecordKey
	{
		public int id;
		public string title;
		public int priority;
		public int eventId;
		
		public int RecordKey { get { return this.id; } }
	}
}
