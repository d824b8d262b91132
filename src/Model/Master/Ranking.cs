namespace Minerel.Model.Master
{
    public class Ranking
    {
    }
}
