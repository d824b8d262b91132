/*
 * Requests the ranking event list with a GET to /ranking_events and keeps the deserialized
 * RankingEvents on the task itself, not in a Player manager.
 */
using Minerel.Model;

namespace Minerel.Network
{
    public class RankingEventTask : ApiTask
    {
        public RankingEventTask()
            : base()
        {
        }

        public override string Path
        {
            get { return "/ranking_events"; }
        }

        public override ApiTask.RequestMethod Method
        {
            get { return ApiTask.RequestMethod.Get; }
        }

        public override bool Parse()
        {
            return Parse<RankingEvents>();
        }

        public override void UpdateModel()
        {
            RankingEvents = GetDeserialized<RankingEvents>();
        }

        /// <summary>
        /// Null until UpdateModel runs, and only this class can set it.
        /// </summary>
        public RankingEvents RankingEvents { get; private set; }
    }
}
