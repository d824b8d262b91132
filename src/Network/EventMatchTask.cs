/*
 * Retrieves the event list with GET /events and stores the parsed EventMatches on the Events
 * property for callers to read afterwards.
 */
namespace Minerel.Network
{
    public class EventMatchTask : ApiTask
    {
        public EventMatchTask() : base() { }
        public override string Path { get { return "/events"; } }
        public override RequestMethod Method { get { return RequestMethod.Get; } }

        public Model.EventMatches Events { get; private set; }

        public override bool Parse() { return Parse<Model.EventMatches>(); }
        public override void UpdateModel() { Events = GetDeserialized<Model.EventMatches>(); }
    }
}
