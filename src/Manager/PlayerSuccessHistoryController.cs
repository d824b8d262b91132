/*
 * Holds the single shared store for the player's success-history data, reached only through
 * GetInstance because the constructor is private.
 */
using Minerel.Model;
namespace Minerel.Manager
{
	public class PlayerSuccessHistoryController : PlayerModelController<PlayerSuccessHistory>
	{
		private PlayerSuccessHistoryController() { }
		private static PlayerSuccessHistoryController _instance = new PlayerSuccessHistoryController();
		public static PlayerSuccessHistoryController GetInstance() { return _instance; }
	}
}
