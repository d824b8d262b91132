/*
 * Fetches the enemy order for one cinderella match slot via GET /cinderella_matches/{0}. The
 * result is kept on the task for the caller to read, not written into the player model.
 */
namespace Minerel.Network
{
    public class CinderellaMatchEnemyOrderTask : ApiTask
    {
        public override string Path { get { return "/cinderella_matches/{0}"; } }
        public override RequestMethod Method { get { return RequestMethod.Get; } }

        public CinderellaMatchEnemyOrderTask() : base() { }
        /// <summary>
        /// The slot number becomes the only path argument, matching the single {0} in Path.
        /// </summary>
        public CinderellaMatchEnemyOrderTask(int slot) { this.pathArguments = new string[] { slot.ToString() }; }

        public Model.MatchEnemyOrder CinderellaMatchEnemyOrder { get; private set; }

        public override bool Parse() { return Parse<Model.MatchEnemyOrder>(); }
        public override void UpdateModel() { CinderellaMatchEnemyOrder = GetDeserialized<Model.MatchEnemyOrder>(); }
    }
}
