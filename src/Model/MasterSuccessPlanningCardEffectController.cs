/*
 * Singleton controller for the Master/SuccessPlanningCardEffect table. It lists the effect rows of
 * one planning card.
 */
using System.Collections.Generic;
using Minerel.Model.Master;

namespace Minerel.Model
{
	public class MasterSuccessPlanningCardEffectController : SOTableController<SuccessPlanningCardEffect, SuccessPlanningCardEffectContainer>
	{
		MasterSuccessPlanningCardEffectController()
		{
		}

		private static readonly MasterSuccessPlanningCardEffectController instance = new MasterSuccessPlanningCardEffectController();

		protected override string ResourcePath
		{
			get
			{
				return "Master/SuccessPlanningCardEffect";
			}
		}

		public static MasterSuccessPlanningCardEffectController GetInstance()
		{
			return instance;
		}

		public List<SuccessPlanningCardEffect> GetByCardId(int cardId)
		{
			// Filters on planningCardId, as the condition controller does. Rows keep table order,
			// and a card with no matches gives an empty list.
			return this.ObjectList.FindAll(a => a.planningCardId == cardId);
		}
	}
}
