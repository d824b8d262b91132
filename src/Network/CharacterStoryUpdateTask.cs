/*
 * Sends a PATCH for the story whose id fills {0} in the path. It then stores the returned rewards
 * and replaces the player's user data with the user they carry.
 */
using Minerel.Model;
using UnityEngine;
using Minerel.Manager;

namespace Minerel.Network
{
	public class CharacterStoryUpdateTask : ApiTask
	{
		public CharacterStoryUpdateTask(params string[] args) : base(args)
		{
		}

		public override string Path
		{
			get {
				return "/character_stories/stories/{0}";
			}
		}
		public override ApiTask.RequestMethod Method
		{
			get {
				return RequestMethod.Patch;
			}
		}

		public	Minerel.Model.Section.Rewards	accepted
		{
			private set;
			get;
		}

		public override bool Parse()
		{
			return Parse <Minerel.Model.Section.Rewards>();
		}
		public override void UpdateModel()
		{
			accepted = GetDeserialized<Minerel.Model.Section.Rewards>();
			// The user from the response is wrapped in a fresh PlayerUser, because Player.User.Set
			// takes that wrapper type.
			PlayerUser user = new PlayerUser();
			user.user = accepted.user;
			Player.User.Set (user);
		}
	}
}
