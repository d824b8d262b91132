using System;
using System.Linq;
using Minerel.Manager;

namespace Minerel.Model.Master
{
    /// <summary>
    /// Conditions for an at-bat comment. The point difference is given as a From/To pair.
    /// </summary>
    [Serializable]
    public class MatchLiveConditionAtbat : IMasterRecordKey
    {
        public int id;
        public int inning;
        public int outCount;
        public int runnerCount;
        /// <summary>
        /// Together with pointDiffTo, this bounds the score gap. Whether the bounds are inclusive
        /// is decided by the caller.
        /// </summary>
        public int pointDiffFrom;
        public int pointDiffTo;

        public MatchLiveConditionAtbat()
        {
        }

        public int RecordKey => this.id;

        /// <summary>
        /// Id of the first condition for this inning, out count and runner count whose band holds
        /// the point difference, both bounds included, or 0 when none matches.
        /// </summary>
        public static int SelectConditionId(int inning, int outCount, int runnerCount, int pointDiff)
        {
            return Manager.Master.MatchLiveConditionAtbat
                .Where(a => a.inning == inning && a.outCount == outCount && a.runnerCount == runnerCount
                    && a.pointDiffFrom <= pointDiff && pointDiff <= a.pointDiffTo)
                .Select(a => a.id)
                .FirstOrDefault();
        }
    }
}
