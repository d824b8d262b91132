namespace Minerel.Model.Master
{
    public class RankingScoreBonus
    {
    }
}
