/*
 * Reports whether a level-up campaign is running and converts its bonus percent to a fraction, so
 * an expBonus of 50 gives 0.5.
 */
namespace Minerel.Model
{
	public class PlayerLevelupCampaign : PlayerModel
	{
		public LevelupCampaign levelupCampaign { get; set; }
		public bool IsDuringCampaign()
		{
			return !(levelupCampaign == null);
		}
	}

	public class LevelupCampaign
	{
		public int expBonus;
		public double SupplyExpBonus {
			get
			{
				return (double) expBonus / 100;
			}
		}
	}
}
