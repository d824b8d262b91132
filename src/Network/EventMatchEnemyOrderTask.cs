/*
 * Fetches the enemy order for one match within an event via GET
 * /events/{0}/matches/{1}/enemy_order. The result is kept on EventMatchEnemyOrder for the caller.
 */
namespace Minerel.Network
{
    public class EventMatchEnemyOrderTask : ApiTask
    {
        public override string Path { get { return "/events/{0}/matches/{1}/enemy_order"; } }
        public override RequestMethod Method { get { return RequestMethod.Get; } }

        public EventMatchEnemyOrderTask() : base() { }
        /// <summary>
        /// Argument order follows the placeholders: event_id fills {0} and id fills {1}, so (3, 12)
        /// yields the path arguments "3" and "12".
        /// </summary>
        public EventMatchEnemyOrderTask(int event_id, int id) { this.pathArguments = new string[] { event_id.ToString(), id.ToString() }; }

        public Model.MatchEnemyOrder EventMatchEnemyOrder { get; private set; }

        public override bool Parse() { return Parse<Model.MatchEnemyOrder>(); }
        public override void UpdateModel() { EventMatchEnemyOrder = GetDeserialized<Model.MatchEnemyOrder>(); }
    }
}
