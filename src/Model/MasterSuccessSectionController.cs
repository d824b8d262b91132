/*
 * Singleton controller for the Master/SuccessSection table, with a lookup of every section row in
 * one story.
 */
using System.Collections.Generic;
using Minerel.Model.Master;

namespace Minerel.Model
{
	public class MasterSuccessSectionController : SOTableController<SuccessSection, SuccessSectionContainer>
	{
		MasterSuccessSectionController()
		{
		}

		private static readonly MasterSuccessSectionController instance = new MasterSuccessSectionController();

		protected override string ResourcePath
		{
			get
			{
				return "Master/SuccessSection";
			}
		}

		public static MasterSuccessSectionController GetInstance()
		{
			return instance;
		}

		/// <summary>
		/// IDからSuccessSectionのリストを取得する
		/// </summary>
		/// <returns>指定されたIDの章一覧リスト</returns>
		/// <param name="storyId">検索するプレイベントマスターのID</param>
		public List<SuccessSection> GetByStoryId(int storyId)
		{
			// Matches on storyId alone and keeps table order. A story with no sections gives an
			// empty list, and ObjectList must already be set.
			return ObjectList.FindAll(a => a.storyId == storyId);
		}
	}
}
