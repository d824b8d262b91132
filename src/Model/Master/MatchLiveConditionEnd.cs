using System;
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
    }
}
