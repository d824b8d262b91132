/*
 * Singleton controller for the Master/TeamSkillOrderCondition table. With a private constructor
 * and a static readonly instance, every GetInstance call returns the same object.
 */
using Minerel.Model.Master;

namespace Minerel.Model
{
	public class MasterTeamSkillOrderConditionController : SOTableController<TeamSkillOrderCondition, TeamSkillOrderConditionContainer>
	{
		MasterTeamSkillOrderConditionController()
		{
		}
		
		private static readonly MasterTeamSkillOrderConditionController instance = new MasterTeamSkillOrderConditionController();
		
		protected override string ResourcePath
		{
			get
			{
				return "Master/TeamSkillOrderCondition";
			}
		}
		
		public static MasterTeamSkillOrderConditionController GetInstance()
		{
			return instance;
		}
	}
}
