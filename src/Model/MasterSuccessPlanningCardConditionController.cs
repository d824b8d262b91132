/*
 * Singleton controller for the Master/SuccessPlanningCardCondition table. It lists the condition
 * rows that belong to one planning card.
 */
using System.Collections.Generic;
using Minerel.Model.Master;

namespace Minerel.Model
{
	public class MasterSuccessPlanningCardConditionController : SOTableController<SuccessPlanningCardCondition, SuccessPlanningCardConditionContainer>
	{
		MasterSuccessPlanningCardConditionController()
		{
		}

		private static readonly MasterSuccessPlanningCardConditionController instance = new MasterSuccessPlanningCardConditionController();

		protected override string ResourcePath
		{
			get
			{
				return "Master/SuccessPlanningCardCondition";
			}
		}

		public static MasterSuccessPlanningCardConditionController GetInstance()
		{
			return instance;
		}

		public List<SuccessPlanningCardCondition> GetByCardId(int cardId)
		{
			// Returns every row whose planningCardId equals cardId, in table order, or an empty
			// list when the card has none. ObjectList must already be set.
			return this.ObjectList.FindAll(a => a.planningCardId == cardId);
		}
	}
}
