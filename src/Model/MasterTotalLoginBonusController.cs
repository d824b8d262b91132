/*
 * Singleton controller for the Master/TotalLoginBonus table. It is built once as a static readonly
 * field and returned by every GetInstance call.
 */
using Minerel.Model.Master;

namespace Minerel.Model
{
	public class MasterTotalLoginBonusController : SOTableController<Master.TotalLoginBonus, TotalLoginBonusContainer>
	{
		MasterTotalLoginBonusController()
		{
		}
		
		private static readonly MasterTotalLoginBonusController instance = new MasterTotalLoginBonusController();
		
		protected override string ResourcePath
		{
			get
			{
				return "Master/TotalLoginBonus";
			}
		}
		
		public static MasterTotalLoginBonusController GetInstance()
		{
			return instance;
		}
	}
}
