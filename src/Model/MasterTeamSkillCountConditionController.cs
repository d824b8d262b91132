/*
 * Singleton controller for the Master/TeamSkillCountCondition table. With a private constructor
 * and a static readonly instance, every GetInstance call returns the same object.
 */
using Minerel.Model.Master;

namespace Minerel.Model
{
	public class MasterTeamSkillCountConditionController : SOTableController<TeamSkillCountCondition, TeamSkillCountConditionContainer>
	{
		MasterTeamSkillCountConditionController()
		{
		}
		
		private static readonly MasterTeamSkillCountConditionController instance = new MasterTeamSkillCountConditionController();
		
		protected override string ResourcePath
		{
			get
			{
				return "Master/TeamSkillCountCondition";
			}
		}
		
		public static MasterTeamSkillCountConditionController GetInstance()
		{
			return instance;
		}
	}
}
