/*
 * Gives a single shared, privately constructed controller for the master ranking table, which
 * names "Master/Ranking" as its resource path for the SOTableController base.
 */
using Minerel.Model.Master;

namespace Minerel.Model
{
	public class MasterRankingController : SOTableController<Master.Ranking, RankingContainer>
	{
		MasterRankingController()
		{
		}
		
		private static readonly MasterRankingController instance = new MasterRankingController();
		
		protected override string ResourcePath
		{
			get
			{
				return "Master/Ranking";
			}
		}
		
		public static MasterRankingController GetInstance()
		{
			return instance;
		}
	}
}
