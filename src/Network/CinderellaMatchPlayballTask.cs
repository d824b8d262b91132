/*
 * Starts play in one cinderella match slot with POST /cinderella_matches/{0}/playball. The
 * returned Match is held on CinderellaMatchResults, and nothing is written to the player model.
 */
namespace Minerel.Network
{
    public class CinderellaMatchPlayballTask : ApiTask
    {
        public override string Path { get { return "/cinderella_matches/{0}/playball"; } }
        public override RequestMethod Method { get { return RequestMethod.Post; } }

        public CinderellaMatchPlayballTask() : base() { }
        /// <summary>
        /// The slot fills the one {0} placeholder in Path.
        /// </summary>
        public CinderellaMatchPlayballTask(int slot) { this.pathArguments = new string[] { slot.ToString() }; }

        public Model.Match CinderellaMatchResults { get; private set; }

        public override bool Parse() { return Parse<Model.Match>(); }
        public override void UpdateModel() { CinderellaMatchResults = GetDeserialized<Model.Match>(); }
    }
}
