/*
 * Singleton store for the latest gift-receive notification result. It is read via Get and replaced
 * through the base class's Set or Clear.
 */
using Minerel.Model;

namespace Minerel.Model
{
	public class PlayerGiftReceiveNotifyResponseController : PlayerModelController<PlayerGiftReceiveNotifyResponse>
	{
		private PlayerGiftReceiveNotifyResponseController() { }
		private static PlayerGiftReceiveNotifyResponseController _instance = new PlayerGiftReceiveNotifyResponseController();
		public static PlayerGiftReceiveNotifyResponseController GetInstance() { return _instance; }
	}
}
