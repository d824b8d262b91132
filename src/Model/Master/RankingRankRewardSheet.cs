namespace Minerel.Model.Master
{
    public class RankingRankRewardSheet
    {
    }
}
