/*
 * GETs the character level-up campaigns and hands the deserialized PlayerLevelupCampaign to
 * Player.LevelupCampaign.
 */
using Minerel.Manager;
using Minerel.Model;

namespace Minerel.Network
{
	public class CharactersLevelupCampaignTask : ApiTask
	{
		public CharactersLevelupCampaignTask() : base()
		{
		}

		public override string Path
		{
			get {
				return "/character/levelup_campaigns";
			}
		}

		public override RequestMethod Method
		{
			get {
				return RequestMethod.Get;
			}
		}

		/// <summary>
		/// Turns CacheEnabled on by default for this task, where the base default is off.
		/// </summary>
		protected override bool CacheEnabledDefault
		{
			get
			{
				return true;
			}
		}

		public override bool Parse()
		{
			return Parse<PlayerLevelupCampaign>();
		}
		public override void UpdateModel()
		{
			Player.LevelupCampaign.Set(GetDeserialized<PlayerLevelupCampaign>());
		}
	}
}
