/*
 * Singleton controller for the Master/SuccessIntimacyCurve table. It turns a point total into an
 * intimacy value.
 */
using System.Linq;
using Minerel.Model.Master;

namespace Minerel.Model
{
	public class MasterSuccessIntimacyCurveController : SOTableController<SuccessIntimacyCurve, SuccessIntimacyCurveContainer>
	{
		MasterSuccessIntimacyCurveController()
		{
		}
		
		private static readonly MasterSuccessIntimacyCurveController instance = new MasterSuccessIntimacyCurveController();
		
		protected override string ResourcePath
		{
			get
			{
				return "Master/SuccessIntimacyCurve";
			}
		}
		
		public static MasterSuccessIntimacyCurveController GetInstance()
		{
			return instance;
		}
		
		/// <summary>
		/// Picks the row with the highest totalPoint that is not above the input. With rows at 0,
		/// 100 and 250, an input of 180 gives the intimacy of the 100 row. An input below every row
		/// returns 0.
		/// </summary>
		public int GetByTotalPoint(int totalPoint)
		{
			return ObjectList.FindAll(a => a.totalPoint <= totalPoint).OrderByDescending(a => a.totalPoint).Select(a => a.intimacy).FirstOrDefault();
		}
	}
}
