/*
 * Singleton controller for the Master/RankingEvent table. The constructor is private, so the
 * static readonly instance returned by GetInstance is the only one.
 */
using Minerel.Model.Master;

namespace Minerel.Model
{
	public class MasterRankingEventController : SOTableController<Master.RankingEvent, RankingEventContainer>
	{
		MasterRankingEventController()
		{
		}
		
		private static readonly MasterRankingEventController instance = new MasterRankingEventController();
		
		protected override string ResourcePath
		{
			get
			{
				return "Master/RankingEvent";
			}
		}
		
		public static MasterRankingEventController GetInstance()
		{
			return instance;
		}
	}
}
