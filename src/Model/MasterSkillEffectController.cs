/*
 * Singleton controller for the Master/SkillEffect table. It is created once as a static readonly
 * field and returned by every GetInstance call.
 */
using Minerel.Model.Master;

namespace Minerel.Model
{
	public class MasterSkillEffectController : SOTableController<SkillEffect, SkillEffectContainer>
	{
		MasterSkillEffectController()
		{
		}
		
		private static readonly MasterSkillEffectController instance = new MasterSkillEffectController();
		
		protected override string ResourcePath
		{
			get
			{
				return "Master/SkillEffect";
			}
		}
		
		public static MasterSkillEffectController GetInstance()
		{
			return instance;
		}
	}
}
