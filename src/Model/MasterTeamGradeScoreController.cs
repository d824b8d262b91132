/*
 * Singleton controller for the Master/TeamGradeScore table. It is created once as a static
 * readonly field and handed out by GetInstance.
 */
using Minerel.Model.Master;

namespace Minerel.Model
{
	public class MasterTeamGradeScoreController : SOTableController<TeamGradeScore, TeamGradeScoreContainer>
	{
		MasterTeamGradeScoreController()
		{
		}
		
		private static readonly MasterTeamGradeScoreController instance = new MasterTeamGradeScoreController();
		
		protected override string ResourcePath
		{
			get
			{
				return "Master/TeamGradeScore";
			}
		}
		
		public static MasterTeamGradeScoreController GetInstance()
		{
			return instance;
		}
	}
}
