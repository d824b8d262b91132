/*
 * Singleton store for the item inventory. IsNull is true when nothing is loaded or items is null;
 * in either case AddItem and GetByItemId would throw.
 */
using Minerel.Model;
using UnityEngine;

namespace Minerel.Model
{
	public class PlayerItemController : PlayerModelController<PlayerItem>
	{
		private PlayerItemController() { }
		private static PlayerItemController _instance = new PlayerItemController();
		public static PlayerItemController GetInstance() { return _instance; }

		public override bool IsNull()
		{
			var data = Get;
			if (data == null)
				return true;
			return data.items == null;
		}
	}
}
