/*
 * Loads one event match's detail via GET /events/{0}/matches/{1} and stores it on MatchDetail. The
 * constructor args go straight to the base class, so the first fills {0} and the second fills {1}.
 */
namespace Minerel.Network
{
    public class EventMatchTopTask : ApiTask
    {
        public EventMatchTopTask(params string[] args) : base(args) { }
        public override string Path { get { return "/events/{0}/matches/{1}"; } }
        public override RequestMethod Method { get { return RequestMethod.Get; } }

        public Model.EventMatchDetail MatchDetail { get; private set; }

        public override bool Parse() { return Parse<Model.EventMatchDetail>(); }
        public override void UpdateModel() { MatchDetail = GetDeserialized<Model.EventMatchDetail>(); }
    }
}
