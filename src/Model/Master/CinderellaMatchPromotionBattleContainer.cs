/*
 * Array container type holding the CinderellaMatchPromotionBattle master rows as one class.
 */
namespace Minerel.Model.Master
{
    public class CinderellaMatchPromotionBattleContainer : ArrayContainer<CinderellaMatchPromotionBattle> { }
}
