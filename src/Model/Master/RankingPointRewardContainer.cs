/*
 * Names a concrete ArrayContainer type for RankingPointReward, adding no members of its own.
 */
namespace Minerel.Model.Master
{
    public class RankingPointRewardContainer : ArrayContainer<RankingPointReward>
    {
    }
}
