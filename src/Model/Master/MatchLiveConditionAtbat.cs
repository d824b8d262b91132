using System;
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
    }
}
