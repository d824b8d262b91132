/*
 * Holds the single shared instance of the master rank reward sheet table controller. Its resource
 * path is "Master/RankingRankRewardSheet", and it adds a lookup of sheets by ranking id.
 */
using System.Collections.Generic;
using Minerel.Model.Master;

namespace Minerel.Model
{
	public class MasterRankingRankRewardSheetController : SOTableController<Master.RankingRankRewardSheet, RankingRankRewardSheetContainer>
	{
		MasterRankingRankRewardSheetController()
		{
		}
		
		private static readonly MasterRankingRankRewardSheetController instance = new MasterRankingRankRewardSheetController();
		
		protected override string ResourcePath
		{
			get
			{
				return "Master/RankingRankRewardSheet";
			}
		}
		
		public static MasterRankingRankRewardSheetController GetInstance()
		{
			return instance;
		}

		/// <summary>
		/// Collects every sheet with this rankingId into a new list; an unknown id gives an empty
		/// list.
		/// </summary>
		public List<RankingRankRewardSheet> GetByRankingId(int rankingId)
		{
			return ObjectList.FindAll(a => a.rankingId == rankingId);
		}
	}
}
