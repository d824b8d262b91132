namespace Minerel.Model.Master
{
    public class RankingPointReward
    {
    }
}
