using System;
using System.Linq;
using Minerel.Manager;

namespace Minerel.Model.Master
{
    /// <summary>
    /// Conditions for the match-end comment: the result plus a score-gap band.
    /// </summary>
    [Serializable]
    public class MatchLiveConditionEnd : IMasterRecordKey
    {
        public int id;
        public int result;
        public int pointDiffFrom;
        public int pointDiffTo;

        public MatchLiveConditionEnd()
        {
        }

        public int RecordKey => this.id;

        /// <summary>
        /// Id of the first condition for this result whose band holds the point difference, both
        /// bounds included, or 0 when none matches.
        /// </summary>
        public static int SelectConditionId(int result, int pointDiff)
        {
            return Manager.Master.MatchLiveConditionEnd
                .Where(a => a.result == result && a.pointDiffFrom <= pointDiff && pointDiff <= a.pointDiffTo)
                .Select(a => a.id)
                .FirstOrDefault();
        }
    }
}
