namespace Minerel.Model
{
    public class EventMatchDescription
    {
    }
}
