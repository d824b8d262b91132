/*
 * Singleton controller for the Master/SuccessCharacterCard table. Its lookups split a character's
 * rows by deployCategory.
 */
using System.Collections.Generic;
using Minerel.Model.Master;

namespace Minerel.Model
{
	public class MasterSuccessCharacterCardController : SOTableController<SuccessCharacterCard, SuccessCharacterCardContainer>
	{
		MasterSuccessCharacterCardController()
		{
		}
		
		private static readonly MasterSuccessCharacterCardController instance = new MasterSuccessCharacterCardController();
		
		protected override string ResourcePath
		{
			get
			{
				return "Master/SuccessCharacterCard";
			}
		}
		
		public static MasterSuccessCharacterCardController GetInstance()
		{
			return instance;
		}
		
		/// <summary>
		/// Returns the first row in table order with deployCategory 0 for this character, or the
		/// default value when none matches. ObjectList must already be set.
		/// </summary>
		public SuccessCharacterCard GetDeckCardByCharacterId(int characterId)
		{
			return ObjectList.Find(a => a.deployCategory == 0 && a.characterId == characterId);
		}
		
		/// <summary>
		/// Returns all rows with deployCategory 1 for this character, in table order, or an empty
		/// list when none match.
		/// </summary>
		public List<SuccessCharacterCard> GetShopCardsByCharacterId(int characterId)
		{
			return ObjectList.FindAll(a => a.deployCategory == 1 && a.characterId == characterId);
		}
	}
}
