/*
 * Singleton controller for the Master/Skill table. Callers reach it through GetInstance, because
 * the constructor is private.
 */
using Minerel.Model.Master;

namespace Minerel.Model
{
	public class MasterSkillController : SOTableController<Master.Skill, SkillContainer>
	{
		MasterSkillController()
		{
		}
		
		private static readonly MasterSkillController instance = new MasterSkillController();
		
		protected override string ResourcePath
		{
			get
			{
				return "Master/Skill";
			}
		}
		
		public static MasterSkillController GetInstance()
		{
			return instance;
		}
	}
}
