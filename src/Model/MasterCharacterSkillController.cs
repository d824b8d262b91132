/*
 * Serves the CharacterSkill master table and adds a lookup of skills by character id. The lookup
 * is built lazily from the loaded rows and dropped on Reset, so the next query rebuilds it from
 * whatever the base reloads.
 */
using System.Collections.Generic;
using System.Linq;
using Minerel.Model.Master;

namespace Minerel.Model
{
	public class MasterCharacterSkillController : SOTableController<Master.CharacterSkill, CharacterSkillContainer>
	{
		private MasterCharacterSkillController(){}

		static MasterCharacterSkillController instance = new MasterCharacterSkillController();
		protected override string ResourcePath { get { return "Master/CharacterSkill"; } }
		public static MasterCharacterSkillController GetInstance() { return instance; }

		/// <summary>
		/// Null until the first lookup, and null again after each Reset.
		/// </summary>
		Dictionary<int, Master.CharacterSkill[]> characterIdToSkills;
		public IEnumerable<Master.CharacterSkill> GetByCharacterId(int characterId)
		{
			if (characterIdToSkills == null)
			{
				// For example, rows with characterId 3, 3, 5 become {3: [first, second], 5:
				// [third]}, with each group keeping its row order.
				characterIdToSkills = ObjectList
					.GroupBy(cs => cs.characterId)
					.ToDictionary(g => g.Key, g => g.ToArray());
			}

			Master.CharacterSkill[] skills;
			if (characterIdToSkills.TryGetValue(characterId, out skills))
			{
				return skills;
			}

			// An id with no rows, such as 4 in that example, yields an empty sequence rather than
			// null.
			return Enumerable.Empty<CharacterSkill>();
		}

		public override void Reset()
		{
			// Cleared before the base resets, so a stale grouping never outlives the rows it was
			// built from.
			characterIdToSkills = null;
			base.Reset();
		}
	}
}
