namespace Minerel.Model
{
    public class RankingRecord
    {
    }
}
