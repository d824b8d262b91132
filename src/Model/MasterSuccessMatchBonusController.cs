/*
 * Singleton controller for the Master/SuccessMatchBonus table. It can list the rows of one bonus
 * group.
 */
using System.Collections.Generic;
using Minerel.Model.Master;

namespace Minerel.Model
{
	public class MasterSuccessMatchBonusController : SOTableController<SuccessMatchBonus, SuccessMatchBonusContainer>
	{
		MasterSuccessMatchBonusController()
		{
		}
		
		private static readonly MasterSuccessMatchBonusController instance = new MasterSuccessMatchBonusController();
		
		protected override string ResourcePath
		{
			get
			{
				return "Master/SuccessMatchBonus";
			}
		}
		
		public static MasterSuccessMatchBonusController GetInstance()
		{
			return instance;
		}
		
		/// <summary>
		/// Rows keep table order, and an unknown group gives an empty list. ObjectList must already
		/// be set.
		/// </summary>
		public List<SuccessMatchBonus> GetByBonusGroup(int group)
		{
			return ObjectList.FindAll(a => a.bonusGroup == group);
		}
	}
}
