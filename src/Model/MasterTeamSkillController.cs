/*
 * Singleton controller for the Master/TeamSkill table. Callers reach it only through GetInstance,
 * which returns its single static readonly instance.
 */
using Minerel.Model.Master;

namespace Minerel.Model
{
	public class MasterTeamSkillController : SOTableController<TeamSkill, TeamSkillContainer>
	{
		MasterTeamSkillController()
		{
		}
		
		private static readonly MasterTeamSkillController instance = new MasterTeamSkillController();
		
		protected override string ResourcePath
		{
			get
			{
				return "Master/TeamSkill";
			}
		}
		
		public static MasterTeamSkillController GetInstance()
		{
			return instance;
		}
	}
}
