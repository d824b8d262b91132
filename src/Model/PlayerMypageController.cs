/*
 * Singleton store for the player's home-screen data, reached only through GetInstance.
 */
using Minerel.Model;
namespace Minerel.Model
{
	public class PlayerMypageController : PlayerModelController<PlayerMypage>
	{
		private PlayerMypageController() { }
		private static PlayerMypageController _instance = new PlayerMypageController();
		public static PlayerMypageController GetInstance() { return _instance; }
	}
}
