/*
 * Singleton store for the level-up campaign state. A loaded object whose campaign is null reads as
 * not running.
 */
using Minerel.Model;

namespace Minerel.Model
{
	public class PlayerLevelupCampaignController : PlayerModelController<PlayerLevelupCampaign>
	{
		private PlayerLevelupCampaignController() { }
		private static PlayerLevelupCampaignController _instance = new PlayerLevelupCampaignController();
		public static PlayerLevelupCampaignController GetInstance() { return _instance; }
	}
}
