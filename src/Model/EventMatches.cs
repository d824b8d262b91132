namespace Minerel.Model
{
    public class EventMatches
    {
    }
    public class EventMatch
    {
    }
}
