/*
 * Singleton controller for the Master/SuccessMonth table, with a lookup of all month rows for one
 * section.
 */
using System.Collections.Generic;
using Minerel.Model.Master;

namespace Minerel.Model
{
	public class MasterSuccessMonthController : SOTableController<SuccessMonth, SuccessMonthContainer>
	{
		MasterSuccessMonthController()
		{
		}
		
		private static readonly MasterSuccessMonthController instance = new MasterSuccessMonthController();
		
		protected override string ResourcePath
		{
			get
			{
				return "Master/SuccessMonth";
			}
		}
		
		public static MasterSuccessMonthController GetInstance()
		{
			return instance;
		}
		
		/// <summary>
		/// IDからSuccessMonthのリストを取得する
		/// </summary>
		/// <returns>指定されたIDの月一覧リスト</returns>
		/// <param name="sectionId">検索するプレイベントマスターの章のID</param>
		public List<SuccessMonth> GetBySectionId(int sectionId)
		{
			// Matches on sectionId alone and keeps table order. A section with no rows gives an
			// empty list, and ObjectList must already be set.
			return ObjectList.FindAll(a => a.sectionId == sectionId);
		}
	}
}
