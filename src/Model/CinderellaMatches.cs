namespace Minerel.Model
{
    public class CinderellaMatches
    {
    }
    public class CinderellaMatch
    {
    }
}
