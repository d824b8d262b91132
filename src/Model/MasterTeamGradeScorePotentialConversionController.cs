/*
 * Singleton controller for the Master/TeamGradeScorePotentialConversion table. It splits the
 * table's rows by the isPitcher flag.
 */
using System.Collections.Generic;
using Minerel.Model.Master;

namespace Minerel.Model
{
	public class MasterTeamGradeScorePotentialConversionController : SOTableController<TeamGradeScorePotentialConversion, TeamGradeScorePotentialConversionContainer>
	{
		MasterTeamGradeScorePotentialConversionController()
		{
		}
		
		private static readonly MasterTeamGradeScorePotentialConversionController instance = new MasterTeamGradeScorePotentialConversionController();
		
		protected override string ResourcePath
		{
			get
			{
				return "Master/TeamGradeScorePotentialConversion";
			}
		}
		
		public static MasterTeamGradeScorePotentialConversionController GetInstance()
		{
			return instance;
		}
		
		/// <summary>
		/// 可能性ポイント換算値の一覧を取得する
		/// </summary>
		/// <returns>可能性ポイント換算値の一覧</returns>
		public List<TeamGradeScorePotentialConversion> GetPotentialConversionPoint(bool isPitcher)
		{
			// Callers must handle two empty outcomes: null when ObjectList is not set, and an
			// empty list when it is set but no row has this isPitcher value.
			if (this.ObjectList != null)
			{
				return this.ObjectList.FindAll(a => a.isPitcher == isPitcher);
			}
			return null;
		}
	}
}
