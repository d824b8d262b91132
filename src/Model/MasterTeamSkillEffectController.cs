/*
 * Singleton controller for the Master/TeamSkillEffect table, with no queries of its own. It is
 * built once as a static readonly field and returned by GetInstance.
 */
using Minerel.Model.Master;

namespace Minerel.Model
{
	public class MasterTeamSkillEffectController : SOTableController<TeamSkillEffect, TeamSkillEffectContainer>
	{
		MasterTeamSkillEffectController()
		{
		}
		
		private static readonly MasterTeamSkillEffectController instance = new MasterTeamSkillEffectController();
		
		protected override string ResourcePath
		{
			get
			{
				return "Master/TeamSkillEffect";
			}
		}
		
		public static MasterTeamSkillEffectController GetInstance()
		{
			return instance;
		}
	}
}
