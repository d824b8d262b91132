/*
 * Holds the home-screen state: the chosen character id, announcement ids and icon badges.
 * Character lookups go to the Character master table. A missing chosen character logs an error and
 * falls back to the table's first entry, and CharacterProfileId uses 1 only if that fallback is
 * also null.
 */
using System.Linq;
using Minerel.Model;

namespace Minerel.Model
{
	public class PlayerMypage : PlayerModel
	{
		public Mypage mypage { get; set; }
	}

	public class Mypage
	{
		public int playerMypageCharacterId { get; set; }
		public int[] announcements { get; set; }
		public MypageIcon icon { get; set; }

		public int CharacterProfileId
		{
			get
			{
				var character = PlayerMypageCharacter();
				return character == null ? 1 : character.characterProfileId;
			}
		}

		public Model.Master.Character PlayerMypageCharacter()
		{
			return FindOrDefault(playerMypageCharacterId);
		}

		public System.Collections.Generic.List<Model.Master.Character> GetMypageCharacters(System.Collections.Generic.List<int> ids)
		{
			var list = new System.Collections.Generic.List<Model.Master.Character>();
			// Ids without a master row are skipped, so the result can be shorter than ids and
			// keeps their order.
			foreach (var id in ids)
			{
				var item = Manager.Master.Character.Get(id);
				if (item == null)
				{
					continue;
				}
				list.Add(item);
			}
			return list;
		}

		private static Model.Master.Character FindOrDefault(int characterId)
		{
			var item = Manager.Master.Character.Get(characterId);
			if (item != null)
			{
				return item;
			}
			UnityEngine.Debug.LogError("Master Character not found by id: " + characterId);
			return Manager.Master.Character.First();
		}

		public static void UpdateGiftCount(int count)
		{
			// IsNull only covers the store itself. The mypage and icon objects must already be set
			// for this write to succeed.
			if (Manager.Player.Mypage.IsNull())
			{
				return;
			}
			Manager.Player.Mypage.Get.mypage.icon.unreceivedGiftCount = count;
		}
	}

	public class MypageIcon
	{
		public bool displayShopSaleIcon { get; set; }
		public bool displayGachaNewIcon { get; set; }
		public int unreceivedGiftCount { get; set; }
		public int unreadMainStories { get; set; }
		public int unreadEventStories { get; set; }
		public int unreadCharacterStories { get; set; }
		public MypageRanking ranking { get; set; }
	}
}
