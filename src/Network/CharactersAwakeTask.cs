/*
 * PUTs an awakening for a character, sending the ids of the characters consumed as material. The
 * first constructor argument, the character id, fills {0}, and the second fills {1}. On success,
 * the consumed characters and the old copy of the target are removed from the player's list and
 * the returned character is added. Any returned user data and items are also applied.
 */
using System;
using System.Collections.Generic;
using Minerel.Manager;
using Minerel.Model;

namespace Minerel.Network
{
	public class CharactersAwakeTask : ApiTask
	{
		public class RequestParameter
		{
			public List<ulong> characterStuffs;
		}
		private class ApiResponse
		{
			public Character character;
			public User user;
			public List<Item> items;
		}

		public CharactersAwakeTask(params string[] args) : base(args) {
			Param = new RequestParameter ();
		}

		public override string Path
		{
			get {
				return "/characters/{0}/awakenings/{1}";
			}
		}

		public override RequestMethod Method
		{
			get {
				return RequestMethod.Put;
			}
		}

		protected override void PrepareRequest()
		{
			// characterStuffs must be set before StartTask, because UpdateModel copies it into a
			// new list, which throws when it is null.
			AddRequestBody("character_stuffs", Param.characterStuffs);
		}

		public RequestParameter Param
		{
			private set;
			get;
		}
		public Character Character
		{
			private set;
			get;
		}
		public override bool Parse()
		{
			return Parse<ApiResponse>();
		}
		public override void UpdateModel()
		{
			ApiResponse response = GetDeserialized<ApiResponse>();
			Character = response.character;
			List<UInt64> removeList = new List<UInt64>(Param.characterStuffs);
			// The target's own old entry is removed along with the materials, so the added
			// response character replaces it instead of duplicating it.
			removeList.Add(UInt64.Parse(this.pathArguments[0]));
			foreach (var stuff in removeList)
			{
				var character = Player.Character.GetCharacterById(stuff);
				if (character != null)
				{
					Player.Character.Get.characters.Remove(character);
				}
			}
			Player.Character.Get.characters.Add(Character);
			if (response.user != null)
			{
				PlayerUser user = new PlayerUser();
				user.user = response.user;
				Player.User.Set(user);
			}
			if (response.items != null)
			{
				foreach (var item in response.items)
				{
					ShopProductsPurchaseTask.AddItem(item);
				}
			}
		}
	}
}
