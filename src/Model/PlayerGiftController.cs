/*
 * Singleton holder for the player's gift list. The constructor is private, so GetInstance is the
 * only access.
 */
using Minerel.Model;

namespace Minerel.Model
{
	public class PlayerGiftController : PlayerModelController<PlayerGift>
	{
		private PlayerGiftController() { }
		private static PlayerGiftController _instance = new PlayerGiftController();
		public static PlayerGiftController GetInstance() { return _instance; }
	}
}
