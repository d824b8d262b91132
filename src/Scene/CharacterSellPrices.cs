/*
 * Derives a character's sell prices from master data; club budget adds 300 per level above 1, so
 * level 5 adds 1200.
 */
namespace Minerel.Scene
{
	public sealed class CharacterSellPrices
	{
		public CharacterSellPrices()
		{
		}
		private static readonly int ClubBudgetPerLevel = 300;

		public static ulong GetClubBudget(Minerel.Model.Character character)
		{
			return (ulong)(character.CharacterMaster.sellPriceClubBudget + (character.level - 1) * ClubBudgetPerLevel);
		}

		public static ulong GetPocketMoney(Minerel.Model.Character character)
		{
			return (ulong)character.CharacterMaster.sellPricePocketMoney;
		}
	}
}
