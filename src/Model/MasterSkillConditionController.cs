/*
 * Singleton controller bound to the Master/SkillCondition resource path. Callers reach it only
 * through GetInstance, because the constructor is private.
 */
using Minerel.Model.Master;

namespace Minerel.Model
{
	public class MasterSkillConditionController : SOTableController<SkillCondition, SkillConditionContainer>
	{
		MasterSkillConditionController()
		{
		}
		
		private static readonly MasterSkillConditionController instance = new MasterSkillConditionController();
		
		protected override string ResourcePath
		{
			get
			{
				return "Master/SkillCondition";
			}
		}
		
		public static MasterSkillConditionController GetInstance()
		{
			return instance;
		}
	}
}
