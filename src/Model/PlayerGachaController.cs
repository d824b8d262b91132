/*
 * Singleton store for gacha data. IsNull is true both when nothing is loaded and when the loaded
 * object has a null gachas list.
 */
using Minerel.Model;

namespace Minerel.Model
{
	public class PlayerGachaController : PlayerModelController<PlayerGacha>
	{
		private PlayerGachaController() { }
		private static PlayerGachaController _instance = new PlayerGachaController();
		public static PlayerGachaController GetInstance() { return _instance; }

		public override bool IsNull()
		{
			var data = Get;
			if (data == null)
				return true;
			return data.gachas == null;
		}
	}
}
