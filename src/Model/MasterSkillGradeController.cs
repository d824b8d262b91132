/*
 * Singleton controller for the Master/SkillGrade table, with no extra queries. The private
 * constructor leaves GetInstance as the only way to reach it.
 */
using Minerel.Model.Master;

namespace Minerel.Model
{
	public class MasterSkillGradeController : SOTableController<SkillGrade, SkillGradeContainer>
	{
		MasterSkillGradeController()
		{
		}
		
		private static readonly MasterSkillGradeController instance = new MasterSkillGradeController();
		
		protected override string ResourcePath
		{
			get
			{
				return "Master/SkillGrade";
			}
		}
		
		public static MasterSkillGradeController GetInstance()
		{
			return instance;
		}
	}
}
