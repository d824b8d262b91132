/*
 * Exposes the one shared, privately constructed PlayerModelController for the player's
 * RankingRecord, reached only through GetInstance.
 */
namespace Minerel.Model
{
	public class PlayerRankingRecordController : PlayerModelController<RankingRecord>
	{
		private PlayerRankingRecordController() { }
		private static PlayerRankingRecordController _instance = new PlayerRankingRecordController();
		public static PlayerRankingRecordController GetInstance() { return _instance; }
	}
}
