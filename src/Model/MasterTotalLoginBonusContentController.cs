/*
 * Singleton controller for the Master/TotalLoginBonusContent table, with no queries of its own.
 * The private constructor leaves GetInstance as the only way to reach its static instance.
 */
using Minerel.Model.Master;

namespace Minerel.Model
{
	public class MasterTotalLoginBonusContentController : SOTableController<TotalLoginBonusContent, TotalLoginBonusContentContainer>
	{
		MasterTotalLoginBonusContentController()
		{
		}
		
		private static readonly MasterTotalLoginBonusContentController instance = new MasterTotalLoginBonusContentController();
		
		protected override string ResourcePath
		{
			get
			{
				return "Master/TotalLoginBonusContent";
			}
		}
		
		public static MasterTotalLoginBonusContentController GetInstance()
		{
			return instance;
		}
	}
}
