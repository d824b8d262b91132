namespace Minerel.Model.Master
{
    public class RankingRankRewardContent
    {
    }
}
