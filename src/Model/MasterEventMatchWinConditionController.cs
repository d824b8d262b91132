/*
 * Exposes the EventMatchWinCondition master table through a single static controller. It is
 * reached through GetInstance, and its rows are held by the SOTableController base.
 */
using Minerel.Model.Master;

namespace Minerel.Model
{
	public class MasterEventMatchWinConditionController : SOTableController<Master.EventMatchWinCondition, EventMatchWinConditionContainer>
	{
		private MasterEventMatchWinConditionController(){}

		static MasterEventMatchWinConditionController instance = new MasterEventMatchWinConditionController();
		protected override string ResourcePath { get { return "Master/EventMatchWinCondition"; } }
		public static MasterEventMatchWinConditionController GetInstance() { return instance; }

		
	}
}
