/*
 * Holds the single shared instance of the master rank reward content table controller. Its
 * resource path is "Master/RankingRankRewardContent", and it adds a lookup of content rows by
 * sheet id.
 */
using System.Collections.Generic;
using Minerel.Model.Master;

namespace Minerel.Model
{
	public class MasterRankingRankRewardContentController : SOTableController<Master.RankingRankRewardContent, RankingRankRewardContentContainer>
	{
		MasterRankingRankRewardContentController()
		{
		}
		
		private static readonly MasterRankingRankRewardContentController instance = new MasterRankingRankRewardContentController();
		
		protected override string ResourcePath
		{
			get
			{
				return "Master/RankingRankRewardContent";
			}
		}
		
		public static MasterRankingRankRewardContentController GetInstance()
		{
			return instance;
		}

		/// <summary>
		/// Returns a new list of every row with the given sheetId; a sheet with no content rows
		/// gives an empty list.
		/// </summary>
		public List<RankingRankRewardContent> GetBySheetId(int sheetId)
		{
			return ObjectList.FindAll(a => a.sheetId == sheetId);
		}
	}
}
