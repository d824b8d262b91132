/*
 * Plays an event match with POST /events/{0}/matches/{1}/playball and keeps the returned Match on
 * EventMatchResults. The player model is not touched.
 */
namespace Minerel.Network
{
    public class EventMatchPlayballTask : ApiTask
    {
        public override string Path { get { return "/events/{0}/matches/{1}/playball"; } }
        public override RequestMethod Method { get { return RequestMethod.Post; } }

        public EventMatchPlayballTask() : base() { }
        /// <summary>
        /// The event id comes first and the match id second, matching the order of the placeholders
        /// in Path.
        /// </summary>
        public EventMatchPlayballTask(int event_id, int id) { this.pathArguments = new string[] { event_id.ToString(), id.ToString() }; }

        public Model.Match EventMatchResults { get; private set; }

        public override bool Parse() { return Parse<Model.Match>(); }
        public override void UpdateModel() { EventMatchResults = GetDeserialized<Model.Match>(); }
    }
}
