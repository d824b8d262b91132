/*
 * Exposes the CinderellaMatchPromotionBattle master table through one controller instance. That
 * instance is created during static initialization, so every GetInstance call returns the same
 * object.
 */
using Minerel.Model.Master;

namespace Minerel.Model
{
	public class MasterCinderellaMatchPromotionBattleController : SOTableController<Master.CinderellaMatchPromotionBattle, CinderellaMatchPromotionBattleContainer>
	{
		private MasterCinderellaMatchPromotionBattleController(){}

		static MasterCinderellaMatchPromotionBattleController instance = new MasterCinderellaMatchPromotionBattleController();
		protected override string ResourcePath { get { return "Master/CinderellaMatchPromotionBattle"; } }
		public static MasterCinderellaMatchPromotionBattleController GetInstance() { return instance; }

		
	}
}
