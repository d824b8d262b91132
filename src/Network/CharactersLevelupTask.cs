/*
 * PUTs a level-up for one character, using other characters as material, with optional excess
 * values. The returned character replaces the old entry in the player's list, and the level-up
 * quality is kept for the caller. Each material character is then removed from the player's list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Minerel.Manager;
using Minerel.Model;

namespace Minerel.Network
{
	public class CharactersLevelupTask : ApiTask
	{
		public class RequestParameter
		{
			public ulong characterId;
			public List<ulong> stuffs = new List<UInt64>();
			public Dictionary<string, int> excesses = null;
		}
		private class ApiResponse
		{
			public Character character;
			public LevelupQuality levelupQuality;
		}

		public CharactersLevelupTask() : base()
		{
			Param = new RequestParameter ();
		}

		public override string Path
		{
			get {
				// Built from Param.characterId when the URL is made, not from pathArguments, so
				// characterId must be set before StartTask.
				return string.Format("/characters/{0}/levelup", Param.characterId);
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
			AddRequestBody("stuffs", Param.stuffs.Distinct().ToArray());

			if (Param.excesses != null)
			{
				AddRequestBody("excesses", Param.excesses);
			}
		}

		public RequestParameter Param
		{
			private set;
			get;
		}

		public LevelupQuality ResponseLevelupQuality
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
			var character = GetDeserialized<ApiResponse>().character;
			// First throws if the returned id is not in the player's list. The updated character
			// is appended at the end, not put back in its old position.
			var removeCharacter = Player.Character.Get.characters.First(p => p.id == character.id);
			Player.Character.Get.characters.Remove(removeCharacter);
			Player.Character.Get.characters.Add(character);

			ResponseLevelupQuality = GetDeserialized<ApiResponse>().levelupQuality;

			//使用した素材キャラは所有キャラクターから削除する
			foreach (var id in Param.stuffs.Distinct())
			{
				var useItem = Player.Character.Get.characters.Find(p => p.id == id);
				if (useItem != null)
				{
					Player.Character.Get.characters.Remove(useItem);
				}
			}
		}
	}
}
