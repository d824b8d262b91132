/*
 * Fetches a ranking's board with a GET request, the ranking id being its only path argument. Parse
 * reads the body as a RankingRecord, and UpdateModel hands the deserialized record to
 * Player.RankingRecord.Set.
 */
using Minerel.Manager;
using Minerel.Model;

namespace Minerel.Network
{
    /// <summary>
    /// A ranking's board; it replaces Player.RankingRecord.
    /// </summary>
    public class RankingRecordsTask : ApiTask
    {
        public RankingRecordsTask(uint rankingId)
            : base()
        {
            this.pathArguments = new[] { rankingId.ToString() };
        }

        public override string Path
        {
            get { return "/rankings/{0}/records"; }
        }

        public override ApiTask.RequestMethod Method
        {
            get { return ApiTask.RequestMethod.Get; }
        }

        public override bool Parse()
        {
            return Parse<RankingRecord>();
        }

        public override void UpdateModel()
        {
            Player.RankingRecord.Set(GetDeserialized<RankingRecord>());
        }
    }
}
