/*
 * Names a concrete ArrayContainer type for RankingScoreBonus, adding no members of its own.
 */
namespace Minerel.Model.Master
{
    public class RankingScoreBonusContainer : ArrayContainer<RankingScoreBonus>
    {
    }
}
