/*
 * GETs the list of character story profiles and keeps it, so that GetResult can hand out its
 * profiles list after the task succeeds.
 */
using System.Collections.Generic;
using Minerel.Model;
using UnityEngine;
using Minerel.Manager;

namespace Minerel.Network
{
	public class CharacterStoryProfilesTask : ApiTask, ICharacterStoryProfile
	{
		private CharacterStoryProfileList results;
		public CharacterStoryProfilesTask() : base()
		{
		}

		/// <summary>
		/// Dereferences results, so it must only be called after a successful run has set it
		/// through UpdateModel.
		/// </summary>
		public List<CharacterStoryProfile> GetResult()
		{
			return results.profiles;
		}

		public override string Path
		{
			get {
				return "/character_stories/profiles";
			}
		}

		public override bool Parse()
		{
			return Parse<CharacterStoryProfileList>();
		}
		public override ApiTask.RequestMethod Method
		{
			get {
				return RequestMethod.Get;
			}
		}
		public override void UpdateModel()
		{
			results = GetDeserialized<CharacterStoryProfileList>();
		}

	}
}
