/*
 * Fetches a ranking's match opponents with a GET request, the ranking id being its only path
 * argument. Parse reads the answer as RankingMatches, and UpdateModel keeps it in the task's own
 * RankingMatches property rather than a player model.
 */
using Minerel.Model;

namespace Minerel.Network
{
    /// <summary>
    /// The opponents a ranking match offers.
    /// </summary>
    public class RankingMatchTask : ApiTask
    {
        public RankingMatchTask(uint rankingId)
            : base()
        {
            this.pathArguments = new[] { rankingId.ToString() };
        }

        public override string Path
        {
            get { return "/rankings/{0}/matches"; }
        }

        public override ApiTask.RequestMethod Method
        {
            get { return ApiTask.RequestMethod.Get; }
        }

        public override bool Parse()
        {
            return Parse<RankingMatches>();
        }

        public override void UpdateModel()
        {
            RankingMatches = GetDeserialized<RankingMatches>();
        }

        public RankingMatches RankingMatches { get; private set; }
    }
}
