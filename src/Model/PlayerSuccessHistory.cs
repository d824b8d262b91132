/*
 * Mirrors a nested history record: success, then story, then chapter. The chapter holds the finish
 * reason, the event choices with their reward ids, and the player's character list.
 */
using System.Collections.Generic;

namespace Minerel.Model
{
	public class PlayerSuccessHistory : PlayerModel
	{
		public class Success
		{
			public Story story { get; set; }
		}

		public class Story
		{
			public Chapter chapter { get; set; }
		}

		public class EventHistoryItem
		{
			public int episodeId { get; set; }
			public int optionNumber { get; set; }
			public List<int> rewardIds { get; set; }
		}

		public class Chapter
		{
			public int finishReason { get; set; }
			public List<EventHistoryItem> eventHistory { get; set; }
			public PlayerCharacter userCharacter { get; set; }
		}

		public Success success { get; set; }
	}
}
