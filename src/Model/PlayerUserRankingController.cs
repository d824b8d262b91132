/*
 * Exposes the one shared, privately constructed PlayerModelController for the player's
 * UserRanking, reached only through GetInstance.
 */
namespace Minerel.Model
{
	public class PlayerUserRankingController : PlayerModelController<UserRanking>
	{
		private PlayerUserRankingController() { }
		private static PlayerUserRankingController _instance = new PlayerUserRankingController();
		public static PlayerUserRankingController GetInstance() { return _instance; }
	}
}
