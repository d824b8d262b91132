/*
 * Serializable master row that ties an event match to a win condition, with a required clear
 * streak and three texts, keyed by id.
 */
using System;

namespace Minerel.Model.Master
{
	[Serializable]
	public class EventMatchWinCondition : IMasterRecordKey
	{
		public int id;
		public int eventMatchId;
		public int matchWinConditionId;
		public int requireConditionClearStreak;
		public string winConditionHint;
		public string userHint;
		public string eventMatchMessage;

		public int RecordKey { get { return this.id; } }
	}
}
