/*
 * Stores the player's owned character list and offers lookups over it through the singleton
 * controller that tolerate missing data.
 */
using System.Collections.Generic;
using Minerel.Manager;

namespace Minerel.Model
{
	public class PlayerCharacter : PlayerModel
	{
		public List<Character> characters { get; set; }
	}

	public class PlayerCharacterController : PlayerModelController<PlayerCharacter>
	{
		private PlayerCharacterController() { }
		private static PlayerCharacterController _instance = new PlayerCharacterController();
		public static PlayerCharacterController GetInstance() { return _instance; }

		public List<Character> Characters
		{
			get
			{
				// An empty list stands in when nothing is loaded, so lookups return null or an
				// empty list instead of throwing.
				return IsNull()
					? new List<Character>()
					: Get.characters;
			}
		}

		public override bool IsNull()
		{
			return Get == null || Get.characters == null;
		}

		public Character GetCharacterById(ulong id)
		{
			return Characters.Find(a => a.id == id);
		}

		public List<Character> GetCharacterById(List<ulong> ids)
		{
			return Characters.FindAll(a => ids.Contains(a.id));
		}

		public bool CanGetCharacter(int capacity)
		{
			// True while the owned count is below capacity: 49 owned with capacity 50 gives true,
			// and 50 gives false.
			return capacity > Characters.Count;
		}
	}
}
