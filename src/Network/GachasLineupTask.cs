/*
 * Fetches one gacha's lineup via GET /gachas/{0}/lineup, with the gacha id taken from the
 * constructor args. The parsed GachaLineup is kept on its property for the caller.
 */
namespace Minerel.Network
{
    public class GachasLineupTask : ApiTask
    {
        public GachasLineupTask(params string[] args) : base(args) { }
        public override string Path { get { return "/gachas/{0}/lineup"; } }
        public Model.GachaLineup GachaLineup { get; private set; }
        public override RequestMethod Method { get { return RequestMethod.Get; } }
        public override bool Parse() { return Parse<Model.GachaLineup>(); }
        public override void UpdateModel() { GachaLineup = GetDeserialized<Model.GachaLineup>(); }
    }
}
