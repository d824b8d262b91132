/*
 * Singleton controller for the Master/TutorialTip table. The private constructor means GetInstance
 * always returns the one static readonly instance.
 */
using Minerel.Model.Master;

namespace Minerel.Model
{
	public class MasterTutorialTipController : SOTableController<TutorialTip, TutorialTipContainer>
	{
		MasterTutorialTipController()
		{
		}
		
		private static readonly MasterTutorialTipController instance = new MasterTutorialTipController();
		
		protected override string ResourcePath
		{
			get
			{
				return "Master/TutorialTip";
			}
		}
		
		public static MasterTutorialTipController GetInstance()
		{
			return instance;
		}
	}
}
