/*
 * Loads one event announcement through GET /events/announcements/{0} and exposes the parsed
 * EventMatchDescription as a property. This is the only constructor, so an id is always given and
 * fills the placeholder.
 */
namespace Minerel.Network
{
    public class EventMatchDescriptionTask : ApiTask
    {
        public override string Path { get { return "/events/announcements/{0}"; } }
        public override RequestMethod Method { get { return RequestMethod.Get; } }

        public EventMatchDescriptionTask(uint id) { pathArguments = new string[] { id.ToString() }; }

        public Model.EventMatchDescription EventMatchDescription { get; private set; }

        public override bool Parse() { return Parse<Model.EventMatchDescription>(); }
        public override void UpdateModel() { EventMatchDescription = GetDeserialized<Model.EventMatchDescription>(); }
    }
}
