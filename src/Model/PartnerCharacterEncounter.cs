/*
 * Describes one partner-character encounter and reads its per-level values from the
 * SuccessPartnerCharacterLevel rows filed under this encounter's id. Every per-level accessor goes
 * through GetLevel, which searches those rows for the requested level number.
 */
using System.Collections.Generic;
using Minerel.Model.Master;
using System.Linq;
using Minerel.Manager;

namespace Minerel.Model
{
	public class PartnerCharacterEncounter
	{
		/// <summary>
		/// This is the key for the level rows. It is separate from characterProfileId, which only
		/// feeds Name.
		/// </summary>
		public int id;
		public int monthId;
		public int startTurn;
		public int duration;
		public int characterProfileId;
		public int planningCardGroup;

		public string Name
		{
			get
			{
				return Manager.Master.CharacterProfile.Get(characterProfileId).FullName;
			}
		}

		public string GetTitle(int level)
		{
			return GetLevel(level).title;
		}

		public string GetDescription(int level)
		{
			return GetLevel(level).description;
		}

		public int PointPower(int level)
		{
			return GetLevel(level).targetPointPower;
		}

		public int PointTechnique(int level)
		{
			return GetLevel(level).targetPointTechnique;
		}

		public int PointSpeed(int level)
		{
			return GetLevel(level).targetPointSpeed;
		}

		public int WinEpisodeId(int level)
		{
			return GetLevel(level).winEpisodeId;
		}

		public int RequireIntimacy(int level)
		{
			return GetLevel(level).requireIntimacy;
		}

		public int SpecialTurnCount(int level)
		{
			return GetLevel(level).specialTurnCount;
		}

		public int ImageId(int level)
		{
			return GetLevel(level).imageId;
		}

		public List<int> GetAllLevelImageId()
		{
			// Skips levels whose imageId is 0, so the list can be shorter than MaxLevel.
			return Manager.Master.SuccessPartnerCharacterLevel.GetByCharacterId(id).Where(a => a.imageId != 0).Select(a => a.imageId).ToList();
		}

		public int MaxLevel
		{
			// Counts rows rather than reading a level number. It equals the top level only when
			// levels run contiguously from 1.
			get { return Minerel.Manager.Master.SuccessPartnerCharacterLevel.GetByCharacterId(id).Count; }
		}

		private SuccessPartnerCharacterLevel GetLevel(int level)
		{
			return Minerel.Manager.Master.SuccessPartnerCharacterLevel.GetByCharacterId(id).Find(a => a.level == level);
		}
	}
}
