/*
 * GETs the character list for one story profile, whose id fills {0} in the path from the first
 * constructor argument. The result is kept for GetResult.
 */
using Minerel.Model;

namespace Minerel.Network
{
	public class CharacterStoryCharactersTask : ApiTask
	{
		public CharacterStoryCharactersTask(params string[] args) : base(args)
		{
		}

		private CharacterStoryList result;
		/// <summary>
		/// Returns null until UpdateModel has run after a successful parse.
		/// </summary>
		public Minerel.Model.CharacterStoryList GetResult()
		{
			return result;
		}

		public override string Path
		{
			get {
				return "/character_stories/profiles/{0}/characters";
			}
		}

		public override bool Parse()
		{
			return Parse<CharacterStoryList>();
		}
		public override ApiTask.RequestMethod Method
		{
			get {
				return RequestMethod.Get;
			}
		}
		public override void UpdateModel()
		{
			result = GetDeserialized<CharacterStoryList>();
		}
	}
}
