/*
 * Singleton controller for the Master/MatchLiveConditionStart table. It also maps a promotion flag
 * to the id of the first row that matches it.
 */
using System.Linq;
using Minerel.Model.Master;

namespace Minerel.Model
{
	public class MasterMatchLiveConditionStartController : SOTableController<MatchLiveConditionStart, MatchLiveConditionStartContainer>
	{
		MasterMatchLiveConditionStartController()
		{
		}
		
		private static readonly MasterMatchLiveConditionStartController instance = new MasterMatchLiveConditionStartController();
		
		protected override string ResourcePath
		{
			get
			{
				return "Master/MatchLiveConditionStart";
			}
		}
		
		public static MasterMatchLiveConditionStartController GetInstance()
		{
			return instance;
		}
		
		/// <summary>
		/// Returns -1 when ObjectList is null or when no row has this promotionFlag. Null rows are
		/// skipped, and the first match in table order wins.
		/// </summary>
		public int SelectConditionId(int promotionFlag)
		{
			if (this.ObjectList == null)
			{
				return -1;
			}
			var model = this.ObjectList.Where(a => a != null).Where(a => a.promotionFlag == promotionFlag).FirstOrDefault();
			if (model != null)
			{
				return model.id;
			}
			return -1;
		}
	}
}
