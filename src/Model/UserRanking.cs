namespace Minerel.Model
{
    public class UserRanking
    {
    }
}
