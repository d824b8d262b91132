/*
 * Singleton controller for the Master/TeamSkillStreakCondition table. The constructor is private,
 * so the static readonly instance returned by GetInstance is the only one that exists.
 */
using Minerel.Model.Master;

namespace Minerel.Model
{
	public class MasterTeamSkillStreakConditionController : SOTableController<TeamSkillStreakCondition, TeamSkillStreakConditionContainer>
	{
		MasterTeamSkillStreakConditionController()
		{
		}
		
		private static readonly MasterTeamSkillStreakConditionController instance = new MasterTeamSkillStreakConditionController();
		
		protected override string ResourcePath
		{
			get
			{
				return "Master/TeamSkillStreakCondition";
			}
		}
		
		public static MasterTeamSkillStreakConditionController GetInstance()
		{
			return instance;
		}
	}
}
