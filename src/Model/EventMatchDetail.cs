namespace Minerel.Model
{
    public class EventMatchDetail
    {
    }
    public class EventMatchMatch
    {
    }
}
