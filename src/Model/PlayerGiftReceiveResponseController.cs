/*
 * Singleton store for the gift-receive response. Loading, clearing and change observation all come
 * from PlayerModelController.
 */
using Minerel.Model;

namespace Minerel.Model
{
	public class PlayerGiftReceiveResponseController : PlayerModelController<PlayerGiftReceiveResponse>
	{
		private PlayerGiftReceiveResponseController() { }
		private static PlayerGiftReceiveResponseController _instance = new PlayerGiftReceiveResponseController();
		public static PlayerGiftReceiveResponseController GetInstance() { return _instance; }
	}
}
