/*
 * Singleton controller for the Master/MatchWinCondition table. It adds no queries of its own, and
 * GetInstance returns its single static instance.
 */
using Minerel.Model.Master;

namespace Minerel.Model
{
	public class MasterMatchWinConditionController : SOTableController<MatchWinCondition, MatchWinConditionContainer>
	{
		MasterMatchWinConditionController()
		{
		}
		
		private static readonly MasterMatchWinConditionController instance = new MasterMatchWinConditionController();
		
		protected override string ResourcePath
		{
			get
			{
				return "Master/MatchWinCondition";
			}
		}
		
		public static MasterMatchWinConditionController GetInstance()
		{
			return instance;
		}
	}
}
