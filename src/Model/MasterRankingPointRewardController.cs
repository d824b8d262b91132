/*
 * Holds the single shared instance of the master ranking point reward table controller. Its
 * resource path is "Master/RankingPointReward", and it adds a lookup of rows by ranking id.
 */
using System.Collections.Generic;
using Minerel.Model.Master;

namespace Minerel.Model
{
	public class MasterRankingPointRewardController : SOTableController<Master.RankingPointReward, RankingPointRewardContainer>
	{
		MasterRankingPointRewardController()
		{
		}
		
		private static readonly MasterRankingPointRewardController instance = new MasterRankingPointRewardController();
		
		protected override string ResourcePath
		{
			get
			{
				return "Master/RankingPointReward";
			}
		}
		
		public static MasterRankingPointRewardController GetInstance()
		{
			return instance;
		}

		/// <summary>
		/// Returns a new list of every row whose rankingId matches, so an id with no rewards gives
		/// an empty list rather than null.
		/// </summary>
		public List<Master.RankingPointReward> GetByRankingId(int rankingId)
		{
			return ObjectList.FindAll(a => a.rankingId == rankingId);
		}
	}
}
