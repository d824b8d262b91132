/*
 * PUTs lists of character ids to mark and unmark as favorite, then mirrors those flags onto the
 * player's local characters.
 */
using System.Collections.Generic;
using System.Linq;
using Minerel.Manager;
using Minerel.Model;

namespace Minerel.Network
{
	public class CharactersFavoriteTask : ApiTask
	{
		public class RequestParameter
		{
			public List<ulong> Favorites = new List<ulong>();
			public List<ulong> UnFavorites = new List<ulong>();
		}

		public CharactersFavoriteTask() : base()
		{
			Param = new RequestParameter ();
		}

		public override string Path
		{
			get {
				return "/characters/favorite";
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
			// Duplicates are removed only in the arrays that are sent. The local update below
			// loops over the raw lists.
			AddRequestBody("favorites", Param.Favorites.Distinct().ToArray());
			AddRequestBody("unfavorites", Param.UnFavorites.Distinct().ToArray());
		}

		/// <summary>
		/// Parse is not overridden, so StartTask reaches this only on a 204 reply. An id in both
		/// lists ends up unfavorited locally because the UnFavorites loop runs second. Ids the
		/// player does not own are skipped.
		/// </summary>
		public override void UpdateModel()
		{
			foreach (var characterId in Param.Favorites)
			{
				var character = Player.Character.GetCharacterById(characterId);
				if (character != null)
				{
					character.favorite = true;
				}
			}
			foreach (var characterId in Param.UnFavorites)
			{
				var character = Player.Character.GetCharacterById(characterId);
				if (character != null)
				{
					character.favorite = false;
				}
			}
		}

		public RequestParameter Param
		{
			private set;
			get;
		}

	}
}
