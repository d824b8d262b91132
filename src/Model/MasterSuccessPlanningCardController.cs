/*
 * Singleton controller for the Master/SuccessPlanningCard table, with no queries of its own.
 * GetInstance returns its one static readonly instance.
 */
using Minerel.Model.Master;

namespace Minerel.Model
{
	public class MasterSuccessPlanningCardController : SOTableController<Master.SuccessPlanningCard, SuccessPlanningCardContainer>
	{
		MasterSuccessPlanningCardController()
		{
		}

		private static readonly MasterSuccessPlanningCardController instance = new MasterSuccessPlanningCardController();

		protected override string ResourcePath
		{
			get
			{
				return "Master/SuccessPlanningCard";
			}
		}

		public static MasterSuccessPlanningCardController GetInstance()
		{
			return instance;
		}
	}
}
