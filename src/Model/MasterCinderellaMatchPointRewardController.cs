/*
 * Gives shared access to the CinderellaMatchPointReward master table with no extra queries. Row
 * loading and storage come entirely from the SOTableController base, using the resource path
 * below.
 */
using Minerel.Model.Master;

namespace Minerel.Model
{
	public class MasterCinderellaMatchPointRewardController : SOTableController<Master.CinderellaMatchPointReward, CinderellaMatchPointRewardContainer>
	{
		private MasterCinderellaMatchPointRewardController(){}

		static MasterCinderellaMatchPointRewardController instance = new MasterCinderellaMatchPointRewardController();
		protected override string ResourcePath { get { return "Master/CinderellaMatchPointReward"; } }
		public static MasterCinderellaMatchPointRewardController GetInstance() { return instance; }
	}
}
