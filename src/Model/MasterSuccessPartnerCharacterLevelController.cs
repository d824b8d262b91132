/*
 * Singleton controller for the Master/SuccessPartnerCharacterLevel table. It lists the level rows
 * of one partner character.
 */
using System.Collections.Generic;
using Minerel.Model.Master;

namespace Minerel.Model
{
	public class MasterSuccessPartnerCharacterLevelController : SOTableController<SuccessPartnerCharacterLevel, SuccessPartnerCharacterLevelContainer>
	{
		MasterSuccessPartnerCharacterLevelController()
		{
		}
		
		private static readonly MasterSuccessPartnerCharacterLevelController instance = new MasterSuccessPartnerCharacterLevelController();
		
		protected override string ResourcePath
		{
			get
			{
				return "Master/SuccessPartnerCharacterLevel";
			}
		}
		
		public static MasterSuccessPartnerCharacterLevelController GetInstance()
		{
			return instance;
		}
		
		/// <summary>
		/// The id argument is compared with partnerCharacterId. Results keep table order, and a
		/// character with no rows gives an empty list.
		/// </summary>
		public List<SuccessPartnerCharacterLevel> GetByCharacterId(int id)
		{
			return ObjectList.FindAll(a => a.partnerCharacterId == id);
		}
	}
}
