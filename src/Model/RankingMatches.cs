namespace Minerel.Model
{
    public class RankingMatches
    {
    }
    public class RankingMatch
    {
    }
}
