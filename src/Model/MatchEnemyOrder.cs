namespace Minerel.Model
{
    public class MatchEnemyOrder
    {
    }
}
