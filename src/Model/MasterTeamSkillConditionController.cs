/*
 * Singleton controller for the Master/TeamSkillCondition table, with no queries of its own. The
 * private constructor means GetInstance returns the only instance there is.
 */
using Minerel.Model.Master;

namespace Minerel.Model
{
	public class MasterTeamSkillConditionController : SOTableController<TeamSkillCondition, TeamSkillConditionContainer>
	{
		MasterTeamSkillConditionController()
		{
		}
		
		private static readonly MasterTeamSkillConditionController instance = new MasterTeamSkillConditionController();
		
		protected override string ResourcePath
		{
			get
			{
				return "Master/TeamSkillCondition";
			}
		}
		
		public static MasterTeamSkillConditionController GetInstance()
		{
			return instance;
		}
	}
}
