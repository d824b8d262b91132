/*
 * Names a concrete ArrayContainer type for RankingRankRewardContent, adding no members of its own.
 */
namespace Minerel.Model.Master
{
    public class RankingRankRewardContentContainer : ArrayContainer<RankingRankRewardContent>
    {
    }
}
