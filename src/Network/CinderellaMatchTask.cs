/*
 * Lists cinderella matches via GET /cinderella_matches and stores the parsed result on the
 * CinderellaMatches property only. Shared player state is left untouched.
 */
namespace Minerel.Network
{
    public class CinderellaMatchTask : ApiTask
    {
        public CinderellaMatchTask() : base() { }
        public override string Path { get { return "/cinderella_matches"; } }
        public override RequestMethod Method { get { return RequestMethod.Get; } }

        public Model.CinderellaMatches CinderellaMatches { get; private set; }

        public override bool Parse() { return Parse<Model.CinderellaMatches>(); }
        public override void UpdateModel() { CinderellaMatches = GetDeserialized<Model.CinderellaMatches>(); }
    }
}
