/*
 * Exposes the CinderellaMatchYouthRankConfig master table through a single shared controller. The
 * base class holds the rows, and this class only names the resource path and hands out the
 * instance.
 */
using Minerel.Model.Master;

namespace Minerel.Model
{
	public class MasterCinderellaMatchYouthRankConfigController : SOTableController<Master.CinderellaMatchYouthRankConfig, CinderellaMatchYouthRankConfigContainer>
	{
		private MasterCinderellaMatchYouthRankConfigController(){}

		static MasterCinderellaMatchYouthRankConfigController instance = new MasterCinderellaMatchYouthRankConfigController();
		protected override string ResourcePath { get { return "Master/CinderellaMatchYouthRankConfig"; } }
		public static MasterCinderellaMatchYouthRankConfigController GetInstance() { return instance; }

		
	}
}
