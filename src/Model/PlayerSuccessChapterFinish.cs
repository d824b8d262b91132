namespace Minerel.Model
{
	public class PlayerSuccessChapterFinish : PlayerModel
	{
		public class Rewards
		{
			public Character[] characters { get; set; }
			public Treasure[] treasures;
			public User user { get; set; }
		}

		/// <summary>
		/// This nested Character holds only the reward fields and is a different type from
		/// Minerel.Model.Character.
		/// </summary>
		public class Character
		{
			public int id { get; set; }
			public int exp { get; set; }
			public int unlockedEpisodeCount { get; set; }
		}

		public class User
		{
			public int exp { get; set; }
		}

		public class Treasure
		{
			public string rewardCategory;
			public int rewardId;
			public int treasureRank;
			public int amount;
			public int receivedCount;
		}

		public int chapterId { get; set; }
		/// <summary>
		/// The full model character, qualified by namespace because the nested Character type hides
		/// it.
		/// </summary>
		public Minerel.Model.Character resultUserCharacter { get; set; }
		public Rewards rewards { get; set; }
	}
}
