/*
 * Singleton store for the home-screen banner list, set and cleared through the shared base
 * controller.
 */
using Minerel.Model;

namespace Minerel.Model
{
	public class PlayerMypageBannerController : PlayerModelController<PlayerMypageBanner>
	{
		private PlayerMypageBannerController() { }
		private static PlayerMypageBannerController _instance = new PlayerMypageBannerController();
		public static PlayerMypageBannerController GetInstance() { return _instance; }
	}
}
