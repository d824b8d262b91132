/*
 * Holds story progress with per-match win records. The raw int status is exposed as
 * StoryProgressStatus by a plain cast.
 */
using Minerel.Model.Enum;
namespace Minerel.Model
{
	public class PlayerSuccessProgress : PlayerModel
	{
		public class MatchRecord
		{
			public int successMatchId;
			public bool isWon;
		}

		public int storyId;
		public int status;
		public MatchRecord[] matchRecords;
		public StoryProgressStatus ProgressStatus
		{
			get
			{
				return (StoryProgressStatus)status;
			}
		}
	}
}
