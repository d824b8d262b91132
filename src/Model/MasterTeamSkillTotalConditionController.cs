/*
 * Singleton controller for the Master/TeamSkillTotalCondition table. It is created once as a
 * static readonly field, and every GetInstance call returns that same object.
 */
using Minerel.Model.Master;

namespace Minerel.Model
{
	public class MasterTeamSkillTotalConditionController : SOTableController<TeamSkillTotalCondition, TeamSkillTotalConditionContainer>
	{
		MasterTeamSkillTotalConditionController()
		{
		}
		
		private static readonly MasterTeamSkillTotalConditionController instance = new MasterTeamSkillTotalConditionController();
		
		protected override string ResourcePath
		{
			get
			{
				return "Master/TeamSkillTotalCondition";
			}
		}
		
		public static MasterTeamSkillTotalConditionController GetInstance()
		{
			return instance;
		}
	}
}
