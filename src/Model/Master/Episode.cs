/*
 * Serializable master row for one episode. Its string category field is turned into an enum on
 * every read of EpisodeCategory, through StringToCategory.
 */
using System;

namespace Minerel.Model.Master
{
	[Serializable]
	public class Episode : IMasterRecordKey
	{
		public int id;
		public string episodeCategory;
		public string title;
		public string description;
		public string scriptName;
		public string startLabel;

		public int RecordKey { get { return this.id; } }
    
		/// <summary>
		/// This value is not cached: each read parses episodeCategory again, so a change to the
		/// field shows up at once.
		/// </summary>
		public EpisodeCategoryEnum EpisodeCategory { get { return StringToCategory(this.episodeCategory); } }

		public enum EpisodeCategoryEnum
		{
			Unknown,
			Tutorial,
			MainStory,
			EventStory,
			Card,
			Awake,
			SuccessStory,
			SuccessRandom,
			SpecialPractice,
		}

		/// <summary>
		/// The match is exact and case-sensitive against the enum member names. Null, or any other
		/// text such as "mainstory", falls through to Unknown.
		/// </summary>
		public static EpisodeCategoryEnum StringToCategory(string value)
		{
			switch (value)
			{
				case "Tutorial":
					return EpisodeCategoryEnum.Tutorial;
				case "MainStory":
					return EpisodeCategoryEnum.MainStory;
				case "EventStory":
					return EpisodeCategoryEnum.EventStory;
				case "Card":
					return EpisodeCategoryEnum.Card;
				case "Awake":
					return EpisodeCategoryEnum.Awake;
				case "SuccessStory":
					return EpisodeCategoryEnum.SuccessStory;
				case "SuccessRandom":
					return EpisodeCategoryEnum.SuccessRandom;
				case "SpecialPractice":
					return EpisodeCategoryEnum.SpecialPractice;
			}
			return EpisodeCategoryEnum.Unknown;
		}
   	}
}
