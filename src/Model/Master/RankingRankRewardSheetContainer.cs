/*
 * Names a concrete ArrayContainer type for RankingRankRewardSheet, adding no members of its own.
 */
namespace Minerel.Model.Master
{
    public class RankingRankRewardSheetContainer : ArrayContainer<RankingRankRewardSheet>
    {
    }
}
